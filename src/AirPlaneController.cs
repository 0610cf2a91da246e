using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The map airplane: flies the route segments from..to (segment_time seconds each), drawing each on
/// the line sprite as it goes, with the "airplane" sound, which the callers stop in onFinish.
/// </summary>
public class AirPlaneController : MonoBehaviour
{
	public float segment_time = 3f;

	public void StartFly(UIBezierLineSprite sprite, BezierLine line, int from, int to, Action onFinish)
	{
		SoundManager.PlayFX("airplane");
		StartCoroutine(fly(sprite, line, from, to, onFinish));
	}

	IEnumerator fly(UIBezierLineSprite sprite, BezierLine line, int from, int to, Action onFinish)
	{
		for (int s = from; s <= to; s++)
		{
			for (float t = 0f; t < 1f; t += Time.deltaTime / segment_time)
			{
				move(sprite, line, s, t);
				yield return null;
			}
			move(sprite, line, s, 1f);
		}
		if (onFinish != null)
			onFinish();
	}

	void move(UIBezierLineSprite sprite, BezierLine line, int segment, float t)
	{
		sprite.FillSegment(line, segment, t);
		Vector3 p = line.GetPoint(segment, t);
		Vector3 d = line.GetPoint(segment, t + 0.01f) - p;
		transform.localPosition = new Vector3(p.x, p.y, transform.localPosition.z);
		transform.localEulerAngles = new Vector3(0, 0, (float)(Math.Atan2(d.y, d.x) * 180 / Math.PI));
	}
}
