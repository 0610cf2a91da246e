using System.Collections.Generic;

/// <summary>
/// Where the player's extra marks of one type go: strip cells (reel, position) filled in order,
/// one per mark the player holds; the other cells keep their configured marks.
/// </summary>
public class ReplaceInfo {
    int mark_id;
    int[] reels;
    int[] positions;

    public ReplaceInfo(int mark_id, int[] reels, int[] positions) {
        this.mark_id = mark_id;
        this.reels = reels;
        this.positions = positions;
    }

    public void MakeReplace(Dictionary<int, BarabanInfo> barabans, int count) {
        for (int i = 0; i < reels.Length; i++) {
            BarabanInfo baraban = barabans[reels[i]];
            int pos = positions[i];
            baraban.strip[pos] = i < count ? mark_id : baraban.config_strip[pos];
        }
    }

    /// <summary>
    /// How many of the cells filled for count marks the last spin left on screen.
    /// </summary>
    public int CountShown(Dictionary<int, BarabanInfo> barabans, int count) {
        int shown = 0;
        for (int i = 0; i < reels.Length && i < count; i++) {
            if (barabans[reels[i]].IsShown(positions[i])) {
                shown++;
            }
        }
        return shown;
    }
}
