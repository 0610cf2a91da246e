using System.Collections.Generic;
using UnityEngine;

public static class UIBarabanTools {
    public const float BarabanStep = 150f;

    /// <summary>
    /// Builds one reel under the controller, centred among controller.barabans, showing the given marks.
    /// </summary>
    public static UIBaraban GenerateBaraban(BarabanInfo info, UISlotController controller, List<MarkInfo> marks) {
        GameObject go = new GameObject("baraban_" + info.id);
        go.transform.parent = controller.transform;
        go.transform.localPosition = new Vector3((info.id - (controller.barabans.Length - 1) / 2f) * BarabanStep, 0f, 0f);
        go.transform.localScale = Vector3.one;
        UIBaraban baraban = go.AddComponent<UIBaraban>();
        baraban.Init(controller, marks);
        return baraban;
    }
}
