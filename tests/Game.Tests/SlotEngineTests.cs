/*
 * Checks the slot rules of a SlotModel built from the shipped config: line payouts, the
 * played-line limit, extra marks added to and removed from the reels, and the GameData level and
 * achievement tables. Win builds a SpinResult by hand, placing chosen mark ids on each reel, and
 * returns what CalculateWonResult pays.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SlotEngineTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets a fresh model.
    /// </summary>
    readonly SlotModel model = new SlotModel();

    // Each reel shows three rows; row 1 is line 1, row 0 is line 2. Marks are ids of the shipped config.
    float Win(int[] middle, int lines, int[] top = null, float bet = 2)
    {
        // No id repeats along either default row.
        top = top ?? new[] { 2, 3, 4, 6, 7 };
        int[] bottom = { 7, 6, 4, 3, 2 };
        // The static reel state is replaced so a previous result does not leak in.
        UISlotController.stateBarabans = new Dictionary<int, List<MarkInfo>>();
        var result = new SpinResult(model, bet, lines);
        for (int reel = 0; reel < 5; reel++)
            result.AddToResult(reel, new[] { 9, bottom[reel], middle[reel], top[reel] }.Select(id => model.marks_info[id]).ToList());
        return result.CalculateWonResult();
    }

    [Fact]
    public void LinesPayTheConfiguredRatioForTheirRunTimesTheBet()
    {
        Assert.Equal(5, model.barabans_info.Count);
        Assert.Equal(20, model.lines_info.Count);
        // At bet 2 on one line, three 5s pay 2 × 25, four 2 × 50, five 2 × 125; a 1 on the second
        // reel counts like a 5.
        Assert.Equal(2 * 25, Win(new[] { 5, 5, 5, 2, 3 }, 1));
        Assert.Equal(2 * 50, Win(new[] { 5, 5, 5, 5, 3 }, 1));
        Assert.Equal(2 * 125, Win(new[] { 5, 5, 5, 5, 5 }, 1));
        Assert.Equal(2 * 25, Win(new[] { 5, 1, 5, 2, 3 }, 1));
        // Runs start at the first reel: a 3, or an 11, on an inner reel breaks the run, and the
        // later 5s pay nothing.
        Assert.Equal(0, Win(new[] { 5, 3, 5, 5, 5 }, 1));
        Assert.Equal(0, Win(new[] { 5, 5, 11, 5, 5 }, 1));
    }

    [Fact]
    public void ALineBeyondThePlayedCountIsNotPaid()
    {
        int[] middle = { 2, 3, 4, 6, 7 };
        int[] top = { 8, 8, 8, 8, 2 };
        // Four 8s on the top row pay only when the second line is played.
        Assert.Equal(0, Win(middle, 1, top));
        Assert.Equal(2 * 125, Win(middle, 2, top));
    }

    [Fact]
    public void ExtraMarksArePutOnTheReelsAndTakenOffAgain()
    {
        // Counts wild marks over the 32-mark range of every reel; checkExtra adds three and 0
        // removes them.
        int Wilds() => model.barabans_info.Values.Sum(b => b.GetRandomRange(32).Count(id => model.marks_info[id].markType == EExtraMarkType.wild));
        int before = Wilds();
        model.checkExtra(EExtraMarkType.wild, 3);
        int with = Wilds();
        model.checkExtra(EExtraMarkType.wild, 0);
        int after = Wilds();
        Assert.Equal(before + 3, with);
        Assert.Equal(before, after);
    }

    [Fact]
    public void LevelAndExperienceRoundTrip()
    {
        Assert.Equal(0, GameData.experience_on_level(0));
        for (int level = 1; level < 60; level++)
        {
            float start = GameData.experience_on_level(level - 1), span = GameData.experience_on_level(level) - start;
            Assert.True(span > 0);
            // For every level from 1 to 59, the start of its span, the middle and one point before
            // the next level all map back to that level with the same remainder.
            foreach (float rest in new[] { 0, span / 2, span - 1 })
            {
                GameData.get_level_for_experience(start + rest, out int l, out float r);
                Assert.Equal((level, rest), (l, r));
            }
        }
        Assert.True(GameData.ach_levels.Length >= 65);
        // Achievement thresholds are strictly increasing.
        Assert.True(GameData.ach_levels.Zip(GameData.ach_levels.Skip(1), (a, b) => a < b).All(x => x));
    }
}
