/*
 * Plays a score through the player and presses restore. Before the 30-second backup no bar is
 * drawn. After 31 seconds the backup brings back both bars, with their accent, sticking, tuplet
 * number, rest and kick, once b14 has cleared them.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The backup every 30 seconds of play, and the restore button.
/// </summary>
public class BackupJobTests
{
    [Fact]
    public void RestoreGivesBackTheScoreOfTheLastBackup()
    {
        string score = SaveJobTests.Score + "click C1/ButtonList/b7\nclick C1/Drums/snare\nclick BAR[1]/Snare(Clone)\nclick C1/ButtonList/b2\nclick C1/ButtonList/b6\n";
        PlayerRun run = new PlayerRun().Run(score + "click C1/ButtonList/restore\nshow");
        Assert.DoesNotContain(run.Shown, l => l.StartsWith("Bar_box"));
        run.Run(score + "wait 31\nclick C1/ButtonList/b14\nshow\nclick C1/ButtonList/restore\nshow");
        // Counted over the whole output: none after the clear and two after restore.
        Assert.Equal(2, run.Output.Split('\n').Count(l => l.Trim().StartsWith("Bar_box")));
        var restored = run.Shown;
        Assert.Equal(2, restored.Count(l => l.StartsWith("BarID")));
        Assert.Contains("STRESS @0,30 \">\"", restored);
        Assert.Contains("LR @0,-30 \"L\"", restored);
        Assert.Contains("n @0,0 sprite=num_3", restored);
        Assert.Contains("Hand_Null(Clone) @223.33,21 sprite=NullEightNote", restored);
        Assert.Contains("Kick(Clone) @60,-287", restored);
    }
}
