/*
 * Builds an analysed sheet from note lines, lays it out as bar boxes through MusicSheetPool and
 * checks the boxes, the note and beat positions derived from them, and the login message and MD5
 * helpers. The pool's collections are static, so Sheet clears them before every layout.
 */
using System.Linq;
using AnasysSheet;
using UnityEngine;
using Xunit;

/// <summary>
/// The public calls that show and play an analysed file, and the login's message helpers.
/// </summary>
public class SheetCallsTests
{
    static Anasyssheet Sheet()
    {
        // The note at tick 5760 starts a fourth 1920-tick bar.
        Anasyssheet sheet = LoadJobTests.Load(480, 1f, "note 0 38 480", "note 0 36 480", "note 480 42 240", "note 1920 47 160", "note 2080 47 160", "note 2240 47 160", "note 5760 38 480");
        MusicSheetPool.Sheets.Clear();
        MusicSheetPool.SheetsObject.Clear();
        GameObject parent = new GameObject("Sheet_Box");
        parent.tag = "Sheet_Box";
        MusicSheetPool.Instance(3, 2, 630, 200, 285, sheet);
        return sheet;
    }

    [Fact]
    public void AnalysedSheetIsDrawnOneBoxABar()
    {
        Sheet();
        Assert.Equal(new[] { 1, 2, 3, 4 }, MusicSheetPool.Sheets.Keys);
        Transform first = MusicSheetPool.Sheets[1].transform;
        Assert.Equal("1", first.Find("BarID").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(new[] { "Snare(Clone) 60,21", "CloseHitHat(Clone) 202.5,96", "Kick(Clone) 60,-287" },
            first.Cast<Transform>().Where(t => t.GetComponent<PrilaVo.NoteScript>() != null && !t.name.Contains("_Null")).Select(t => t.name + " " + t.localPosition.x + "," + t.localPosition.y));
        Transform second = MusicSheetPool.Sheets[2].transform;
        // Local x in the second box: 20, then steps of 610/12, about 50.83, for the three toms.
        Assert.Equal(new[] { 20, 70.83, 121.67 }, second.Cast<Transform>().Where(t => t.name == "Tom1(Clone)").Select(t => System.Math.Round(t.localPosition.x, 2)));
        Assert.Equal("num_3", second.Find("Hand_Legato(Clone)/n").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(MusicSheetPool.Sheets[4].transform.Find("Bar_EndTag").gameObject.activeSelf);
    }

    [Fact]
    public void NotePositionsHaveOneEntryAnOnset()
    {
        Anasyssheet sheet = Sheet();
        MusicSheetPool.Create_NotePosInSheet(sheet, 630, 200, 285);
        // Seven notes give six entries because the two at tick 0 share one; time is ticks times
        // 500/480, so 1920 gives 2000, and bar 4 wraps to the next row at y -42 - 285 = -327.
        Assert.Equal(new[] { "60,-42,0,1", "202.5,-42,500,1", "650,-42,2000,2", "700.8333,-42,2166.6667,2", "751.6667,-42,2333.3333,2", "60,-327,6000,4" },
            MusicSheetPool.NotePosInSheet.Select(p => p.Pos.x + "," + p.Pos.y + "," + p.Time + "," + p.Barid));
    }

    [Fact]
    public void BeatPositionsFollowTheBarsAndMarkTheRowEnds()
    {
        Anasyssheet sheet = Sheet();
        MusicSheetPool.Create_BallPosInSheet(sheet, 630, 200, 285);
        // Four bars give 16 beats, 142.5 (570/4) apart and 500 ms apart within a bar.
        Assert.Equal(16, MusicSheetPool.BallPosInSheet.Count);
        Assert.Equal(new[] { "60,0", "202.5,500", "345,1000", "487.5,1500", "650,2000" },
            MusicSheetPool.BallPosInSheet.Take(5).Select(p => p.Pos.x + "," + System.Math.Round(p.Time)));
        MusicSheetPool.Create_BallPosInSheet2(sheet, 630, 200, 285);
        // Indices 11 and 15 are the last beats of bar 3, which ends the first row, and of bar 4.
        Assert.Equal(new[] { 11, 15 }, Enumerable.Range(0, 16).Where(i => MusicSheetPool.BallPosInSheet[i].ChangeLine));
        // 1260 + 20 + 457.5 puts bar 3's last beat at 1737.5; one more 142.5 step gives 1880.
        Assert.Equal(1260 + 20 + 610 * 3 / 4f + 570 / 4f, MusicSheetPool.BallPosInSheet[11].Diffpos.x, 2);
    }

    [Fact]
    public void LoginMessagesAndTheirPassword()
    {
        Assert.Equal("{\"Message\":\"Waitting\",\"Content\":\"waitting\"}", Messages.normalmsg("Waitting", "waitting"));
        // The repeated UserName key keeps its first position but takes the last value, b.
        Assert.Equal("{\"UserName\":\"b\",\"Passwrod\":\"p\"}", Messages.RequestMsg1("UserName", "a", "Passwrod", "p", "UserName", "b"));
        Assert.Equal("5eb65d433a752f20d1da4eb86c784c8a", Md5.md5("secret", 0));
        // Length 16 returns characters 8 to 23 of the 32-character hash.
        Assert.Equal("ec375d6b66af902d", Md5.md5("secret", 16));
    }
}
