/*
 * Runs the bar jobs through the player's commands and reads the lines that show prints: the start
 * screen, adding, selecting, copying, deleting, inserting and paging bars, signature and tempo
 * changes, and logging out. Bar times and tempos are read from backup.xml after a 30-second wait.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The start and the bar jobs, run from the player.
/// </summary>
public class BarJobTests
{
    [Fact]
    public void StartShowsTheLoginPanelOverTheEditor()
    {
        var shown = new PlayerRun().Run("show").Shown;
        Assert.Contains("Tip @-500,340 \"N/D: 4/4  Tempo: 60\"", shown);
        Assert.Contains("InputField @100,0 \"60\"", shown);
        // Show lists the login panel after C1, and the test takes that order as the panel lying
        // over the editor.
        Assert.True(shown.IndexOf("Login @0,0") > shown.IndexOf("C1 @0,0"));
        Assert.Contains("LoginBtn @0,-100", shown);
    }

    [Fact]
    public void NewBarIsDrawnSelectedWithItsNumberAndSignature()
    {
        var shown = new PlayerRun().Run("click C1/ButtonList/b11\nshow").Shown;
        // A new bar is drawn selected: a red box at alpha 0.42, then its N, D and BarID lines,
        // giving 4/4 and number 1.
        int box = shown.IndexOf("Bar_box_HD(Clone) @0,-42 color=1,0,0,0.42");
        Assert.True(box > 0);
        Assert.Equal(new[] { "N @40,20 sprite=num_4", "D @40,-20 sprite=num_4", "BarID @4,60 \"1\"" }, shown.Skip(box).Where(l => l.StartsWith("N ") || l.StartsWith("D ") || l.StartsWith("BarID")));
    }

    [Fact]
    public void SelectingABarMovesTheHighlightAndShowsItsValues()
    {
        // Bar 1 gets 6/8 through b15 and B86. After bar 2 is added, clicking bar 1 gives its box
        // alpha 0.42, drops bar 2's box at x 630 to 0, and shows 6/8 in the tip.
        var shown = new PlayerRun().Run("click C1/ButtonList/b11\nclick C1/ButtonList/b15\nclick C2/Sn/B86\nclick C1/ButtonList/b11\nclick BAR[0]/BarButton\nshow").Shown;
        Assert.Contains("Bar_box_HD(Clone) @0,-42 color=1,0,0,0.42", shown);
        Assert.Contains("Bar_box_HD(Clone) @630,-42 color=1,0,0,0", shown);
        Assert.Contains("Tip @-500,340 \"N/D: 6/8  Tempo: 60\"", shown);
    }

    [Fact]
    public void TimeSignatureGoesToTheSelectedBarAndLaterTimesFollow()
    {
        // B43 makes bar 1 three beats of 480, so it ends at 1440. Bar 2 shifts to 1440–3360 and
        // stays 1920 long, and the Sn panel closes after the choice.
        var run = new PlayerRun().Run("click C1/ButtonList/b11\nclick C1/ButtonList/b11\nclick BAR[0]/BarButton\nclick C1/ButtonList/b15\nclick C2/Sn/B43\nshow\nwait 30");
        Assert.Contains("N @40,20 sprite=num_3", run.Shown);
        Assert.DoesNotContain("Sn @-500,60", run.Shown);
        string backup = System.IO.File.ReadAllText(run.File("backup.xml"));
        Assert.Contains("ID=\"1\" Tempo=\"60\" StartTime=\"0\" Endtime=\"1440\"", backup);
        Assert.Contains("ID=\"2\" Tempo=\"60\" StartTime=\"1440\" Endtime=\"3360\"", backup);
    }

    [Fact]
    public void TempoGoesToTheSelectedAndLaterBars()
    {
        // With bar 2 selected, tempo 100 goes to bars 2 and 3, and bar 1 keeps 60.
        var run = new PlayerRun().Run("click C1/ButtonList/b11\nclick C1/ButtonList/b11\nclick C1/ButtonList/b11\nclick BAR[1]/BarButton\ntype C1/bannerbutton/InputField 100\nclick C1/bannerbutton/saveTempo\nshow\nwait 30");
        Assert.Contains("Tip @-500,340 \"N/D: 4/4  Tempo: 100\"", run.Shown);
        string backup = System.IO.File.ReadAllText(run.File("backup.xml"));
        Assert.Contains("ID=\"1\" Tempo=\"60\"", backup);
        Assert.Contains("ID=\"2\" Tempo=\"100\"", backup);
        Assert.Contains("ID=\"3\" Tempo=\"100\"", backup);
    }

    [Fact]
    public void CopyABarAndSeveralWithShiftHeld()
    {
        // b12 copies the selected bar. With LeftShift held, both bars are selected and the tip
        // counts 2; b12 then copies both, giving bars 1 to 4.
        var run = new PlayerRun().Run("click C1/ButtonList/b11\nclick C1/ButtonList/b12\nkeydown LeftShift\nclick BAR[0]/BarButton\nclick BAR[1]/BarButton\nclick C1/ButtonList/b12\nkeyup LeftShift\nshow");
        Assert.Contains("Tip @-500,340 \"已选中 2 个小节\"", run.Shown);
        Assert.Equal(new[] { "\"1\"", "\"2\"", "\"3\"", "\"4\"" }, run.Shown.Where(l => l.StartsWith("BarID")).Select(l => l.Substring(l.IndexOf('"'))));
    }

    [Fact]
    public void DeleteRenumbersAndInsertGoesBeforeTheSelectedBar()
    {
        var run = new PlayerRun().Run("click C1/ButtonList/InsertBar\nshow");
        Assert.Contains("Text @0,0 \"请先选择一个小节！\"", run.Shown);
        // Bar 2 is set to 2/4, bar 1 is deleted with b13, and a bar is inserted before the former
        // bar 3, leaving bars numbered 1 to 3.
        run.Run("click C1/ButtonList/b11\nclick C1/ButtonList/b11\nclick C1/ButtonList/b15\nclick C2/Sn/B42\nclick C1/ButtonList/b11\n" +
            "click BAR[0]/BarButton\nclick C1/ButtonList/b13\nclick BAR[1]/BarButton\nclick C1/ButtonList/InsertBar\nshow");
        Assert.Equal(new[] { "\"1\"", "\"2\"", "\"3\"" }, run.Shown.Where(l => l.StartsWith("BarID")).Select(l => l.Substring(l.IndexOf('"'))));
        // Only the first bar, now the 2/4 one, draws a numerator.
        Assert.Equal(new[] { "sprite=num_2" }, run.Shown.Where(l => l.StartsWith("N @")).Select(l => l.Substring(l.IndexOf("sprite"))));
        run.Run("click C1/ButtonList/b11\nclick C1/ButtonList/b11\nclick BAR[0]/BarButton\nclick C1/ButtonList/b13\nshow");
        // Deleting the first of two 4/4 bars makes the other one draw its 4.
        Assert.Equal(new[] { "N @40,20 sprite=num_4" }, run.Shown.Where(l => l.StartsWith("N @")));
    }

    [Fact]
    public void ButtonsThatNeedABarDoNothingWithoutOne()
    {
        // With the only bar deleted, the later buttons draw no bar, yet the tempo still reaches
        // the tip.
        var run = new PlayerRun().Run("click C1/ButtonList/b11\nclick C1/ButtonList/b13\nclick C1/ButtonList/b13\nclick C1/ButtonList/b8\nclick C1/ButtonList/b1\n" +
            "click C1/ButtonList/b16\nclick C1/ButtonList/b2\nclick C1/ButtonList/b7\ntype C1/bannerbutton/InputField 100\nclick C1/bannerbutton/saveTempo\nshow");
        Assert.Contains("Tip @-500,340 \"N/D: 4/4  Tempo: 100\"", run.Shown);
        Assert.DoesNotContain(run.Shown, l => l.StartsWith("Bar_box"));
    }

    [Fact]
    public void ClearAndPagesOfSixBars()
    {
        string sevenBars = string.Concat(Enumerable.Repeat("click C1/ButtonList/b11\n", 7));
        // After seven bars, prepage shows the first page of six, and nextpage then shows only bar
        // 7.
        var run = new PlayerRun().Run(sevenBars + "click C1/ButtonList/prepage\nshow");
        Assert.Equal(6, run.Shown.Count(l => l.StartsWith("BarID")));
        run.Run(sevenBars + "click C1/ButtonList/prepage\nclick C1/ButtonList/nextpage\nshow");
        Assert.Equal(new[] { "BarID @4,60 \"7\"" }, run.Shown.Where(l => l.StartsWith("BarID")));
        // b14 clears all bars.
        run.Run(sevenBars + "click C1/ButtonList/b14\nshow");
        Assert.DoesNotContain(run.Shown, l => l.StartsWith("Bar_box_HD"));
    }

    [Fact]
    public void ANoticeClosesAndLogOutEndsTheProgram()
    {
        // removenote without a selection opens a notice that its Button closes. After LoginOut,
        // b11 creates no measure and GameStart is printed only once.
        var run = new PlayerRun().Run("click C1/ButtonList/removenote\nclick UIRoot/Notice_UI(Clone)/Button\nshow\nclick C1/bannerbutton/LoginOut\nclick C1/ButtonList/b11\nshow");
        Assert.DoesNotContain("Notice_UI(Clone) @0,0", run.Shown);
        Assert.DoesNotContain("Create MEASURE", run.Output);
        Assert.Single(run.Output.Split('\n'), l => l == "GameStart @0,0");
    }
}
