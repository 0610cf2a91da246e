// Stand-in for NGUI 2's UITweener and its position/scale/color/rotation tweens (the project's modified base: 1-arg OnUpdate, OnEndTweenAction, ReinitDelay).
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    public Action<UITweener> OnEndTweenAction;

    bool mStarted;
    float mStartTime;
    float mFactor;
    int mDir = 1;

    protected abstract void OnUpdate(float factor);

    protected virtual void Update()
    {
        float time = Time.time;
        if (!mStarted) { mStarted = true; mStartTime = time + delay; }
        if (time < mStartTime) return;

        mFactor += mDir * (duration > 0f ? 1f / duration : 1000f) * Time.deltaTime;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= MathF.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - MathF.Floor(mFactor)); mDir = -1; }
            else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= MathF.Floor(mFactor); mDir = 1; }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Math.Clamp(mFactor, 0f, 1f);
            Sample(mFactor, true);
            GameObject receiver = eventReceiver;
            string function = callWhenFinished;
            Action<UITweener> action = OnEndTweenAction;
            if (action != null) action(this);
            if (receiver != null && !string.IsNullOrEmpty(function)) receiver.SendMessage(function, this, SendMessageOptions.DontRequireReceiver);
            if ((mFactor == 1f && mDir > 0) || (mFactor == 0f && mDir < 0)) enabled = false;
        }
        else Sample(mFactor, false);
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Math.Clamp(factor, 0f, 1f);
        switch (method)
        {
            case Method.EaseIn: val = 1f - MathF.Sin(0.5f * MathF.PI * (1f - val)); break;
            case Method.EaseOut: val = MathF.Sin(0.5f * MathF.PI * val); break;
            case Method.EaseInOut: val -= MathF.Sin(val * 2f * MathF.PI) / (2f * MathF.PI); break;
        }
        OnUpdate(val);
    }

    public void ReinitDelay() { mStarted = false; }

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDir = 1;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.OnEndTweenAction = null;
        comp.enabled = true;
        return comp;
    }

    protected static T Finish<T>(T comp, float duration) where T : UITweener
    {
        if (duration <= 0f) { comp.Sample(1f, true); comp.enabled = false; }
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localPosition = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = go.transform.localPosition;
        comp.to = pos;
        return Finish(comp, duration);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return Finish(comp, duration);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    static float LerpAngle(float a, float b, float t) { return a + ((((b - a) % 360f) + 540f) % 360f - 180f) * t; }

    /// <summary>
    /// Each Euler angle is blended on its own along its shorter way round. NGUI's TweenRotation
    /// slerps between the two rotations as quaternions, so results can differ when more than one
    /// axis turns.
    /// </summary>
    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = new Vector3(LerpAngle(from.x, to.x, factor), LerpAngle(from.y, to.y, factor), LerpAngle(from.z, to.z, factor));
    }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = Begin<TweenRotation>(go, duration);
        comp.from = go.transform.localEulerAngles;
        comp.to = rot.eulerAngles;
        return Finish(comp, duration);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    UIWidget mWidget;

    /// <summary>
    /// Only a UIWidget is tinted here. NGUI's TweenColor can also tint a Light or a renderer's
    /// material, which this stub ignores.
    /// </summary>
    UIWidget widget { get { if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>(); return mWidget; } }

    public Color color
    {
        get { return widget != null ? widget.color : Color.black; }
        set { if (widget != null) widget.color = value; }
    }

    protected override void OnUpdate(float factor)
    {
        color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor,
            from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.color;
        comp.to = color;
        return Finish(comp, duration);
    }
}
