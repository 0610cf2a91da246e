using UnityEngine;

/// <summary>
/// Tweens a float and sends it each update to target's customFunction (or writes it into a label). With no target and
/// no label it is only a timer that ends with callWhenFinished.
/// </summary>
public class TweenValue : UITweener
{
	public float from;
	public float to;
	public Transform target;
	public string customFunction = "SetValue";

	float mValue;
	UILabel mLabel;
	string mFormat;

	protected override void OnUpdate(float factor)
	{
		mValue = Mathf.Lerp(from, to, factor);
		if (mLabel != null)
			mLabel.text = string.Format(mFormat, mValue);
		if (target != null)
			target.gameObject.SendMessage(customFunction, mValue, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Restarts the TweenValue already on go, if any, from its current value; target and customFunction are kept.
	/// </summary>
	public static TweenValue Begin(GameObject go, float duration, float to)
	{
		TweenValue comp = UITweener.Begin<TweenValue>(go, duration);
		comp.from = comp.mValue;
		comp.to = to;
		comp.mLabel = null;
		return comp;
	}

	public static TweenValue BeginUILabel(GameObject go, Transform label, float duration, float from, float to, string format)
	{
		TweenValue comp = Begin(go, duration, to);
		comp.from = from;
		comp.mLabel = label.GetComponent<UILabel>();
		comp.mFormat = format;
		return comp;
	}
}
