/*
 * Runs the host's test_slot_machine scene with seed 1 and replays its hundred spins on a
 * SlotMachineModel seeded the same way. The total, the free-spin rounds, the bonus count and the
 * win count must equal the logged ones. Every mark shown must be an id from 1 to 12.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SlotMachineModelTests : GameTest
{
    [Fact]
    public void TheTestSceneLogsTheSumsOfItsHundredSpins()
    {
        string output = HostRun.Run("wait 1", "--scene", "test_slot_machine", "--seed", "1");
        // The logged stake of 2000 is 100 spins × 20 lines × bet 1.
        Match m = Regex.Match(output, @"total win = ([\d.]+)/ from  = 2000 free spins count = (\d+) bonus_count = (\d+) win_count = (\d+)");
        Assert.True(m.Success, output);

        // Same seed as the host run, so the replay draws the same sequence.
        Random.seed = 1;
        var model = new SlotMachineModel(5, 32);
        float total = 0;
        int freeSpinRounds = 0, bonus = 0, wins = 0;
        for (int i = 0; i < 100; i++)
        {
            model.generate_all_slots(1, 20, false);
            float score = model.get_score(1, false);
            total += score;
            if (score > 0) wins++;
            int free = model.chek_free_spins();
            if (free > 0)
            {
                freeSpinRounds++;
                // Bonus can count twice in a round: after the main spin and again after its free
                // spins.
                if (model.is_bonus_game()) bonus++;
                for (int j = 0; j < free; j++)
                {
                    model.generate_all_slots(1, 20, false);
                    total += model.get_score(1, true);
                }
            }
            if (model.is_bonus_game()) bonus++;
            Assert.All(new[] { 0, 1, 2, 3, 4 }, reel => Assert.All(model.get_slot(reel), id => Assert.InRange(id, 1, 12)));
        }
        // Exact float equality holds only if the scores are added in the same order as the scene
        // adds them.
        Assert.Equal(total, float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture));
        Assert.Equal(freeSpinRounds, int.Parse(m.Groups[2].Value));
        Assert.Equal(bonus, int.Parse(m.Groups[3].Value));
        Assert.Equal(wins, int.Parse(m.Groups[4].Value));
        Assert.True(wins > 0 && total > 0);
    }
}
