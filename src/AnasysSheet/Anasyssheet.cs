/*
 * Reads a MIDI file through NAudio into bars, typed drum notes, rests and playback times. LoadMidi
 * rescales ticks to Out_Ticks a quarter and builds Tempolist. It then builds the bars up to the
 * last drum onset and one Note a note-on, and runs Analyse once for hands and once for feet.
 * Analyse walks each bar's onsets, with Type picking note values and Fill putting rests in the
 * gaps. BarAt, TempoAt and Milliseconds read Bars_List and Tempolist, so LoadMidi builds those
 * lists first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NAudio.Midi;
using TempoSignature = MidiSheetMusic.TempoSignature;

namespace AnasysSheet
{
    /// <summary>
    /// 分析MIDI: reads a MIDI file into bars and notes, times scaled to 480 ticks a quarter
    /// (MidiSave.Ticks), so that what MidiSave writes loads back as the same bars and notes.
    /// </summary>
    public class Anasyssheet
    {
        /// <summary>
        /// The fixed tick tables below fit only this default of 480.
        /// </summary>
        public int Out_Ticks = 480;
        /// <summary>
        /// The first tempo, in beats a minute.
        /// </summary>
        public int Out_tempo = 120;
        /// <summary>
        /// Ascending by tick, as the events are sorted before they are added; Milliseconds relies
        /// on that order.
        /// </summary>
        public List<TempoSignature> Tempolist = new List<TempoSignature>();
        public List<Bar> Bars_List = new List<Bar>();
        public List<Note> Out_Normal_Hands = new List<Note>();
        public List<Note> Out_Normal_Hands_Restsymbol = new List<Note>();
        /// <summary>
        /// Each inner list is one tuplet, every note at its onsets, all given the tuplet's type.
        /// </summary>
        public List<List<Note>> Out_Legato_Hands = new List<List<Note>>();
        /// <summary>
        /// Each inner list is one grace group: the grace notes first, then the main notes, all of
        /// the main note's type.
        /// </summary>
        public List<List<Note>> Out_YY_Hands = new List<List<Note>>();
        /// <summary>
        /// The foot lists mirror the hand lists and are filled by the second Analyse call.
        /// </summary>
        public List<Note> Out_Normal_Foots = new List<Note>();
        public List<Note> Out_Normal_Foots_Restsymbol = new List<Note>();
        public List<List<Note>> Out_Legato_Foots = new List<List<Note>>();
        public List<List<Note>> Out_YY_Foots = new List<List<Note>>();
        public List<MidiNote> Midinotes = new List<MidiNote>();
        public List<Timesignal> TimesignalList = new List<Timesignal>();

        // Note values, longest first, and the rests the editor makes.
        private static readonly int[] Lengths = { 480, 360, 240, 180, 120, 60 };
        /// <summary>
        /// Parallel to Lengths, index for index; Type finds a note's type through the index of its
        /// value.
        /// </summary>
        private static readonly NoteType[] LengthTypes = { NoteType.Quarter, NoteType.DotEight, NoteType.Eight, NoteType.DotSixteen, NoteType.Sixteen, NoteType.Thirdtytwo };
        private static readonly int[] RestLengths = { 480, 240, 120, 60 };
        private static readonly NoteType[] RestTypes = { NoteType.NullQuarter, NoteType.NullEight, NoteType.NullSixteen, NoteType.NullThirdtytwo };
        // Tuplets as cBar.Legatofun makes them: notes in the group, ticks between them, type. Where
        // a step belongs to two tuplets, the triplet comes first.
        private static readonly Tuple<int, int, NoteType>[] Tuplets =
        {
            Tuple.Create(3, 320, NoteType.ThreeLegato), Tuple.Create(3, 160, NoteType.FiveLegato),
            Tuple.Create(3, 80, NoteType.SevenLegato), Tuple.Create(3, 40, NoteType.NineLegato),
            Tuple.Create(5, 192, NoteType.FiveLegato_5), Tuple.Create(5, 96, NoteType.SevenLegato_5), Tuple.Create(5, 48, NoteType.NineLegato_5),
            Tuple.Create(6, 160, NoteType.FiveLegato_6a), Tuple.Create(6, 80, NoteType.SevenLegato_6a), Tuple.Create(6, 40, NoteType.NineLegato_6a),
            Tuple.Create(7, 137, NoteType.FiveLegato_7a), Tuple.Create(7, 69, NoteType.SevenLegato_7a), Tuple.Create(7, 34, NoteType.NineLegato_7a),
            Tuple.Create(9, 213, NoteType.FiveLegato_9a), Tuple.Create(9, 107, NoteType.SevenLegato_9), Tuple.Create(9, 53, NoteType.NineLegato_9)
        };
        // A grace note starts this many ticks before the note it leads to, as MidiSave writes it.
        private const int Grace = 2;

        /// <summary>
        /// Sounding ticks of each loaded note, note-on to note-off, keyed by the Note instance;
        /// read by Type.
        /// </summary>
        private Dictionary<Note, int> lengths = new Dictionary<Note, int>();

        public void LoadMidi(string path, float speed)
        {
            // false turns off NAudio's strict checks, so an unmatched note-on or note-off doesn't
            // stop the load.
            MidiFile file = new MidiFile(path, false);
            // Example: at 960 ticks a quarter the scale is 0.5, so tick 1920 becomes 960; ticks()
            // rounds to the nearest tick.
            double scale = (double)Out_Ticks / file.DeltaTicksPerQuarterNote;
            Func<long, int> ticks = t => (int)Math.Round(t * scale);
            // OrderBy is stable, so events at one tick keep their track order.
            List<MidiEvent> events = file.Events.SelectMany(track => track).OrderBy(e => e.AbsoluteTime).ToList();

            foreach (TempoEvent tempo in events.OfType<TempoEvent>())
            {
                Tempolist.Add(new TempoSignature { Starttime = ticks(tempo.AbsoluteTime), Tempo = tempo.MicrosecondsPerQuarterNote });
            }
            if (Tempolist.Count > 0)
            {
                Out_tempo = (int)Math.Round(60000000.0 / Tempolist[0].Tempo);
            }

            // A velocity-0 note-on is a note-off in MIDI; notes whose number names no DrumType are
            // dropped here from every later list.
            List<NoteOnEvent> noteons = events.OfType<NoteOnEvent>().Where(e => e.Velocity > 0 && Enum.IsDefined(typeof(DrumType), e.NoteNumber) && e.NoteNumber >= 0).ToList();
            int last = noteons.Count == 0 ? 0 : noteons.Max(e => ticks(e.AbsoluteTime));
            List<TimeSignatureEvent> signatures = events.OfType<TimeSignatureEvent>().ToList();
            int start = 0;
            Bar previous = null;
            // do-while makes at least one bar even without notes, which BarAt's fallback to the
            // first bar needs.
            do
            {
                // A signature that falls inside a bar takes effect from the next bar line.
                TimeSignatureEvent signature = signatures.LastOrDefault(s => ticks(s.AbsoluteTime) <= start);
                Bar bar = new Bar();
                bar.Bar_id = Bars_List.Count + 1;
                bar.StartTime = start;
                bar.Numerator = signature == null ? 4 : signature.Numerator;
                // NAudio keeps the denominator as a power of two, so a stored 3 becomes 8.
                bar.Denominator = signature == null ? 4 : 1 << signature.Denominator;
                bar.Quarternote = Out_Ticks * 4 / bar.Denominator;
                bar.Changetimesigl = previous == null || previous.Numerator != bar.Numerator || previous.Denominator != bar.Denominator;
                bar.Tempo = TempoAt(start);
                bar.Absolutetime = (float)(Milliseconds(start) / speed);
                Bars_List.Add(bar);
                previous = bar;
                // With the loop's <=, a note right on a bar line still gets that bar.
                start += bar.Numerator * bar.Quarternote;
            } while (start <= last);

            // Hand markers (meta type 8) hold the side, then the note number, at the note's tick.
            List<TextEvent> markers = events.OfType<TextEvent>().Where(e => (int)e.MetaEventType == 8 && e.Data.Length >= 2).ToList();
            List<Note> notes = new List<Note>();
            foreach (NoteOnEvent noteon in noteons)
            {
                int time = ticks(noteon.AbsoluteTime);
                // Removing the used marker lets two equal notes at one tick each take their own
                // marker.
                TextEvent marker = markers.FirstOrDefault(m => ticks(m.AbsoluteTime) == time && m.Data[1] == noteon.NoteNumber);
                markers.Remove(marker);
                Note note = NewNote(BarAt(time), time, noteon.NoteNumber, noteon.Velocity, NoteType.nullnotes);
                note.LR = marker == null ? 0 : marker.Data[0];
                // Without a note-off the length is 0, which is no note value, so Type falls back
                // to the gap.
                lengths[note] = noteon.OffEvent == null ? 0 : ticks(noteon.OffEvent.AbsoluteTime) - time;
                notes.Add(note);
            }
            List<Note> feet = notes.Where(n => ComData.CheckHandtype(n.Drumtype) == HandType.foot).ToList();
            List<Note> hands = notes.Except(feet).ToList();
            Analyse(hands, feet, Out_Normal_Hands, Out_Normal_Hands_Restsymbol, Out_Legato_Hands, Out_YY_Hands);
            Analyse(feet, hands, Out_Normal_Foots, Out_Normal_Foots_Restsymbol, Out_Legato_Foots, Out_YY_Foots);

            foreach (Note note in notes)
            {
                // By now a grace note's Bar_id may already be the next bar, as Analyse moved it.
                Midinotes.Add(new MidiNote { Barid = note.Bar_id, StartTime = note.Starttime, Numerator = note.Numerator, Absolutetime = (float)(Milliseconds(note.Starttime) / speed) });
            }
            foreach (Bar bar in Bars_List)
            {
                for (int beat = 0; beat < bar.Numerator; beat++)
                {
                    TimesignalList.Add(new Timesignal { Bar_id = bar.Bar_id, Bquartid = beat, Numerator = bar.Numerator, Absolutetime = (float)(Milliseconds(bar.StartTime + beat * bar.Quarternote) / speed) });
                }
            }
        }

        /// <summary>
        /// Sorts one side's notes, bar by bar, into grace groups, tuplets and plain notes, with rests
        /// wherever nothing sounds.
        /// </summary>
        private void Analyse(List<Note> side, List<Note> other, List<Note> normal, List<Note> rests, List<List<Note>> legato, List<List<Note>> yy)
        {
            HashSet<int> otherOnsets = new HashSet<int>(other.Select(n => n.Starttime));
            // A note with one of its side 2 ticks later is a grace note; it joins the main note's
            // bar, so a grace just before a bar line groups in the next bar, its Starttime and
            // Q_id unchanged.
            foreach (Note grace in side.Where(n => side.Any(m => m.Starttime == n.Starttime + Grace)).ToList())
            {
                Bar bar = BarAt(grace.Starttime + Grace);
                grace.Bar_id = bar.Bar_id;
                grace.Numerator = bar.Numerator;
                grace.Denominator = bar.Denominator;
                grace.Quarternote = bar.Quarternote;
            }
            foreach (Bar bar in Bars_List)
            {
                int end = bar.StartTime + bar.Numerator * bar.Quarternote;
                List<Note> inBar = side.Where(n => n.Bar_id == bar.Bar_id).ToList();
                // An empty bar gets one whole rest and nothing else.
                if (inBar.Count == 0)
                {
                    rests.Add(NewNote(bar, bar.StartTime, -1, 120, NoteType.NullWhole));
                    continue;
                }
                List<int> onsets = inBar.Select(n => n.Starttime).Distinct().OrderBy(t => t).ToList();
                Func<int, List<Note>> at = t => inBar.Where(n => n.Starttime == t).ToList();
                // Time of the sound at index i: the bar end past the last onset, and the main note
                // for a grace onset. Example: onsets 0, 478, 480 give next(1) = 480, a 480 gap for
                // the note at 0.
                Func<int, int> next = i => i >= onsets.Count ? end : i + 1 < onsets.Count && onsets[i + 1] == onsets[i] + Grace ? onsets[i + 1] : onsets[i];
                // Tick up to which notes and rests are already placed; it never moves back.
                int cursor = bar.StartTime;
                for (int i = 0; i < onsets.Count;)
                {
                    int time = onsets[i];
                    if (i + 1 < onsets.Count && onsets[i + 1] == time + Grace)
                    {
                        List<Note> main = at(time + Grace);
                        cursor = Fill(bar, rests, cursor, time + Grace) + Type(main, next(i + 2) - time - Grace, otherOnsets);
                        List<Note> group = at(time);
                        group.ForEach(n => n.Type = main[0].Type);
                        group.AddRange(main);
                        yy.Add(group);
                        i += 2;
                        continue;
                    }
                    // The first entry whose next Item1 - 1 onsets lie exactly Item2 apart wins: 0,
                    // 320, 640 make a ThreeLegato, and six onsets 160 apart make two three-note
                    // groups.
                    Tuple<int, int, NoteType> tuplet = Tuplets.FirstOrDefault(tp => i + tp.Item1 <= onsets.Count
                        && Enumerable.Range(1, tp.Item1 - 1).All(k => onsets[i + k] == time + k * tp.Item2));
                    if (tuplet != null)
                    {
                        List<Note> group = onsets.GetRange(i, tuplet.Item1).SelectMany(at).ToList();
                        group.ForEach(n => n.Type = tuplet.Item3);
                        legato.Add(group);
                        cursor = Fill(bar, rests, cursor, time) + tuplet.Item1 * tuplet.Item2;
                        i += tuplet.Item1;
                        continue;
                    }
                    List<Note> chord = at(time);
                    // A chord moves the cursor by its longest value, and rests fill from there to
                    // the next onset.
                    cursor = Fill(bar, rests, cursor, time) + Type(chord, next(i + 1) - time, otherOnsets);
                    normal.AddRange(chord);
                    i++;
                }
                Fill(bar, rests, cursor, end);
            }
        }

        /// <summary>
        /// Types each note by its own length where that is a note value no longer than the gap to
        /// the next onset of its side, and not cut short by a note of the other side; else by the
        /// gap. Gives the longest value of the notes.
        /// </summary>
        private int Type(List<Note> notes, int gap, HashSet<int> otherOnsets)
        {
            int longest = 0;
            foreach (Note note in notes)
            {
                int length = lengths[note];
                // Own length counts only as an exact note value that fits the gap, with no stroke
                // of the other side at its end. Example: 240 ticks in a 480 gap is an eighth,
                // leaving 240 for a rest; 200 ticks takes the quarter the gap allows.
                bool own = Array.IndexOf(Lengths, length) >= 0 && length <= gap && !otherOnsets.Contains(note.Starttime + length);
                int value = own ? length : Lengths.FirstOrDefault(l => l <= gap);
                // A gap under 60 fits no value, so the note gets 60 and may overrun the next
                // onset, where Fill then adds nothing.
                value = value == 0 ? Lengths[Lengths.Length - 1] : value;
                note.Type = LengthTypes[Array.IndexOf(Lengths, value)];
                longest = Math.Max(longest, value);
            }
            return longest;
        }

        /// <summary>
        /// Rests from one time to another, the longest that fit one after another; gives the end.
        /// </summary>
        private int Fill(Bar bar, List<Note> rests, int from, int to)
        {
            for (int i = 0; i < RestLengths.Length; i++)
            {
                // Example: 0 to 840 gives rests of 480 at 0, 240 at 480 and 120 at 720.
                while (to - from >= RestLengths[i])
                {
                    rests.Add(NewNote(bar, from, -1, 120, RestTypes[i]));
                    from += RestLengths[i];
                }
            }
            // A remainder under 60 gets no rest; when from is already past to, from comes back
            // unchanged.
            return Math.Max(from, to);
        }

        private Note NewNote(Bar bar, int time, int noteid, int velocity, NoteType type)
        {
            Note note = new Note();
            note.Bar_id = bar.Bar_id;
            note.Starttime = time;
            note.Type = type;
            note.Noteid = noteid;
            note.Drumtype = (DrumType)noteid;
            note.Velocity = velocity;
            note.Numerator = bar.Numerator;
            note.Denominator = bar.Denominator;
            note.Quarternote = bar.Quarternote;
            // The beat it falls in, from 1, as cBar.CaculateQid counts it.
            int beat = (time - bar.StartTime) / bar.Quarternote;
            // Example: tick 2400 in a bar from 1920 with 480 a beat is beat 1, so Q_id 2.
            note.Q_id = beat >= 0 && beat < bar.Numerator ? beat + 1 : 1;
            return note;
        }

        private Bar BarAt(int time)
        {
            // A time before the first bar falls back to the first bar.
            return Bars_List.LastOrDefault(b => b.StartTime <= time) ?? Bars_List[0];
        }

        private int TempoAt(int time)
        {
            TempoSignature tempo = Tempolist.LastOrDefault(t => t.Starttime <= time);
            // 500000 matches the starting tempo in Milliseconds.
            return tempo == null ? 500000 : tempo.Tempo;
        }

        /// <summary>
        /// Milliseconds from the start of the song to a tick, through the tempo changes.
        /// </summary>
        private double Milliseconds(int time)
        {
            double ms = 0;
            int at = 0;
            int tempo = 500000;
            // Example: 500000 from 0 and 250000 at tick 480 put tick 960 at 480 × 500000 / 480 /
            // 1000 = 500 ms plus 250 ms, so 750 ms.
            foreach (TempoSignature change in Tempolist.Where(t => t.Starttime < time))
            {
                ms += (change.Starttime - at) * (double)tempo / Out_Ticks / 1000;
                at = change.Starttime;
                tempo = change.Tempo;
            }
            return ms + (time - at) * (double)tempo / Out_Ticks / 1000;
        }
    }
}
