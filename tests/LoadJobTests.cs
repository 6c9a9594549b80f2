/*
 * Builds MIDI files with NAudio and loads them through Anasyssheet.LoadMidi or the player's
 * addbanzou job. It checks note values, rests, tuplet and grace groups, bars, tempos, millisecond
 * times and sticking. Write is also used on its own, to hand a file's path to the player.
 */
using System.IO;
using System.Linq;
using AnasysSheet;
using NAudio.Midi;
using Xunit;

/// <summary>
/// Loading a MIDI file: the addbanzou job from the player, and the rules of the analysis on files
/// the tests make.
/// </summary>
public class LoadJobTests
{
    /// <summary>
    /// A MIDI file of the given division from items in 480 ticks a quarter: "tempo TICK US",
    /// "sig TICK N D", "lr TICK SIDE NOTE", "note TICK NOTE LENGTH [VELOCITY]"; then its analysis.
    /// </summary>
    public static Anasyssheet Load(int division, float speed, params string[] items)
    {
        Anasyssheet sheet = new Anasyssheet();
        sheet.LoadMidi(Write(division, items), speed);
        return sheet;
    }

    public static string Write(int division, params string[] items)
    {
        MidiEventCollection midi = new MidiEventCollection(1, division);
        midi.AddTrack();
        midi.AddTrack();
        long end = 0;
        foreach (string[] p in items.Select(i => i.Split(' ')))
        {
            // Ticks are given at 480 a quarter, so at division 96, tick 1920 is written as 384.
            long t = long.Parse(p[1]) * division / 480;
            int[] v = p.Skip(2).Select(int.Parse).ToArray();
            switch (p[0])
            {
                case "tempo": midi.AddEvent(new TempoEvent(v[0], t), 0); break;
                // The denominator goes in as a power of two: 8 gives 3, and any other value gives
                // 2, that is 4.
                case "sig": midi.AddEvent(new TimeSignatureEvent(t, v[0], v[1] == 8 ? 3 : 2, 24, 8), 0); break;
                // The side and the note number become the two characters of the text, by character
                // code.
                case "lr": midi.AddEvent(new TextEvent(new string(new[] { (char)v[0], (char)v[1] }), MetaEventType.ProgramName, t), 1); break;
                case "note":
                    // Channel 10 and velocity 100 unless a third number is given; the length is
                    // scaled like the tick.
                    NoteOnEvent on = new NoteOnEvent(t, 10, v[0], v.Length > 2 ? v[2] : 100, v[1] * division / 480);
                    midi.AddEvent(on, 1);
                    midi.AddEvent(on.OffEvent, 1);
                    end = System.Math.Max(end, on.OffEvent.AbsoluteTime);
                    break;
            }
        }
        midi.AddEvent(new MetaEvent(MetaEventType.EndTrack, 0, end), 0);
        midi.AddEvent(new MetaEvent(MetaEventType.EndTrack, 0, end), 1);
        midi.PrepareForExport();
        string path = Path.GetTempFileName();
        MidiFile.Export(path, midi);
        return path;
    }

    /// <summary>
    /// Notes as "bar:time:note:type", the type compared by value, as its names are aliases.
    /// </summary>
    static void Typed(string[] expected, System.Collections.Generic.IEnumerable<Note> notes)
    {
        Assert.Equal(expected.Select(e => e.Substring(0, e.LastIndexOf(':') + 1) + (int)System.Enum.Parse<NoteType>(e.Substring(e.LastIndexOf(':') + 1))),
            notes.Select(n => n.Bar_id + ":" + n.Starttime + ":" + n.Noteid + ":" + (int)n.Type));
    }

    [Fact]
    public void SavedScoreLoadsBackAsTheSameNotes()
    {
        PlayerRun run = new PlayerRun();
        // The first addbanzou gets an empty path. The score saved as song is read back from
        // song.mid.
        run.Run(SaveJobTests.Score + "click C1/bannerbutton/addbanzou\n\nclick C1/bannerbutton/save\n" + run.File("song") + "\nshow");
        var saved = Drums(run);
        run.Run("click C1/bannerbutton/addbanzou\n" + run.File("song.mid") + "\nshow");
        Assert.Equal(saved, Drums(run));
        Assert.Equal(new[] { "\"1\"", "\"2\"" }, run.Shown.Where(l => l.StartsWith("BarID")).Select(l => l.Substring(l.IndexOf('"'))));
        Assert.Equal(new[] { "N @40,20 sprite=num_4", "N @40,20 sprite=num_3" }, run.Shown.Where(l => l.StartsWith("N @")));
        Assert.Contains("Hand_Null(Clone) @273.75,21 sprite=NullQuarterNote", run.Shown);
    }

    [Fact]
    public void AFlamStaysOnItsBeatWhenItsBarIsCopiedOrMoved()
    {
        // Bar 2 holds a grace note 2 ticks before the beat at 2400. That bar is copied and bar 1
        // is deleted, leaving two copies of bar 2.
        string path = Write(480, "note 0 38 1920", "note 1920 38 480", "note 2398 38 2", "note 2400 38 480", "note 2880 38 960");
        PlayerRun run = new PlayerRun();
        run.Run("click C1/bannerbutton/addbanzou\n" + path + "\nclick BAR[1]/BarButton\nclick C1/ButtonList/b12\nclick BAR[0]/BarButton\nclick C1/ButtonList/b13\n" +
            "click C1/bannerbutton/save\n" + run.File("flam") + "\nshow");
        Assert.Equal(new[] { "YYbox2(Clone) @176.91,21", "YYbox2(Clone) @146.86,21" }, run.Shown.Where(l => l.StartsWith("YYbox")));
        MidiFile file = new MidiFile(run.File("flam.mid"), false);
        // Each copy keeps its grace note 2 ticks before its beat: 478 before 480, and 2398 before
        // 2400.
        Assert.Equal(new long[] { 0, 478, 480, 960, 1920, 2398, 2400, 2880 }, file.Events[2].OfType<NoteOnEvent>().Where(e => e.Velocity > 0).Select(e => e.AbsoluteTime));
    }

    static string[] Drums(PlayerRun run)
    {
        // Drawn drums cut at "@", plus accent, sticking and tuplet-number lines, without rests,
        // head lines, the main panel and bar boxes. The result is sorted, so neither place nor
        // order counts.
        return run.Shown.Where(l => (l.Contains("(Clone) @") && !l.Contains("_Null") && !l.Contains("Head_Line") && !l.StartsWith("Main") && !l.StartsWith("Bar_box"))
            || l.StartsWith("STRESS @0,30 \"") || l.StartsWith("LR @0,-30 \"") || l.StartsWith("n @"))
            .Select(l => l.Contains("(Clone) @") ? l.Substring(0, l.IndexOf('@')) : l).OrderBy(l => l).ToArray();
    }

    [Fact]
    public void NotesAreTypedByTheirLengthOrTheGapAndRestsFillWhatIsSilent()
    {
        Anasyssheet sheet = Load(480, 1f, "note 0 38 480", "note 480 42 50", "note 720 38 120", "note 0 36 240",
            "note 1920 36 240", "note 2160 42 120", "note 2640 38 30");
        // The 50-tick hi-hat at 480 is typed as an eighth, from the 240 ticks up to the snare at
        // 720.
        Typed(new[] { "1:0:38:Quarter", "1:480:42:Eight", "1:720:38:Sixteen", "2:2160:42:Sixteen", "2:2640:38:Quarter" }, sheet.Out_Normal_Hands);
        Typed(new[] { "1:0:36:Eight", "2:1920:36:Quarter" }, sheet.Out_Normal_Foots);
        // Rests fill up to the bar end: after the sixteenth at 720, which ends at 840, quarter
        // rests at 840 and 1320 and a sixteenth rest at 1800 reach 1920.
        Typed(new[] { "1:840:-1:NullQuarter", "1:1320:-1:NullQuarter", "1:1800:-1:NullSixteen", "2:1920:-1:NullEight", "2:2280:-1:NullEight", "2:2520:-1:NullSixteen", "2:3120:-1:NullQuarter", "2:3600:-1:NullEight" },
            sheet.Out_Normal_Hands_Restsymbol);
        Typed(new[] { "1:240:-1:NullQuarter", "1:720:-1:NullQuarter", "1:1200:-1:NullQuarter", "1:1680:-1:NullEight", "2:2400:-1:NullQuarter", "2:2880:-1:NullQuarter", "2:3360:-1:NullQuarter" },
            sheet.Out_Normal_Foots_Restsymbol);
        // Bar 3 holds only a kick, so its hands get one whole rest.
        Typed(new[] { "3:3840:-1:NullWhole" }, Load(480, 1f, "note 0 38 480", "note 3840 36 480").Out_Normal_Hands_Restsymbol.Where(n => n.Bar_id == 3));
    }

    [Fact]
    public void TupletsAndGraceNotesFormGroups()
    {
        // Three 160-tick notes, with 49 beside the third, make triplet eighths, and five 96-tick
        // notes make a quintuplet of sixteenths. A 2-tick note just before another note makes a
        // grace group, in hands and feet alike.
        Anasyssheet sheet = Load(480, 1f, "note 0 47 160", "note 160 47 160", "note 320 47 160", "note 320 49 160",
            "note 480 38 96", "note 576 38 96", "note 672 38 96", "note 768 38 96", "note 864 38 96",
            "note 958 37 2", "note 960 38 480", "note 1438 36 2", "note 1440 36 480", "note 1440 44 480");
        Typed(new[] { "1:0:47:Triplet_Eight", "1:160:47:Triplet_Eight", "1:320:47:Triplet_Eight", "1:320:49:Triplet_Eight" }, sheet.Out_Legato_Hands[0]);
        Assert.Equal(5, sheet.Out_Legato_Hands[1].Count(n => n.Type == NoteType.Quintuplet_Sixteen));
        Typed(new[] { "1:958:37:Quarter", "1:960:38:Quarter" }, sheet.Out_YY_Hands.Single());
        Typed(new[] { "1:1438:36:Quarter", "1:1440:36:Quarter", "1:1440:44:Quarter" }, sheet.Out_YY_Foots.Single());
        Assert.Empty(sheet.Out_Normal_Hands);
        // All hand notes are grouped, so the only hand rest is the quarter at 1440 after the grace
        // group.
        Typed(new[] { "1:1440:-1:NullQuarter" }, sheet.Out_Normal_Hands_Restsymbol);
        Typed(new[] { "1:0:-1:NullQuarter", "1:480:-1:NullQuarter", "1:960:-1:NullQuarter" }, sheet.Out_Normal_Foots_Restsymbol);
    }

    [Fact]
    public void BarsFollowTheSignaturesAndTemposAndTimesAreInMilliseconds()
    {
        // Division 96 and speed 2; times still come back at 480 a quarter.
        Anasyssheet sheet = Load(96, 2f, "tempo 0 500000", "sig 0 4 4", "sig 1920 6 8", "tempo 1920 1000000", "note 0 38 480", "note 3600 38 120");
        // In 6/8 a beat is 240 ticks, so bar 3 starts at 1920 + 6 × 240 = 3360. Milliseconds are
        // divided by the speed: bar 2 is at 4 × 500 / 2 = 1000, and bar 3 at 1000 + 6 × 500 / 2 =
        // 2500, since an eighth is 500 ms at 1000000.
        Assert.Equal(new[] { "1:0:4/4:480:True:500000:0", "2:1920:6/8:240:True:1000000:1000", "3:3360:6/8:240:False:1000000:2500" },
            sheet.Bars_List.Select(b => b.Bar_id + ":" + b.StartTime + ":" + b.Numerator + "/" + b.Denominator + ":" + b.Quarternote + ":" + b.Changetimesigl + ":" + b.Tempo + ":" + b.Absolutetime));
        // Out_tempo is the first tempo in beats a minute, 60,000,000 / 500000, not divided by the
        // speed.
        Assert.Equal(120, sheet.Out_tempo);
        // The note at 3600 is one eighth into bar 3: 2500 + 500 / 2 = 2750.
        Assert.Equal(new[] { "1:0:0", "3:3600:2750" }, sheet.Midinotes.Select(n => n.Barid + ":" + n.StartTime + ":" + n.Absolutetime));
        // There is one entry per beat, 4 + 6 + 6 = 16; entry 9 is bar 2's beat 5, at 1000 + 5 ×
        // 250 = 2250.
        Assert.Equal(new[] { "1:0:0", "1:3:750", "2:0:1000", "2:5:2250", "3:5:3750" },
            new[] { 0, 3, 4, 9, 15 }.Select(i => sheet.TimesignalList[i]).Select(t => t.Bar_id + ":" + t.Bquartid + ":" + t.Absolutetime));
        Assert.Equal(16, sheet.TimesignalList.Count);
    }

    [Fact]
    public void HandMarkersGiveTheSticking()
    {
        Anasyssheet sheet = Load(480, 1f, "note 0 38 240", "lr 0 1 38", "note 240 38 240", "lr 240 2 42", "note 480 38 240", "lr 480 2 38", "note 0 36 480", "lr 0 2 36");
        // A marker counts only when its note matches: the second snare's marker names 42, so its
        // LR stays 0.
        Assert.Equal(new[] { 1, 0, 2 }, sheet.Out_Normal_Hands.Select(n => n.LR));
        Assert.Equal(2, sheet.Out_Normal_Foots.Single().LR);
    }
}
