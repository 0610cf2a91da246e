/*
 * Tweens an int: each update lerps from toward to, rounds the result and sends it to functionName
 * on target, doing nothing while either is unset.
 */
using UnityEngine;

public class TweenValueInt : UITweener
{
	public int from;
	public int to;
	public Transform target;
	public string functionName;

	protected override void OnUpdate(float factor)
	{
		if (target != null && !string.IsNullOrEmpty(functionName))
			target.gameObject.SendMessage(functionName, Mathf.RoundToInt(Mathf.Lerp(from, to, factor)), SendMessageOptions.DontRequireReceiver);
	}

	public static TweenValueInt Begin(GameObject go, float duration, int from, int to)
	{
		TweenValueInt comp = UITweener.Begin<TweenValueInt>(go, duration);
		comp.from = from;
		comp.to = to;
		return comp;
	}
}
