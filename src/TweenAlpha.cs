/*
 * NGUI tween that drives the alpha of the first UIWidget found on the object or its children. It
 * interpolates linearly from from to to using the factor UITweener supplies. The Begin overloads
 * start the tween on a GameObject and set its endpoints. One overload also sets a completion
 * callback, and the single-alpha form starts from the widget's current alpha.
 */
using System;
using UnityEngine;

/// <summary>
/// Tween the object's alpha.
/// </summary>

[AddComponentMenu("NGUI/Tween/Alpha")]
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	Transform mTrans;
	UIWidget mWidget;

	public float alpha { get { return mWidget.alpha; } set { mWidget.alpha = value; } }
	
	/// <summary>
	/// The alpha property needs the widget found here, so a UIWidget must exist on this object or
	/// one of its children.
	/// </summary>
	void Awake() { mWidget = GetComponentInChildren<UIWidget>(); }
	/// <summary>
	/// Interpolate and update the alpha.
	/// </summary>

	protected override void OnUpdate (float factor)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}
    public static TweenAlpha Begin(GameObject go, float duration, float from_alpha, float to_alpha, Action<UITweener>onEndTweenAction)
    {
        TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = from_alpha;
		comp.to = to_alpha;
        comp.OnEndTweenAction = onEndTweenAction;
        return comp;
    }
    public static TweenAlpha Begin(GameObject go, float duration, float from_alpha, float to_alpha)
    { 
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = from_alpha;
		comp.to = to_alpha;
		return comp;
	}

	static public TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
	}

}
