using System.Collections.Generic;

/// <summary>
/// A pay line: the row it crosses on each reel, reel 0 first.
/// </summary>
public class LineInfo {
    int[] rows;

    public LineInfo(int[] rows) {
        this.rows = rows;
    }

    /// <summary>
    /// Length of the run of equal marks from reel 0 along the line, a wild standing for any plain
    /// mark (a run of wilds alone pays as wild). enterMark is the paying mark, or null when the run
    /// pays nothing.
    /// </summary>
    public int CheckWonDeep(Dictionary<int, MarkInfo[]> resultTable, ref MarkInfo enterMark) {
        MarkInfo wild = null;
        MarkInfo payer = null;
        int deep = 0;
        for (; deep < rows.Length && resultTable.ContainsKey(deep); deep++) {
            MarkInfo mark = resultTable[deep][rows[deep]];
            if (mark.markType == EExtraMarkType.wild) {
                if (wild == null) wild = mark;
                continue;
            }
            if (mark.markType != EExtraMarkType.none || (payer != null && payer.id != mark.id)) {
                break;
            }
            payer = mark;
        }
        if (payer == null) {
            payer = wild;
        }
        enterMark = payer != null && payer.rationInfo.GetRation(deep) > 0 ? payer : null;
        return deep;
    }
}
