/*
 * Tests cBar and MidiSave directly, with bars of 480 ticks a quarter. It checks where each added
 * note starts, when a full bar refuses one, which list a drum or rest lands in, and what SaveMidi
 * writes for tempo, signature and notes.
 */
using System.IO;
using System.Linq;
using AnasysSheet;
using EVVETIX;
using NAudio.Midi;
using Xunit;

/// <summary>
/// The rules the editor's jobs rest on, through cBar and MidiSave as Main calls them.
/// </summary>
public class EditorRulesTests
{
    static cBar NewBar(int id, int start, int tempo = 60, int numerator = 4)
    {
        // A 4/4 bar spans 4 × 480 = 1920 ticks; only bar 1 is marked as a signature change.
        cBar bar = new cBar { ID = id, Ticks = 480, Numerator = numerator, Denominator = 4, StartTime = start, Endtime = start + numerator * 480, Tempo = tempo };
        bar.Changetimesigl = id == 1;
        return bar;
    }

    [Fact]
    public void NotesTakeTheirTimeFromTheValueBeforeAndAFullBarRefusesMore()
    {
        cBar bar = NewBar(1, 0);
        bar.AddNormalHand(DrumType.snare, NoteType.Quarter);
        bar.AddNormalHand(DrumType.hhclosed, NoteType.Eighth);
        bar.AddNormalHand(DrumType.snare, NoteType.DotEighth);
        bar.AddNormalHand(DrumType.snare, NoteType.Quarter);
        // Each note starts where the previous one ends: 0, then 480 after the quarter, 720 after
        // the eighth, and 1080 after the 360-tick dotted eighth.
        Assert.Equal(new[] { 0, 480, 720, 1080 }, bar.NormalHands.Select(n => n.Starttime));
        // A quarter at 1560 would end at 2040, past 1920, so it is refused; a sixteenth ending at
        // 1680 fits.
        bar.AddNormalHand(DrumType.snare, NoteType.Quarter);
        Assert.Equal(4, bar.NormalHands.Count);
        bar.AddNormalHand(DrumType.snare, NoteType.Sixteenth);
        Assert.Equal(1560, bar.NormalHands.Last().Starttime);
    }

    [Fact]
    public void HandAndFootDrumsGoToTheirOwnLists()
    {
        Assert.Equal(HandType.foot, ComData.CheckHandtype(DrumType.hhpredal));
        Assert.Equal(HandType.hand, ComData.CheckHandtype(DrumType.hhclosed));
        cBar bar = NewBar(1, 0);
        bar.AddNormalFoot(DrumType.kick, NoteType.Quarter);
        bar.AddNormalHand(DrumType.ride, NoteType.Quarter);
        bar.AddNormalFoot(DrumType.hhpredal, NoteType.Quarter);
        Assert.Equal(new[] { 36, 44 }, bar.NormalFoots.Select(n => n.Noteid));
        // Foot notes are timed apart from hand notes: the hi-hat pedal follows the kick at 480,
        // though the ride sits at 0.
        Assert.Equal(new[] { 0, 480 }, bar.NormalFoots.Select(n => n.Starttime));
        Assert.Equal(new[] { 51 }, bar.NormalHands.Select(n => n.Noteid));
    }

    [Fact]
    public void ValueAndDrumChangesKeepTheNoteInTheRightList()
    {
        cBar bar = NewBar(1, 0);
        bar.AddNormalHand(DrumType.snare, NoteType.Quarter);
        string snare = bar.NormalHands[0].Id;
        bar.ChangeNoteType(BtnNoteType.fudiandian, snare);
        Assert.Equal(NoteType.Quarter, bar.NormalHands[0].Type);
        // A hand note changed to a foot drum moves to the foot list at its own time and leaves a
        // hand rest behind.
        bar.ChangeDrum(snare, DrumType.kick);
        Assert.Equal(new[] { "0:36" }, bar.NormalFoots.Select(n => n.Starttime + ":" + n.Noteid));
        Assert.Equal(new[] { 0 }, bar.HandsRestsymbol.Select(n => n.Starttime));
        Assert.Empty(bar.NormalHands);
        bar.AddFootRestsymbol(480, NoteType.HandQuarterRest);
        bar.ChangeDrum(bar.FootsRestsymbol[0].Id, DrumType.kick);
        // A foot rest given a drum becomes a foot note, and a foot note given another foot drum
        // keeps its place with the new note number.
        bar.ChangeDrum(bar.NormalFoots[1].Id, DrumType.hhpredal);
        Assert.Equal(new[] { "0:36", "480:44" }, bar.NormalFoots.Select(n => n.Starttime + ":" + n.Noteid));
        Assert.Empty(bar.FootsRestsymbol);
        Assert.Empty(bar.NormalHands);
    }

    [Fact]
    public void SaveMidiWritesTempoSignatureAndNotesAtTheirTicks()
    {
        cBar first = NewBar(1, 0, 120);
        first.AddNormalHand(DrumType.snare, NoteType.Quarter);
        first.AddNormalFoot(DrumType.kick, NoteType.Quarter);
        first.AddNormalHand(DrumType.snare, NoteType.Eighth);
        cBar second = NewBar(2, 1920, 90, 3);
        second.Changetimesigl = true;
        second.AddNormalHand(DrumType.crash1, NoteType.Sixteenth);
        // Barlist is static, so it is emptied before filling and again after the checks.
        MidiSave.Barlist.Clear();
        MidiSave.Barlist.AddRange(new[] { first, second });
        MidiSave.Savefilepath = Path.GetTempFileName();
        MidiSave.SaveMidi("dianyin");

        MidiFile file = new MidiFile(MidiSave.Savefilepath, false);
        Assert.Equal(3, file.Tracks);
        Assert.Equal(480, file.DeltaTicksPerQuarterNote);
        // Tempo is 60,000,000 / bpm microseconds a quarter: 120 gives 500000, and 90 gives 666666
        // with the fraction dropped.
        Assert.Equal(new[] { "0:500000", "1920:666666" }, file.Events[0].OfType<TempoEvent>().Select(e => e.AbsoluteTime + ":" + e.MicrosecondsPerQuarterNote));
        Assert.Equal(new[] { "0:4/4", "1920:3/4" }, file.Events[0].OfType<TimeSignatureEvent>().Select(e => e.AbsoluteTime + ":" + e.TimeSignature));
        var notes = file.Events[2].OfType<NoteOnEvent>().Where(e => e.Velocity > 0).Select(e => e.AbsoluteTime + ":" + e.NoteNumber + ":" + e.NoteLength);
        // Notes are on track 2 with lengths taken from their values; at tick 0 the snare comes
        // before the kick.
        Assert.Equal(new[] { "0:38:480", "0:36:480", "480:38:240", "1920:49:120" }, notes);
        MidiSave.Barlist.Clear();
    }
}
