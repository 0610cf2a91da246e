/*
 * Sets a GameObject and, through recursion over its child transforms, every descendant active or
 * inactive.
 */
using UnityEngine;

public class TransformTools
{
	
	public static void SetActiveRecursively(GameObject go, bool active)
	{
		go.SetActiveRecursively(active);
		foreach(Transform child in go.transform)
		{
			SetActiveRecursively(child.gameObject, active);
		}
	}
	
}
