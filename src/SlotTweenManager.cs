/*
 * Keeps a single scene-wide table from tween type to animation curve, filled in the inspector and
 * read through static calls. Awake must have run before get_curve is used.
 */
using UnityEngine;

[System.Reflection.Obfuscation(Exclude = true)]
public class SlotTweenManager : MonoBehaviour
{
	static SlotTweenManager instance = null;
	public SlotTweenerType[] tweeners;
	
	void Awake () 
	{
		instance = this;
	}
	
	public static AnimationCurve get_curve(ETweenType type)
	{
		// Linear scan where the first entry of a matching type wins; with no match the caller
		// receives null.
		for(int i=0;i<instance.tweeners.Length;i++)
		{
			if(instance.tweeners[i].type == type)
				return instance.tweeners[i].curve;
		}
		return null;
	}
}

[System.Serializable]
public class SlotTweenerType
{
	public ETweenType type;
	public AnimationCurve curve;
}
