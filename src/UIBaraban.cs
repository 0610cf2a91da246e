/*
 * Animates one reel. Init makes one sprite per mark of the first list. A spin then scrolls a
 * longer list through those sprites with an ease-out, ends on its last marks and reports to the
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reel. Row j shows strip[Count-1-j]; the last row is the mark above the visible ones.
/// A spin scrolls through the strip, slowing down, and ends on its last marks.
/// </summary>
public class UIBaraban : MonoBehaviour {
    public float markHeight = 120f;
    List<UIBarabanSprite> sprites = new List<UIBarabanSprite>();
    bool isSpinning;

    UISlotController controller;
    List<MarkInfo> marks;
    float spinTime;
    float elapsed;

    public void Init(UISlotController controller, List<MarkInfo> marks) {
        this.controller = controller;
        for (int j = 0; j < marks.Count; j++) {
            GameObject go = new GameObject("mark_" + j);
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            sprites.Add(go.AddComponent<UIBarabanSprite>());
        }
        InitMarkList(marks);
        Show(marks.Count - 1, 0f);
    }

    public void InitMarkList(List<MarkInfo> marks) {
        this.marks = marks;
    }

    public void Spin(float time, float delay) {
        spinTime = time;
        // A negative start holds the reel still for delay seconds, since Update redraws only once
        // elapsed is positive.
        elapsed = -delay;
        isSpinning = true;
    }

    public void Stop(float delay) {
        if (!isSpinning) return;
        if (delay > 0f) {
            // A delayed stop only shortens the run, so the reel ends at most delay seconds from
            // now.
            spinTime = System.Math.Min(spinTime, elapsed + delay);
            return;
        }
        isSpinning = false;
        Show(marks.Count - 1, 0f);
        controller.OnBarabanStopped(this);
    }

    void Update() {
        if (!isSpinning) return;
        elapsed += Time.deltaTime;
        if (elapsed >= spinTime) {
            Stop(0f);
        } else if (elapsed > 0f) {
            float t = 1f - elapsed / spinTime;
            // pos runs from sprites.Count-1 to marks.Count-1 and slows to zero speed. With 4
            // sprites and 24 marks, halfway (t = 0.5) gives 3 + 20 * 0.75 = 18.
            float pos = sprites.Count - 1 + (marks.Count - sprites.Count) * (1f - t * t);
            Show((int)pos, pos - (int)pos);
        }
    }

    void Show(int last, float shift) {
        // Sprite j shows marks[last - j], and shift lowers every sprite by part of a row. With 4
        // sprites, top is 1, so at shift 0 they sit at 120, 0, -120 and -240.
        float top = (sprites.Count - 2) / 2f;
        for (int j = 0; j < sprites.Count; j++) {
            sprites[j].SetMark(marks[last - j]);
            sprites[j].transform.localPosition = new Vector3(0f, (top - j - shift) * markHeight, 0f);
        }
    }

    public UIBarabanSprite GetSpriteById(int row) {
        return sprites[row];
    }
}
