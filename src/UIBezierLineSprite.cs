using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drawn part of the map route: a line sprite through the filled part of each BezierLine segment,
/// sampled in a few steps. The airplane fills its segment bit by bit.
/// </summary>
public class UIBezierLineSprite : UILineRenderer
{
	const int steps = 16;
	float[] filled = new float[0];

	public void FillSegment(BezierLine line, int segment)
	{
		FillSegment(line, segment, 1f);
	}

	internal void FillSegment(BezierLine line, int segment, float part)
	{
		if (filled.Length < line.points.Length - 1)
			System.Array.Resize(ref filled, line.points.Length - 1);
		filled[segment] = Mathf.Clamp(part, 0f, 1f);
		List<Vector3> path = new List<Vector3>();
		for (int s = 0; s < filled.Length; s++)
		{
			if (filled[s] <= 0f)
				continue;
			for (int k = 0; k < filled[s] * steps; k++)
				add(path, line.GetPoint(s, (float)k / steps));
			add(path, line.GetPoint(s, filled[s]));
		}
		points = path.ToArray();
		MarkAsChanged();
	}

	static void add(List<Vector3> path, Vector3 p)
	{
		if (path.Count == 0 || path[path.Count - 1] != p)
			path.Add(p);
	}
}
