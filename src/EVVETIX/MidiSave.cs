/*
 * Turns the bar list into a three-track MIDI file. Intrance builds the static Tracks array and
 * puts a name event first in track 0. SaveMidi sorts Barlist by start time and derives tempo and
 * time-signature meta events for track 0. It flattens every note of every bar into absolute ticks,
 * giving one hand event per note for track 1 and note on/off pairs for track 2. Each track is
 * closed with an end-of-track event and the array goes to MidiFile.WriteMidiFile. All state is
 * static, so every caller shares these lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MidiSheetMusic;
using AnasysSheet;
using UnityEngine;

namespace EVVETIX
{
    public class MidiSave : MonoBehaviour
    {
        public static int Ticks = 480;
        /// <summary>
        /// Passed as the format argument to WriteMidiFile; SaveMidi resets it to 1 through
        /// Intrance's default.
        /// </summary>
        static int Trackmode = 0;
        /// <summary>
        /// Ticks-per-quarter argument for WriteMidiFile; SaveMidi resets it to 480 through
        /// Intrance's default.
        /// </summary>
        static int Quarter = 0;
        /// <summary>
        /// Text of the name event that Writefilename puts at the start of track 0, kept so
        /// ClearTrack can re-add it.
        /// </summary>
        static string Filename = string.Empty;
        /// <summary>
        /// Path the file is actually written to by SaveMidi, independent of the name argument; it
        /// must be set before saving.
        /// </summary>
        public static string Savefilepath = string.Empty;
        /// <summary>
        /// Index 0 holds name, tempo and time-signature events, index 1 hand events and index 2
        /// drum notes; null until Intrance runs.
        /// </summary>
        static List<MidiSheetMusic.MidiEvent>[] Tracks;
        /// <summary>
        /// Source data for SaveMidi, which reorders this list in place by StartTime.
        /// </summary>
        public static List<cBar> Barlist = new List<cBar>();
        /// <summary>
        /// Scratch list of tempo and time-signature events, cleared and rebuilt on each SaveMidi.
        /// </summary>
        public static List<MidiSheetMusic.MidiEvent> ConfigEvent = new List<MidiSheetMusic.MidiEvent>();
        /// <summary>
        /// Scratch list of per-note hand events filled by SerializeDrum and given delta times by
        /// SerializeHand.
        /// </summary>
        public static List<MidiSheetMusic.MidiEvent> HandRLEvent = new List<MidiSheetMusic.MidiEvent>();


        /// <summary>
        /// Linear scan returning the first bar whose ID matches, or null when none does.
        /// </summary>
        public static cBar GetBar(int barid)
        {
            foreach (cBar ii in Barlist)
            {
                if (ii.ID == barid)
                {
                    return ii;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the bar just before the matching one in list order, which is start-time order
        /// only after SaveMidi's sort. Returns null when the match is first or the list is empty,
        /// and the last bar when no ID matches.
        /// </summary>
        public static cBar GetPreBar(int barid)
        {
            cBar preBar = null;
            foreach (cBar ii in Barlist)
            {
                if (ii.ID == barid)
                {
                    break;
                }
                preBar = ii;
            }
            return preBar;
        }
        /// <summary>
        /// Must run before any AddEvent call, since those index straight into Tracks; the AddEvent
        /// calls need at least three tracks.
        /// </summary>
        public static void Intrance(string filename, int Num_Track = 3, int trackmode = 1, int quarter = 480)
        {
            if (Tracks != null)
            {
                Tracks = null;
                GC.Collect();
            }
            // Every previous track list is dropped, so events added before this call are lost.
            Tracks = new List<MidiSheetMusic.MidiEvent>[Num_Track];
            for (int ii = 0; ii < Num_Track; ii++)
            {
                Tracks[ii] = new List<MidiSheetMusic.MidiEvent>();
            }
            Trackmode = trackmode;
            Quarter = quarter;
            Filename = filename;
            // Runs after the fresh allocation, so the name event is the first entry of track 0.
            Writefilename(Filename, true);
        }
        /// <summary>
        /// Builds a meta event of type 3 whose payload is the name's bytes in Encoding.Default, at
        /// tick 0 with delta 0, and appends it to track 0.
        /// </summary>
        static void Writefilename(string name, bool create_new_track = false)
        {
            byte[] text = System.Text.Encoding.Default.GetBytes(name);
            List<MidiSheetMusic.MidiEvent> list = new List<MidiSheetMusic.MidiEvent>();
            MidiSheetMusic.MidiEvent filename = new MidiSheetMusic.MidiEvent();
            filename.Channel = 0;
            filename.ChanPressure = 0;
            filename.ControlNum = 0;
            filename.ControlValue = 0;
            filename.DeltaTime = 0;
            filename.Denominator = 0;
            filename.EventFlag = 0xff;
            filename.HasEventflag = true;
            filename.Instrument = 0;
            filename.KeyPressure = 0;
            filename.Metaevent = 3;
            filename.Metalength = text.Length;
            filename.Notenumber = 0;
            filename.Numerator = 0;
            filename.PitchBend = 0;
            filename.StartTime = 0;
            filename.Tempo = 0;
            filename.Value = text;
            filename.Velocity = 0;
            Tracks[0].Add(filename);
        }
        /// <summary>
        /// Empties every track but keeps the array size, then restores the name event so track 0
        /// still starts with it; does nothing before Intrance.
        /// </summary>
        public static void ClearTrack()
        {
            if (Tracks == null)
            {
                return;
            }
            foreach (List<MidiSheetMusic.MidiEvent> midiEvents in Tracks)
            {
                midiEvents.Clear();
            }
            Writefilename(Filename, true);
        }
        /// <summary>
        /// 节拍事件写入的相关函数
        /// </summary>
        /// <param name="_event"></param>
        public static void AddEventInConfingTrack(MidiSheetMusic.MidiEvent _event)
        {
            Tracks[0].Add(_event);
        }
        /// <summary>
        /// 手的事件写入的相关函数
        /// </summary>
        /// <param name="_event"></param>
        public static void AddEventInHandTrack(MidiSheetMusic.MidiEvent _event)
        {
            Tracks[1].Add(_event);
        }
        /// <summary>
        /// 踩击的事件写入的相关函数
        /// </summary>
        /// <param name="_event"></param>
        public static void AddEventInDrumTrack(MidiSheetMusic.MidiEvent _event)
        {
            Tracks[2].Add(_event);
        }
        /// <summary>
        /// Order matters here: bars are sorted before events are derived from them, ConfigEvent is
        /// sorted before deltas are computed, and SerializeDrum must fill HandRLEvent before
        /// SerializeHand reads it. The name argument becomes the track-0 name and selects the .mid
        /// file deleted, while the output goes to Savefilepath.
        /// </summary>
        public static void SaveMidi(string name)
        {
            ClearTrack();
            MidiSave.Intrance(name);
            // Compares rather than subtracting StartTime values, so the sign cannot overflow.
            // List.Sort is not stable, so bars with equal start times may change relative order.
            Barlist.Sort((x, y) =>
            {
                if (x.StartTime == y.StartTime)
                {
                    return 0;
                }
                else
                {
                    if (x.StartTime < y.StartTime)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            });
            ConfigEvent.Clear();
            HandRLEvent.Clear();
            // Tempo events are added before time-signature ones; after the sort, events sharing a
            // tick may come in either order.
            SetTempo();
            SetRhythm();
            ConfigEvent.Sort((x, y) =>
            {
                if (x.StartTime == y.StartTime)
                {
                    return 0;
                }
                else
                {
                    if (x.StartTime < y.StartTime)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            });
            // Needs the sorted order, because each delta is taken from the neighbouring event.
            SerializeConfig();
            foreach (MidiSheetMusic.MidiEvent pp in ConfigEvent)
            {
                MidiSave.AddEventInConfingTrack(pp);
            }
            // The end-of-track event reuses the last event's absolute time, e.g. a last note-off
            // at 3840 gives an end event at 3840.
            List<MidiSheetMusic.MidiEvent> pmd = MidiSave.SerializeDrum();
            foreach (MidiSheetMusic.MidiEvent pp in pmd)
            {
                MidiSave.AddEventInDrumTrack(pp);
            }
            if (pmd.Count > 0)
            {
                MidiSave.AddEventInDrumTrack(MidiSave.EndOfTrack(pmd[pmd.Count - 1].StartTime));
            }
            else
            {
                MidiSave.AddEventInDrumTrack(MidiSave.EndOfTrack(0));
            }
            // ConfigEvent has no events when Barlist is empty.
            if (ConfigEvent.Count > 0)
            {
                MidiSave.AddEventInConfingTrack(MidiSave.EndOfTrack(ConfigEvent[ConfigEvent.Count - 1].StartTime));
            }
            else
            {
                MidiSave.AddEventInConfingTrack(MidiSave.EndOfTrack(0));
            }


            SerializeHand();
            foreach (MidiSheetMusic.MidiEvent pp in HandRLEvent)
            {
                MidiSave.AddEventInHandTrack(pp);
            }
            if (HandRLEvent.Count > 0)
            {
                MidiSave.AddEventInHandTrack(MidiSave.EndOfTrack(HandRLEvent[HandRLEvent.Count - 1].StartTime));
            }
            else
            {
                MidiSave.AddEventInHandTrack(MidiSave.EndOfTrack(0));
            }
            // Removes a file named from the name argument; the stream below targets Savefilepath,
            // which may be a different path.
            if (File.Exists(name + ".mid"))
            {
                File.Delete(name + ".mid");
            }
            if (Tracks[2].Count == 0)
            {
                Tracks[2].Add(new MidiSheetMusic.MidiEvent());
            }
            // FileMode.Create overwrites an existing file at Savefilepath.
            var stream = new FileStream(Savefilepath, FileMode.Create);
            MidiSheetMusic.MidiFile.WriteMidiFile(stream, Tracks, Trackmode, Quarter);
        }
        /// <summary>
        /// Emits a set-tempo meta event (0x51) at a bar's start only when its tempo differs from
        /// the previous bar's, so a run of equal tempos gives one event.
        /// </summary>
        static void SetTempo()
        {
            int nLastTempo = -1;
            foreach (cBar bar in Barlist)
            {
                if (nLastTempo != bar.Tempo)
                {
                    nLastTempo = bar.Tempo;
                    MidiSheetMusic.MidiEvent temp = new MidiSheetMusic.MidiEvent();
                    temp.Channel = 0;
                    temp.EventFlag = 0xff;
                    temp.HasEventflag = true;
                    temp.Metaevent = 0x51;
                    // Converts beats per minute to microseconds per quarter note: 120 gives
                    // 500000, hex 07 A1 20, split below into the three big-endian bytes 0x07,
                    // 0xA1, 0x20. A tempo of 0 throws DivideByZeroException.
                    temp.Tempo = 60000000 / bar.Tempo;
                    temp.StartTime = bar.StartTime;
                    byte t1 = (byte)((temp.Tempo >> 16) & 0xff);
                    byte t2 = (byte)((temp.Tempo >> 8) & 0xff);
                    byte t3 = (byte)((temp.Tempo) & 0xff);
                    temp.Value = new byte[] { t1, t2, t3 };
                    temp.Metalength = temp.Value.Length;
                    ConfigEvent.Add(temp);
                }
            }
        }
        /// <summary>
        /// Emits a time-signature meta event (0x58) whenever the numerator or denominator changes
        /// from the previous bar, e.g. bars in 4/4, 4/4 and 3/4 give two events.
        /// </summary>
        static void SetRhythm()
        {
            int nLastDenominator = -1;
            int nLastNumerator = -1;
            foreach (cBar bar in Barlist)
            {
                if (nLastDenominator != bar.Denominator || nLastNumerator != bar.Numerator)
                {
                    nLastDenominator = bar.Denominator;
                    nLastNumerator = bar.Numerator;
                    MidiSheetMusic.MidiEvent temp = new MidiSheetMusic.MidiEvent();
                    temp.Channel = 0;
                    temp.EventFlag = 0xff;
                    temp.HasEventflag = true;
                    temp.Metaevent = 0x58;
                    temp.Metalength = 4;
                    // The second byte is the denominator as a power of two: 2 means quarter notes
                    // and 3 means eighths. The next two bytes, 24 and 8, are clocks per click and
                    // 32nd notes per quarter.
                    temp.Value = new byte[] { (byte)(nLastNumerator), (byte)System.Numerics.BitOperations.Log2((uint)nLastDenominator), 24, 8 };
                    temp.StartTime = bar.StartTime;
                    ConfigEvent.Add(temp);
                }
            }
        }
        /// <summary>
        /// Sets each event's DeltaTime to the gap from its predecessor, e.g. start times 0, 0, 1920
        /// give 1920 for the third. An event sharing its predecessor's tick keeps the DeltaTime it
        /// was built with. The first event is never assigned here.
        /// </summary>
        static void SerializeConfig()
        {
            for(int ii= ConfigEvent.Count-1; ii > 0; ii--)
            {
                int preii = ii - 1;
                if(ConfigEvent[preii].StartTime != ConfigEvent[ii].StartTime)
                {
                    ConfigEvent[ii].DeltaTime = ConfigEvent[ii].StartTime - ConfigEvent[preii].StartTime;
                }
            }
        }
        /// <summary>
        /// Builds a channel-1 meta event of type 8 whose two payload bytes are the LR value and the
        /// note number.
        /// </summary>
        static MidiSheetMusic.MidiEvent HandRL(byte notenum, int starttime, byte r0l1)
        {
            return new MidiSheetMusic.MidiEvent()
            {
                Channel = 1,
                EventFlag = 0xff,
                HasEventflag = true,
                Metaevent = 8,
                StartTime = starttime,
                Metalength = 2,
                Value = new byte[]
                {
                r0l1,
                notenum
                }
            };
        }
        /// <summary>
        /// Collects every note in Barlist as a clone shifted to absolute ticks and sorts them by
        /// time. For each note it adds a hand event to HandRLEvent, then pairs notes sharing a tick
        /// into note-on and note-off events. Notes are consumed by setting their clone's Noteid to
        /// -1.
        /// </summary>
        static List<MidiSheetMusic.MidiEvent> SerializeDrum()
        {
            List<MidiSheetMusic.MidiEvent> drumdatalist = new List<MidiSheetMusic.MidiEvent>();
            List<Note> noteli = new List<Note>();
            foreach (cBar bb in Barlist)
            {
                foreach (Note note in bb.NormalHands)
                {
                    // Cloning keeps the tick shift and the later Noteid = -1 marking off the bar's
                    // own notes.
                    Note nnnote = note.Clone();
                    nnnote.Starttime = nnnote.Starttime + bb.StartTime;
                    noteli.Add(nnnote);
                }
                foreach (List<Note> lini in bb.LegatoHands)
                {
                    foreach (Note note in lini)
                    {
                        Note nnnote = note.Clone();
                        nnnote.Starttime = nnnote.Starttime + bb.StartTime;
                        noteli.Add(nnnote);
                    }
                }
                foreach (Note note in bb.NormalFoots)
                {
                    Note nnnote = note.Clone();
                    nnnote.Starttime = nnnote.Starttime + bb.StartTime;
                    noteli.Add(nnnote);
                }
                foreach (List<Note> lini in bb.LegatoFoots)
                {
                    foreach (Note note in lini)
                    {
                        Note nnnote = note.Clone();
                        nnnote.Starttime = nnnote.Starttime + bb.StartTime;
                        noteli.Add(nnnote);
                    }
                }
                // YY groups get the bar offset too. The first note is moved 2 ticks early: a
                // one-note group moves back from its own time, and a longer group takes the second
                // note's time minus 2.
                foreach (List<Note> lini in bb.YYHands)
                {
                    bool first = false;
                    if (lini.Count == 1)
                    {
                        first = true;
                    }
                    int index = 0;
                    foreach (Note note in lini)
                    {
                        Note nnnote = note.Clone();
                        nnnote.Starttime = nnnote.Starttime + bb.StartTime;
                        if (index == 0 && first)
                        {
                            nnnote.Starttime = nnnote.Starttime - 2;
                        }else if(index == 0 && !first)
                        {
                            // E.g. a bar starting at 1920 whose second note sits at 240 puts the
                            // first note at 2158.
                            nnnote.Starttime = lini[1].Starttime + bb.StartTime - 2;
                        }
                        noteli.Add(nnnote);
                        index++;
                    }
                }
                foreach (List<Note> lini in bb.YYFoots)
                {
                    bool first = false;
                    if (lini.Count == 1)
                    {
                        first = true;
                    }
                    int index = 0;
                    foreach (Note note in lini)
                    {
                        Note nnnote = note.Clone();
                        nnnote.Starttime = nnnote.Starttime + bb.StartTime;
                        if (index == 0 && first)
                        {
                            nnnote.Starttime = nnnote.Starttime - 2;
                        }
                        else if (index == 0 && !first)
                        {
                            nnnote.Starttime = lini[1].Starttime + bb.StartTime - 2;
                        }
                        noteli.Add(nnnote);
                        index++;
                    }
                }
            }
            // Later steps rely on this order: ListInTime[0] is taken as the earliest later note.
            noteli.Sort((x, y) =>
            {
                if (x.Starttime == y.Starttime)
                {
                    return 0;
                }
                else
                {
                    if (x.Starttime < y.Starttime)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            });
            // Built before any Noteid is overwritten, so hand events keep the original note
            // numbers, cast to bytes along with LR.
            foreach (Note note in noteli)
            {
                MidiSheetMusic.MidiEvent temp = MidiSave.HandRL((byte)note.Noteid, note.Starttime, (byte)note.LR);
                HandRLEvent.Add(temp);
            }
            // Only the first group differs: its first note-on delta is its absolute start,
            // measured from tick 0.
            bool IsFirst = true;
            foreach (Note note in noteli)
            {
                // Skips notes already emitted as part of an earlier note's group, and notes whose
                // Noteid was -1 to begin with.
                if (note.Noteid == -1)
                {
                    continue;
                }
                if (IsFirst)
                {
                    IsFirst = false;
                    List<Note> NoteLiAtTime = noteli.FindAll(s =>
                    {
                        return s.Starttime == note.Starttime && s.Noteid != -1;
                    });
                    bool FirstOne1 = false;
                    foreach (Note note1 in NoteLiAtTime)
                    {
                        MidiSheetMusic.MidiEvent temp1;
                        if (!FirstOne1)
                        {
                            // Within a group only the first note-on carries the delta; the rest
                            // get 0 so all sound on the same tick.
                            temp1 = MidiSave.NoteOn(note1.Noteid, (byte)(note1.Velocity), note1.Starttime, note1.Starttime);
                            FirstOne1 = true;
                        }
                        else
                        {
                            temp1 = MidiSave.NoteOn(note1.Noteid, (byte)(note1.Velocity), note1.Starttime, 0);
                        }
                        drumdatalist.Add(temp1);
                    }
                    FirstOne1 = false;
                    // The group's length comes from the first note's type alone; types not in
                    // delaytime2 give 0, so the note-off lands on the start tick.
                    int newdtime = MidiSave.delaytime2(NoteLiAtTime[0].Type);
                    List<Note> ListInTime = noteli.FindAll(s =>
                    {
                        // Any later note inside the window cuts the group short, whether or not it
                        // has been consumed. E.g. a 480-tick group at 0 with a note at 240 ends at
                        // 240.
                        return s.Starttime > note.Starttime && s.Starttime < (note.Starttime + newdtime);
                    });
                    int endtime = note.Starttime + newdtime;
                    if (ListInTime.Count > 0)
                    {
                        endtime = ListInTime[0].Starttime;
                    }
                    foreach (Note note1 in NoteLiAtTime)
                    {
                        MidiSheetMusic.MidiEvent temp1;
                        if (!FirstOne1)
                        {
                            // The first note-off's delta runs from the group start to endtime; the
                            // others follow with 0.
                            temp1 = MidiSave.NoteOff(note1.Noteid, (endtime), (endtime - note1.Starttime));
                            FirstOne1 = true;
                        }
                        else
                        {
                            temp1 = MidiSave.NoteOff(note1.Noteid, (endtime), (0));
                        }
                        drumdatalist.Add(temp1);
                        // Marks the clone as used so the outer loop skips it when it reaches the
                        // same tick.
                        note1.Noteid = -1;

                    }

                }
                else
                {
                    List<Note> NoteLiAtTime = noteli.FindAll(s =>
                    {
                        return s.Starttime == note.Starttime && s.Noteid != -1;
                    });
                    bool FirstOne1 = false;
                    foreach (Note note1 in NoteLiAtTime)
                    {
                        MidiSheetMusic.MidiEvent temp1;
                        if (!FirstOne1)
                        {
                            // Delta is measured from the last event added, the previous group's
                            // note-off. E.g. that off at 240 and this group at 960 give 720, and a
                            // group cut off at 240 that starts at 240 gives 0.
                            temp1 = MidiSave.NoteOn(note1.Noteid, (byte)(note1.Velocity), note1.Starttime, (note1.Starttime - drumdatalist[drumdatalist.Count - 1].StartTime));
                            FirstOne1 = true;
                        }
                        else
                        {
                            temp1 = MidiSave.NoteOn(note1.Noteid, (byte)(note1.Velocity), note1.Starttime, (0));
                        }
                        drumdatalist.Add(temp1);
                    }
                    FirstOne1 = false;
                    int newdtime = MidiSave.delaytime2(NoteLiAtTime[0].Type);
                    List<Note> ListInTime = noteli.FindAll(s =>
                    {
                        return s.Starttime > note.Starttime && s.Starttime < (note.Starttime + newdtime);
                    });
                    int endtime = note.Starttime + newdtime;
                    if (ListInTime.Count > 0)
                    {
                        endtime = ListInTime[0].Starttime;
                    }
                    foreach (Note note1 in NoteLiAtTime)
                    {
                        MidiSheetMusic.MidiEvent temp1;
                        if (!FirstOne1)
                        {
                            temp1 = MidiSave.NoteOff(note1.Noteid, (endtime), (endtime - note1.Starttime));
                            FirstOne1 = true;
                        }
                        else
                        {
                            temp1 = MidiSave.NoteOff(note1.Noteid, (endtime), (0));
                        }
                        drumdatalist.Add(temp1);
                        note1.Noteid = -1;
                    }
                }
            }
            return drumdatalist;
        }
        static void SerializeHand()
        {
            // HandRLEvent follows the sorted note order, so each delta is the gap to the previous
            // hand event.
            for (int ii = HandRLEvent.Count - 1; ii > 0; ii--)
            {
                HandRLEvent[ii].DeltaTime = HandRLEvent[ii].StartTime - HandRLEvent[ii - 1].StartTime;
            }
            if (HandRLEvent.Count > 0)
            {
                // The first hand event's delta is its absolute start, measured from tick 0.
                HandRLEvent[0].DeltaTime = HandRLEvent[0].StartTime;
            }
        }
        /// <summary>
        /// Maps a note type to a fixed length in ticks, with paired down/up types sharing a value;
        /// unlisted types give 0.
        /// </summary>
        static int delaytime2(NoteType ntype)
        {
            int delaytime = 0;
            switch (ntype)
            {
                case NoteType.Five_down_40:
                case NoteType.Five_up_1003:
                    delaytime = 480;
                    break;
                case NoteType.Four_down_160:
                case NoteType.Four_up_1004:
                    delaytime = 240;
                    break;
                case NoteType.Six_down_60:
                case NoteType.Six_up_1006:
                    delaytime = 120;
                    break;
                case NoteType.Dtime8_down_80:
                case NoteType.Dtime8_up_1008:
                    delaytime = 60;
                    break;
                case NoteType.FiveT_down_213:
                    delaytime = 320;
                    break;
                case NoteType.FourT_down_107:
                    delaytime = 192;
                    break;
                case NoteType.FiveChan_down_76:
                    delaytime = 160;
                    break;
                case NoteType.FiveChan_up_99:
                    delaytime = 137;
                    break;
                case NoteType.FiveTChan_down_55:
                    delaytime = 107;
                    break;
                case NoteType.FourChan_down_81:
                    delaytime = 160;
                    break;
                case NoteType.FourTChan_down_40:
                    delaytime = 96;
                    break;
                case NoteType.SixChan_down_61:
                    delaytime = 80;
                    break;
                case NoteType.SixChan_up_70:
                    delaytime = 69;
                    break;
                case NoteType.SixTChan_down_36:
                    delaytime = 54;
                    break;
                case NoteType.EightChan_down_47:
                    delaytime = 80;
                    break;
                case NoteType.EightChan_up_52:
                    delaytime = 48;
                    break;
                case NoteType.EightTChan_down_32:
                    delaytime = 40;
                    break;
                case NoteType.S35_down_48:
                    delaytime = 34;
                    break;
                case NoteType.S53_down_57:
                    delaytime = 40;
                    break;
                default:
                    break;
            }
            return delaytime;
        }
        /// <summary>
        /// Note-on status 0x90 on channel 9, the General MIDI percussion channel; noteid is
        /// truncated to a byte.
        /// </summary>
        static MidiSheetMusic.MidiEvent NoteOn(int noteid, byte velocity, int starttime, int delaytime)
        {
            return new MidiSheetMusic.MidiEvent()
            {
                Notenumber = (byte)noteid,
                Channel = 9,
                DeltaTime = delaytime,
                EventFlag = 0x90,
                HasEventflag = true,
                Metaevent = 0,
                Metalength = 0,
                StartTime = starttime,
                Value = null,
                Velocity = velocity
            };
        }
        /// <summary>
        /// Note-off status 0x80 on channel 9 with a fixed release velocity of 20.
        /// </summary>
        static MidiSheetMusic.MidiEvent NoteOff(int noteid, int starttime, int delaytime)
        {
            return new MidiSheetMusic.MidiEvent()
            {
                Notenumber = (byte)noteid,
                Channel = 9,
                DeltaTime = delaytime,
                EventFlag = 0x80,
                HasEventflag = true,
                Metaevent = 0,
                Metalength = 0,
                StartTime = starttime,
                Value = null,
                Velocity = 20
            };
        }
        /// <summary>
        /// End-of-track meta event (0x2f) with an empty payload at the given absolute tick.
        /// </summary>
        static MidiSheetMusic.MidiEvent EndOfTrack(int starttime)
        {
            return new MidiSheetMusic.MidiEvent()
            {
                Channel = 0,
                EventFlag = 0xff,
                HasEventflag = true,
                Metaevent = 0x2f,
                Value = new byte[0],
                StartTime = starttime
            };
        }
        /// <summary>
        /// Returns milliseconds from the local-time 1970-01-01 to dt by dropping the last four
        /// decimal digits of the 100-nanosecond tick count. E.g. 15000000 ticks (1.5 s) gives 1500.
        /// </summary>
        public static long ConvertDataTimeToLong(DateTime dt)
        {
            DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = dt.Subtract(dtStart);
            long timeStamp = toNow.Ticks;
            timeStamp = long.Parse(timeStamp.ToString().Substring(0, timeStamp.ToString().Length - 4));
            return timeStamp;
        }

    }
}
