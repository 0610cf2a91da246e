/*
 * Holds a slot machine's configuration, which SlotConfig reads into it: ordinary and extra mark
 * tables, reel info, paylines and replace rules. Reel strips come from GenerateSpriteList, which
 * maps BarabanInfo.GetRandomRange indices to marks. Each extra mark that passes CanInsert is given
 * a random reel and written into one of that reel's visible slots at the strip's end. Spin fills
 * the UI reels and a stored SpinResult, while spinCalc does the same without graphics. Reel state
 * is shared through the static UISlotController.stateBarabans: GenerateBarabans creates it,
 * RestoreBarabans reads it and SpinResult.AddToResult updates it. InitAtlases counts atlas
 * downloads and calls back once all have finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlotModel {

    public Dictionary<int, MarkInfo> ex_marks_info = new Dictionary<int, MarkInfo>();			// информация о кинутых на барабан марках
    public Dictionary<int, MarkInfo> marks_info = new Dictionary<int, MarkInfo>();			// информация о кинутых на барабан марках
    public Dictionary<int, BarabanInfo> barabans_info = new Dictionary<int, BarabanInfo>();	    // информация о барабанах
    public Dictionary<int, LineInfo> lines_info = new Dictionary<int, LineInfo>();				// информация о линиях
    /// <summary>
    /// checkExtra acts only for mark types that have an entry here.
    /// </summary>
    public Dictionary<EExtraMarkType, ReplaceInfo> replace_info = new Dictionary<EExtraMarkType, ReplaceInfo>();

    Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();

    public int bigwin = 17;
    public int megawin = 50;

    private Action onInitedAction;
    /// <summary>
    /// Result of the latest Spin; the private GenerateBarabans adds to it and GetSpinResult returns
    /// it.
    /// </summary>
    SpinResult spinResult;
    /// <summary>
    /// Number of atlas downloads still pending.
    /// </summary>
    int counter;

    public SlotModel(String configName) {
        SlotConfig config = new SlotConfig(this);
        config.ReadConfig(configName);
    }

    public SlotModel() {
		SlotConfig config = new SlotConfig(this);
		// Without a name, the configuration called "default" is read.
		config.ReadConfig("default");
	}

    /// <summary>
    /// проверка, не нужно ли вставить доп иконки на барабан
    /// </summary>
    public void checkExtra(EExtraMarkType markType, int count) {
        if (replace_info.ContainsKey(markType)) {
            replace_info[markType].MakeReplace(barabans_info, count);
        }
    }

    /// <summary>
    /// Генерируем барабаны стартовые и заполняем таблицу stateBarabans
    /// </summary>
    public void GenerateBarabans(UISlotController controller) {
        // The array is indexed by the barabans_info keys, so those keys must run from 0 to Count -
        // 1.
        controller.barabans = new UIBaraban[barabans_info.Count];
        // Replaces any saved reel state entirely.
        UISlotController.stateBarabans = new Dictionary<int, List<MarkInfo>>();

        foreach (KeyValuePair<int, BarabanInfo> kvp in barabans_info) {
            // One mark more than is visible, for example 4 for a 3-mark reel, matching the
            // marks_on_screen + 1 entries that AddToResult saves.
            List<MarkInfo> generated_marks = GenerateSpriteList(kvp.Value.id, kvp.Value.marks_on_screen + 1);
            controller.barabans[kvp.Key] = UIBarabanTools.GenerateBaraban(kvp.Value, controller, generated_marks);
            UISlotController.stateBarabans.Add(kvp.Key, generated_marks);
        }
    }

    /// <summary>
    /// Генерируем барабаны, заполняем их сохранёнными марками из stateBarabans
    /// </summary>
    /// <param name="controller"></param>
    public void RestoreBarabans(UISlotController controller) {
        controller.barabans = new UIBaraban[barabans_info.Count];

        foreach (KeyValuePair<int, BarabanInfo> kvp in barabans_info) {
            // Requires stateBarabans to be non-null and to hold every reel id, as left by
            // GenerateBarabans or AddToResult.
            List<MarkInfo> generated_marks = UISlotController.stateBarabans[kvp.Key];
            controller.barabans[kvp.Key] = UIBarabanTools.GenerateBaraban(kvp.Value, controller, generated_marks);
        }
    }

    /// <summary>
    /// Вычисляем результат выигрыша без асинхронной графической обработки
    /// </summary>
    /// <param name="bet"></param>
    /// <returns></returns>
    public SpinResult spinCalc(float bet, int lines_count, double total_bets, double total_wins) {
        // The result is not stored in spinResult, so GetSpinResult does not return it.
        SpinResult result = new SpinResult(this, bet, lines_count);

        GenerateBarabansCalc(result);

        return result;
    }

    /// <summary>
    /// Вычисляем результат выигрыша с асинхронной графической прокруткой
    /// </summary>
    public SpinResult Spin(float bet, int lines_count, UIBaraban[] ui_barabans, float time_rotation) {
        spinResult = new SpinResult(this, bet, lines_count);
        // spinResult is assigned first because the private GenerateBarabans adds each reel to it.
        GenerateBarabans(ui_barabans);

        for (int i = 0; i < ui_barabans.Length; i++) {
            // Reel i turns 0.2 s longer than the previous one, so with 1.0 the reels stop after
            // 1.0, 1.2, 1.4 s and so on.
            ui_barabans[i].Spin(time_rotation + i * 0.2f, 0f);
        }
        return spinResult;
    }

    /// <summary>
    /// Расчитываем таблицу выигрыша без графической составляющей
    /// </summary>
    private void GenerateBarabansCalc(SpinResult spinResult) {
        // Each strip holds 32 marks, and the visible window is its last marks_on_screen entries.
        int marks_on_spin = 32;

        Dictionary<int, int> exMarks = GetExMarks();

        foreach (KeyValuePair<int, BarabanInfo> kvp in barabans_info) {
            int iBar = kvp.Key;
            List<MarkInfo> list = GenerateSpriteList(iBar, marks_on_spin); // генерируем барабан

            foreach (KeyValuePair<int, int> kvpEx in exMarks) {
                if (kvpEx.Value == iBar) {
                    // The integer Range gives idx from 0 to marks_on_screen - 1. With 32 marks and
                    // 3 visible, this writes index 31, 30 or 29, and two extras drawing the same
                    // idx overwrite each other.
                    int idx = UnityEngine.Random.Range(0, barabans_info[iBar].marks_on_screen);
                    list[list.Count - idx - 1] = ex_marks_info[kvpEx.Key];
                }
            }

            spinResult.AddToResult(iBar, list);
        }
    }

    private void GenerateBarabans(UIBaraban[] ui_barabans) {
        int marks_on_spin = 32;

        Dictionary<int, int> exMarks = GetExMarks();

        // Iterates over the UI reel count and uses each index both for barabans_info and for the
        // UI array.
        for (int iBar = 0; iBar < ui_barabans.Length; iBar++) {
            List<MarkInfo> list = GenerateSpriteList(iBar, marks_on_spin); // генерируем барабан

            foreach (KeyValuePair<int, int> kvp in exMarks) {
                if (kvp.Value == iBar) {
                    int idx = UnityEngine.Random.Range(0, barabans_info[iBar].marks_on_screen);
                    list[list.Count - idx - 1] = ex_marks_info[kvp.Key];
                }
            }

            if (spinResult != null) {
                spinResult.AddToResult(iBar, list);
            }
            
            // The UI reel receives the strip only after the result has recorded its visible part.
            ui_barabans[iBar].InitMarkList(list);
        }
    }

    public void Stop(UIBaraban[] ui_barabans) {
        for (int i = 0; i < ui_barabans.Length; i++) {
            ui_barabans[i].Stop(0f);
        }
    }

    /// <summary>
    /// Перебираем все доступные доп иконки, с учетим их коэфициэнтов, и перемещаем их по разному барабанам
    /// </summary>
    private Dictionary<int, int> GetExMarks() {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (KeyValuePair<int, MarkInfo> kvp in ex_marks_info) {
            // Each insertable extra mark picks its reel independently, so several can land on the
            // same reel.
            if (kvp.Value.CanInsert()) {
                int iBar = UnityEngine.Random.Range(0, barabans_info.Count);
                result.Add(kvp.Key, iBar);
            }
        }

        return result;
    }

    /// <summary>
    /// Генерируем индексы для барабана
    /// </summary>
    public List<MarkInfo> GenerateSpriteList(int baraban_id, int count) {
        // Every returned index must be a key of marks_info.
        int[] indexes = barabans_info[baraban_id].GetRandomRange(count);

        List<MarkInfo> result = new List<MarkInfo>();

        for (int i = 0; i < indexes.Length; i++) {
            result.Add(marks_info[indexes[i]]);
        }

        return result;
    }

    public SpinResult GetSpinResult() {
        return spinResult;
    }

    public void InitAtlases(Action onInitedAction) {
        this.counter = 0;
        this.onInitedAction = onInitedAction;

        LoadAtlases();
    }

    private void LoadAtlases() {
        // The total is set before any download starts, so a callback that fires at once cannot
        // reach zero early. With no marks at all, the callback never fires.
        counter = this.marks_info.Count + this.ex_marks_info.Count;

        foreach (KeyValuePair<int, MarkInfo> kvp in marks_info) {
            kvp.Value.DownloadAtlas(OnEndInitAtlas);
        }

        foreach (KeyValuePair<int, MarkInfo> kvp in ex_marks_info) {
            kvp.Value.DownloadAtlas(OnEndInitAtlas);
        }
    }

    private void OnEndInitAtlas() {
        counter--;
        if (counter == 0) {
            onInitedAction();
        }
    }

    ~SlotModel() {
    }
}
