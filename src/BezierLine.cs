using System;
using UnityEngine;

/// <summary>
/// The map route: a smooth curve through the map points, one cubic Bezier segment from point i to
/// point i+1 whose control points follow the neighbouring points (Catmull-Rom tangents).
/// </summary>
[Serializable]
public class BezierLine
{
	public Vector3[] points = new Vector3[0];

	public Vector3 GetPoint(int segment, float t)
	{
		Vector3 p0 = point(segment);
		Vector3 p3 = point(segment + 1);
		Vector3 p1 = p0 + (p3 - point(segment - 1)) * (1f / 6f);
		Vector3 p2 = p3 - (point(segment + 2) - p0) * (1f / 6f);
		float u = 1f - t;
		return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
	}

	Vector3 point(int i)
	{
		return points[Mathf.Clamp(i, 0, points.Length - 1)];
	}
}
