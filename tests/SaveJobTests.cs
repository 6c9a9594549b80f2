/*
 * Drives the player through a scripted score and its save button, then reads the written MIDI back
 * with NAudio. The line after each save click is the target path: a name without an extension gets
 * .mid added, and a blank line makes the save fail.
 */
using System.IO;
using System.Linq;
using NAudio.Midi;
using Xunit;

/// <summary>
/// Save as MIDI from the player: the dialog stand-in takes the path from the next input line.
/// </summary>
public class SaveJobTests
{
    public const string Score =
        "click C1/ButtonList/b11\nclick C1/ButtonList/b7\nclick C1/Drums/snare\nclick C1/ButtonList/b6\nclick C1/Drums/hhclosed\nclick C1/ButtonList/b7\nclick C1/Drums/kick\n" +
        "click BAR[0]/Snare(Clone)\nclick C1/ButtonList/b1\nkeydown L\n" +
        "click C1/ButtonList/b11\nclick BAR[1]/BarButton\nclick C1/ButtonList/b15\nclick C2/Sn/B43\ntype C1/bannerbutton/InputField 120\nclick C1/bannerbutton/saveTempo\n" +
        "click C1/ButtonList/b10\nclick C2/LY/B3\nclick C1/ButtonList/b6\nclick C1/Drums/tom1\n";

    [Fact]
    public void SaveWritesTheScoreToTheFileTheDialogNames()
    {
        PlayerRun run = new PlayerRun();
        run.Run(Score + "click C1/bannerbutton/save\n" + run.File("song") + "\nclick C1/bannerbutton/save\n" + run.File("b.mid") + "\nclick C1/bannerbutton/save\n\n");
        Assert.Equal(new[] { "b.mid", "song.mid" }, Directory.GetFiles(run.Folder, "*.mid").Select(Path.GetFileName).OrderBy(n => n));
        // The third save got a blank path, so the output ends with the save-failure message.
        Assert.EndsWith("保存midi文件失败", run.Output.Trim());
        // A new process starts without the score, yet the file it saves still has three tracks.
        run.Run("click C1/bannerbutton/save\n" + run.File("empty") + "\n");
        Assert.Equal(3, new MidiFile(run.File("empty.mid"), false).Tracks);

        MidiFile file = new MidiFile(run.File("song.mid"), false);
        Assert.Equal("dianyin", file.Events[0].OfType<TextEvent>().Single(e => e.MetaEventType == MetaEventType.SequenceTrackName).Text);
        // With 480 ticks a quarter the 4/4 first bar ends at tick 1920; 1000000 µs a quarter is 60
        // BPM and 500000 is the typed 120.
        Assert.Equal(new[] { "0:1000000", "1920:500000" }, file.Events[0].OfType<TempoEvent>().Select(e => e.AbsoluteTime + ":" + e.MicrosecondsPerQuarterNote));
        Assert.Equal(new[] { "0:4/4", "1920:3/4" }, file.Events[0].OfType<TimeSignatureEvent>().Select(e => e.AbsoluteTime + ":" + e.TimeSignature));
        // Sorted as strings, so 1920 comes before 480.
        Assert.Equal(new[] { "0:0,36", "0:0,38", "1920:0,47", "2080:0,47", "2240:0,47", "480:1,42" },
            file.Events[1].OfType<TextEvent>().Select(e => e.AbsoluteTime + ":" + e.Data[0] + "," + e.Data[1]).OrderBy(s => s));
        // Note-ons with velocity 0 act as note-offs and are filtered out.
        Assert.Equal(new[] { "0:38:125:480", "0:36:120:480", "480:42:120:240", "1920:47:120:160", "2080:47:120:160", "2240:47:120:160" },
            file.Events[2].OfType<NoteOnEvent>().Where(e => e.Velocity > 0).Select(e => e.AbsoluteTime + ":" + e.NoteNumber + ":" + e.Velocity + ":" + e.NoteLength));
    }
}
