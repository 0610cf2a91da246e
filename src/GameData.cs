using System;

/// <summary>
/// Level, bet, achievement and museum tables. Experience is kept within the level; the total is
/// experience_on_level(level - 1) plus that remainder.
/// </summary>
public static class GameData {

    /// <summary>
    /// Four ascending cumulative-experience thresholds per theme (themes 1..16), then a sentinel
    /// for theme 16 with the count parked at 4.
    /// </summary>
    public static readonly float[] ach_levels = MakeAchLevels();

    static readonly float[] museum_bonuses = { 0, 100, 250, 500, 1000 };

    static float[] MakeAchLevels() {
        float[] levels = new float[65];
        for (int i = 0; i < 64; i++) {
            levels[i] = 250f * (i + 1) * (i + 2);
        }
        levels[64] = float.MaxValue;
        return levels;
    }

    /// <summary>
    /// 1 coin per line up to level 10, one more every ten levels.
    /// </summary>
    public static float min_bet(int level) {
        return 1 + Math.Max(level - 1, 0) / 10;
    }

    /// <summary>
    /// 10 lines at level 1, one more per level, up to the 20 lines of the slot config.
    /// </summary>
    public static int max_lines(int level) {
        return Math.Min(20, 9 + Math.Max(level, 1));
    }

    /// <summary>
    /// Cumulative experience needed to reach level n+1: level L takes 100*L, so 0, 100, 300, 600...
    /// </summary>
    public static float experience_on_level(int n) {
        return n <= 0 ? 0 : 50f * n * (n + 1);
    }

    /// <summary>
    /// The inverse of experience_on_level(level - 1) + rest, with 0 &lt;= rest &lt; 100 * level.
    /// </summary>
    public static void get_level_for_experience(float total, out int level, out float rest) {
        level = 1;
        while (experience_on_level(level) <= total) {
            level++;
        }
        rest = total - experience_on_level(level - 1);
    }

    public static float museum_bonus(int achievementsCount) {
        return museum_bonuses[Math.Min(Math.Max(achievementsCount, 0), museum_bonuses.Length - 1)];
    }
}
