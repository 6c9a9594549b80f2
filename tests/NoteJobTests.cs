/*
 * Drives the note jobs through the player in a new bar and checks the notes and marks that show
 * prints, with their places. It covers drum and value buttons, tuplets, selection by click and
 * arrow keys, rests, accents, sticking, stacking, deleting and the raised value button.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The note jobs, run from the player in a new bar and read from what Bar_Box_func draws.
/// </summary>
public class NoteJobTests
{
    const string NewBar = "click C1/ButtonList/b11\n";
    /// <summary>
    /// Three snare quarters, at x 60, 202.5 and 345, a quarter being 142.5 wide.
    /// </summary>
    const string ThreeQuarters = NewBar + "click C1/ButtonList/b7\nclick C1/Drums/snare\nclick C1/Drums/snare\nclick C1/Drums/snare\n";

    static string[] Notes(PlayerRun run)
    {
        // Drawn clones other than bar boxes, notices and the main panel, in show order.
        return run.Shown.Where(l => l.Contains("(Clone) @") && !l.StartsWith("Bar_box") && !l.StartsWith("Notice") && !l.StartsWith("MainPanel")).ToArray();
    }

    [Fact]
    public void EachDrumButtonAddsANoteAfterTheLastAndAFullBarRefusesMore()
    {
        string[] hands = { "crash1", "crash2", "ride", "ridebell", "hhclosed", "hhopen", "snare", "snareRim", "tom1", "tom2", "tom3" };
        string commands = NewBar + "click C1/ButtonList/b8\n" + string.Concat(hands.Select(d => "click C1/Drums/" + d + "\n"))
            + "click C1/Drums/kick\nclick C1/Drums/hhpredal\nclick C1/ButtonList/b7\nclick C1/Drums/snare\nclick C1/Drums/snare\nshow";
        string[] notes = Notes(new PlayerRun().Run(commands));
        // A sixteenth moves x by 35.625, shown to two places, and each drum has its own height.
        // The eleven sixteenths end at 1320 ticks, so one quarter fits up to 1800 and the next,
        // ending at 2280, is refused; the feet start again at x 60.
        Assert.Equal(new[] { "Crash1(Clone) @60,318", "Crash2(Clone) @95.62,242", "Ride(Clone) @131.25,168", "RideBell(Clone) @166.88,168",
            "CloseHitHat(Clone) @202.5,96", "OpenHitHat(Clone) @238.12,96", "Snare(Clone) @273.75,21", "SnareBell(Clone) @309.38,21",
            "Tom1(Clone) @345,-55", "Tom2(Clone) @380.62,-134", "Tom3(Clone) @416.25,-210", "Snare(Clone) @451.88,21", "Kick(Clone) @60,-287", "Hihatpredal(Clone) @95.62,-287" },
            notes.Where(n => !n.Contains("Head_Line")));
    }

    [Fact]
    public void DottedNoteShowsItsDotAndTakesItsLength()
    {
        string[] notes = Notes(new PlayerRun().Run(NewBar + "click C1/ButtonList/b3\nclick C1/ButtonList/b6\nclick C1/Drums/snare\nclick C1/ButtonList/b8\nclick C1/Drums/snare\nshow"));
        // The dotted eighth takes three sixteenths: 60 + 3 × 35.625 gives 166.88.
        Assert.Equal(new[] { "Snare(Clone) @60,21", "Snare(Clone) @166.88,21" }, notes.Where(n => n.StartsWith("Snare")));
        Assert.Contains("f @10,0 sprite=fudian", new PlayerRun().Run(NewBar + "click C1/ButtonList/b3\nclick C1/ButtonList/b6\nclick C1/Drums/snare\nshow").Shown);
    }

    [Fact]
    public void TupletIsOneGroupWithItsBracketAndNumber()
    {
        var run = new PlayerRun().Run(NewBar + "click C1/ButtonList/b10\nshow\nclick C2/LY/B5\nclick C1/ButtonList/b8\nclick C1/Drums/tom1\nshow");
        // Five toms share one quarter, 142.5 / 5 = 28.5 apart, and the LY panel closes once B5 is
        // chosen.
        Assert.Equal(new[] { "Tom1(Clone) @60,-55", "Tom1(Clone) @88.5,-55", "Tom1(Clone) @117,-55", "Tom1(Clone) @145.5,-55", "Tom1(Clone) @174,-55" },
            Notes(run).Where(n => n.StartsWith("Tom1")));
        Assert.Contains("n @0,0 sprite=num_5", run.Shown);
        Assert.Contains("Hand_Legato(Clone) @60,420", run.Shown);
        Assert.DoesNotContain("LY @-500,100", run.Shown);
    }

    [Fact]
    public void ClickedNoteIsHighlightedAndTheArrowKeysMoveIt()
    {
        var run = new PlayerRun().Run(ThreeQuarters + "click BAR/Snare(Clone)[1]\nkeydown RightArrow\nshow");
        // Each arrow key moves the highlight one note from the clicked second snare.
        Assert.Equal(new[] { 2 }, Highlighted(run));
        run.Run(ThreeQuarters + "click BAR/Snare(Clone)[1]\nkeydown LeftArrow\nshow");
        Assert.Equal(new[] { 0 }, Highlighted(run));
    }

    static int[] Highlighted(PlayerRun run)
    {
        var images = run.Shown.Where(l => l.StartsWith("Image @0,0 color=1,1,0,")).ToList();
        // Indices, in show order, of the yellow images whose alpha ends in 0.39, taken as the
        // highlighted notes.
        return Enumerable.Range(0, images.Count).Where(i => images[i].EndsWith("0.39")).ToArray();
    }

    [Fact]
    public void NoteValueChangesAndANoteBecomesARestOfTheChosenValue()
    {
        var run = new PlayerRun().Run(ThreeQuarters + "click BAR/Snare(Clone)[0]\nclick C1/ButtonList/b6\nshow");
        Assert.Contains("h @0,0 sprite=8fen_header", run.Shown);
        run.Run(ThreeQuarters + "click BAR/Snare(Clone)[1]\nclick C1/ButtonList/b2\nclick C1/ButtonList/b6\nshow");
        // b2 before a value makes the selected note a rest of that value; on the rest, b2 then b9
        // gives a thirty-second rest.
        Assert.Contains("Hand_Null(Clone) @202.5,21 sprite=NullEightNote", run.Shown);
        run.Run(ThreeQuarters + "click BAR/Snare(Clone)[1]\nclick C1/ButtonList/b2\nclick C1/ButtonList/b6\nclick BAR/Hand_Null(Clone)\nclick C1/ButtonList/b2\nclick C1/ButtonList/b9\nshow");
        Assert.Contains("Hand_Null(Clone) @202.5,21 sprite=NullThirtytwoNote", run.Shown);
    }

    [Fact]
    public void AccentAndStickingAreShownAndTheSelectionMovesOn()
    {
        var run = new PlayerRun().Run(ThreeQuarters + "click BAR/Snare(Clone)[0]\nclick C1/ButtonList/b1\nkeydown H\nkeydown L\nshow");
        // b1 accents the first snare and H the second, each moving the selection on, so L lands on
        // the third note, after both accents.
        Assert.Equal(2, run.Shown.Count(l => l == "STRESS @0,30 \">\""));
        Assert.Single(run.Shown, l => l == "LR @0,-30 \"L\"");
        Assert.True(run.Shown.IndexOf("LR @0,-30 \"L\"") > run.Shown.LastIndexOf("STRESS @0,30 \">\""));
        run.Run(ThreeQuarters + "click BAR/Snare(Clone)[0]\nclick C1/ButtonList/b17\nclick C1/ButtonList/b16\nkeydown R\nshow");
        // b17, b16 and key R mark the three snares R, L, R in turn.
        Assert.Equal(new[] { "\"R\"", "\"L\"", "\"R\"" }, run.Shown.Where(l => l.StartsWith("LR @0,-30 \"")).Select(l => l.Substring(10)));
    }

    [Fact]
    public void DrumIsStackedOnTheSelectedNoteOrReplacesItsDrum()
    {
        var run = new PlayerRun().Run(ThreeQuarters + "click BAR/Snare(Clone)[0]\nclick C1/ButtonList/addaddnote\nclick C1/Drums/crash1\nclick BAR/Snare(Clone)[2]\nclick C1/Drums/ride\nshow");
        // After addaddnote the crash is stacked on the first snare at x 60; without it, the ride
        // replaces the third snare's drum.
        Assert.Equal(new[] { "Snare(Clone) @60,21", "Crash1(Clone) @60,318", "Snare(Clone) @202.5,21", "Ride(Clone) @345,168" }, Notes(run));
    }

    [Fact]
    public void SelectedNoteIsDeletedAndWithoutOneANoticeShows()
    {
        var run = new PlayerRun().Run(ThreeQuarters + "click BAR/Snare(Clone)[2]\nclick C1/ButtonList/removenote\nclick C1/ButtonList/removenote\nclick C1/Drums/tom1\nshow");
        // The second removenote finds nothing selected and shows the notice; tom1 then follows the
        // last remaining note, at 345.
        Assert.Equal(new[] { "Snare(Clone) @60,21", "Snare(Clone) @202.5,21", "Tom1(Clone) @345,-55" }, Notes(run));
        Assert.Contains("Text @0,0 \"请先选择一个待删除的鼓点音符！\"", run.Shown);
    }

    [Fact]
    public void ChosenValueButtonRisesAndFallsWhenAnotherIsChosen()
    {
        var run = new PlayerRun().Run(NewBar + "click C1/ButtonList/b6\nwait 0.2\nshow");
        // The chosen button rises 10 within 0.2 s.
        Assert.Contains("b6 @60,270", run.Shown);
        run.Run(NewBar + "click C1/ButtonList/b6\nwait 0.2\nclick C1/ButtonList/b9\nwait 0.2\nshow");
        // Choosing b9 puts b6 back at 260, in line with b7 and b8 at 40 apart, and raises b9 to
        // 150.
        Assert.Equal(new[] { "b6 @60,260", "b7 @60,220", "b8 @60,180", "b9 @60,150" }, run.Shown.Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, "^b[6-9] ")));
    }
}
