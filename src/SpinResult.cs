/*
 * Holds one spin's outcome. AddToResult records each reel's visible marks and saves the reel's
 * last marks_on_screen + 1 marks into UISlotController.stateBarabans. GetMarksByType and
 * CheckExtraMark scan the recorded table. CalculateWonResult walks paylines 1 to lines_count: for
 * each, LineInfo.CheckWonDeep supplies the run depth and entering mark, the payout is bet times
 * that mark's ratio, and positive wins are recorded for highlighting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Результат выигрыша
/// </summary>
public class SpinResult {
    /// <summary>
    /// One paid line: its id, payout, matched depth and the animation from the mark's ratio info.
    /// </summary>
    public class WonLineInfo {
        public int line_id;
        public float score;
        public int line_deep;
        public AnimationInfo win_animation;
        public WonLineInfo(int id, float score, int deep, AnimationInfo win_anim) {
            this.line_id = id;
            this.score = score;
            this.line_deep = deep;
            this.win_animation = win_anim;
        }
    }

    internal float bet;
    internal int lines_count;
    private SlotModel slotModel;

    // таблица отображения барабанов на экране, где для каждого id барабана хранится массив марок, которые там расположенны
    Dictionary<int, MarkInfo[]> result_table = new Dictionary<int, MarkInfo[]>();
    // список выигранных линий, чтобы их выделить и воспроизвести звук
    List<WonLineInfo> won_lines = new List<WonLineInfo>();

    public SpinResult(SlotModel slotModel, float bet, int lines_count) {
        this.slotModel = slotModel;
        this.bet = bet;
        this.lines_count = lines_count;
        result_table = new Dictionary<int, MarkInfo[]>();
    }

    public List<WonLineInfo> GetWonLines() {
        return won_lines;
    }
    /// <summary>
    /// Позволяет установить выигрышную комбинацию на определённом барабане
    /// </summary>
    /// <param name="baraban_id">id барабана</param>
    /// <param name="marksList">список марок на барабане</param>
    public void AddToResult(int baraban_id, List<MarkInfo> marksList) {
        // With a 32-mark list and 3 visible, result takes indices 29 to 31 and state takes 28 to
        // 31.
        int marksCount = slotModel.barabans_info[baraban_id].marks_on_screen;

        List<MarkInfo> result = marksList.GetRange(marksList.Count - marksCount, marksCount);
        List<MarkInfo> state = marksList.GetRange(marksList.Count - marksCount - 1, marksCount + 1);

        // stateBarabans must be non-null here. The saved state includes the mark just above the
        // window, like GenerateBarabans' marks_on_screen + 1.
        UISlotController.stateBarabans[baraban_id] = state;

        // After reversing, position 0 of the reel holds the list's last mark.
        result.Reverse();
        

        // Adding the same reel again overwrites its earlier row.
        if (result_table.ContainsKey(baraban_id)) {
            result_table[baraban_id] = result.ToArray();
        } else {
            result_table.Add(baraban_id, result.ToArray());
        }
    }

    /// <summary>
    /// Найти все марки определённого типа на остановившихся барабанах
    /// </summary>
    /// <returns></returns>
    public List<UIBarabanSprite> GetMarksByType(EExtraMarkType markType, UISlotController controller) {
        List<UIBarabanSprite> list = new List<UIBarabanSprite>();

        // Uses i as a reel key, so reel ids must run contiguously from 0.
        for (int i = 0; i < result_table.Count; i++) {
            for (int j = 0; j < result_table[i].Length; j++) {
                EExtraMarkType curType = result_table[i][j].markType;
                if (curType == markType) {
                    list.Add(controller.barabans[i].GetSpriteById(j));
                }
            }
        }
        return list;
    }

    public Dictionary<EExtraMarkType, int> CheckExtraMark() {
        Dictionary<EExtraMarkType, int> extraCount = new Dictionary<EExtraMarkType, int>();

        // Counts every visible mark by type, ordinary ones included. For example, two wilds across
        // all reels give an entry of 2 for that type.
        for (int i = 0; i < result_table.Count; i++) {
            for (int j = 0; j < result_table[i].Length; j++) {
                EExtraMarkType curType = result_table[i][j].markType;
                if (extraCount.ContainsKey(curType)) {
                    extraCount[curType]++;
                } else {
                    extraCount.Add(curType, 1);
                }

            }
        }

        return extraCount;
    }

    /// <summary>
    /// вычисляем во всех линиях, выигрыш если он есть
    /// </summary>
    /// <returns>выигрыш за ставку</returns>
    public float CalculateWonResult() {

        float winResult = 0;

        // Line ids start at 1, and ids missing from lines_info are skipped.
        for (int lineId = 1; lineId <= this.lines_count; lineId++) {

            MarkInfo enterMark = null;

            if (slotModel.lines_info.ContainsKey(lineId)) {
                // CheckWonDeep sets enterMark through ref; if it stays null, the line has no win.
                int deep = slotModel.lines_info[lineId].CheckWonDeep(this.result_table, ref enterMark);

                if (enterMark != null) {
                    // For example, a bet of 2 and a ratio of 5 at depth 3 pay 10; only positive
                    // payouts are recorded and summed.
                    float winScore = this.bet * enterMark.rationInfo.GetRation(deep);
                    if (winScore > 0) {
                        won_lines.Add(new WonLineInfo(lineId, winScore, deep, enterMark.rationInfo.win_animation));
                        winResult += winScore;
                    }
                }
            }
        }

        return winResult;
    }
}
