/*
 * NGUI sprite that draws a polyline as a strip of quads. OnFill builds one quad per segment
 * between consecutive points by offsetting each end by half lineWidth perpendicular to the
 * segment, then mitres the far edge against the next segment's edges. Each quad starts from the
 * previous quad's far corners so the strip stays joined, and the sprite's inner UV rectangle is
 * spread evenly along the segments. All vertices sit at the transform's local z.
 */
using UnityEngine;
#region C# Class

/// <summary>
/// Draws sprite in the specified controls.
/// </summary>

[AddComponentMenu("NGUI/UI/Line Renderer")]
[ExecuteInEditMode]
public class UILineRenderer : UISprite
{
    #region Serialize Field
    [SerializeField]
    internal float centerY = 0f;
    [SerializeField]
    internal float lineWidth = 10f;
    [SerializeField]
    internal Vector3[] points = new Vector3[0];
    #endregion

    #region UI.Sprite Overrides
    /// <summary>
	/// Marks the sprite as changed and forces a UV update.
	/// </summary>
	public override void UpdateUVs(bool force)
	{
		// Ignores force: it always flags the sprite as changed and calls the base with true.
		mChanged = true;
		base. UpdateUVs(true);
	}
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
    {
		
		Texture tex = mainTexture;
        if (tex != null)
        {
            // Fewer than two points form no segment, so nothing is emitted.
            if (points.Length <= 1) return;
            Rect innerUV = NGUIMath.ConvertToTexCoords(sprite.inner, atlas.texture.width, atlas.texture.height);

            // Fill the graphics buffers
            int m_Verts = 0;
            Vector3 first_coords = Vector3.zero;
            Vector3 second_coords = Vector3.zero;
            points[0].z = transform.localPosition.z;
            // The clamped width, from 1 to 100, is written back to the serialized field.
            lineWidth = Mathf.Clamp(lineWidth, 1, 100);

            for (int i = 1; i < points.Length; i++)
            {
                points[i].z = transform.localPosition.z;
                Vector3 point1 = points[i - 1];
                Vector3 point2 = points[i];
                // On the last segment point3 equals point2, which skips the mitre below and leaves
                // a square end.
                Vector3 point3 = i < points.Length - 1 ? points[i + 1] : points[i];
                point1.z = point2.z = point3.z = transform.localPosition.z;

                // Rotating by -90 and 90 degrees gives the side offsets at half the width; e.g. a
                // segment along +x with width 10 puts from_point_left at y -5 and from_point_right
                // at y +5.
                Vector3 from_point_left = point1 + RotateVector((point2 - point1).normalized * lineWidth * 0.5f, -90);
                Vector3 from_point_right = point1 + RotateVector((point2 - point1).normalized * lineWidth * 0.5f, 90);
                Vector3 to_point_right = point2 + RotateVector((point2 - point1).normalized * lineWidth * 0.5f, 90);
                Vector3 to_point_left = point2 + RotateVector((point2 - point1).normalized * lineWidth * 0.5f, -90);                
                Vector3 next_point_left = point2 + RotateVector((point3 - point2).normalized * lineWidth * 0.5f, -90);
                Vector3 next_point_right = point2 + RotateVector((point3 - point2).normalized * lineWidth * 0.5f, 90);
                Vector3 next_point_sec_right = point3 + RotateVector((point3 - point2).normalized * lineWidth * 0.5f, 90);
                Vector3 next_point_sec_left = point3 + RotateVector((point3 - point2).normalized * lineWidth * 0.5f, -90);

                if(point3!=point2)
                {
                // The far corners move to where this segment's edge lines meet the next segment's
                // edge lines, so adjacent quads share a mitred joint.
                to_point_right = GetCrossPoint(from_point_right, to_point_right, next_point_right, next_point_sec_right);
                to_point_left = GetCrossPoint(from_point_left, to_point_left, next_point_left, next_point_sec_left);
                }

                // The first quad uses its own start corners; later quads reuse the previous far
                // corners kept in first_coords and second_coords.
                if (m_Verts == 0)
                {
                    verts.Add(from_point_left);
                    verts.Add(from_point_right);
                    verts.Add(to_point_right);
                    verts.Add(to_point_left);
                }
                else
                {
                    verts.Add(first_coords);
                    verts.Add(second_coords);
                    verts.Add(to_point_right);
                    verts.Add(to_point_left);
                }
                first_coords = to_point_left;
                second_coords = to_point_right;

                cols.Add(color);
                cols.Add(color);
                cols.Add(color);
                cols.Add(color);
                // m_Verts is only tested against zero, as a first-segment flag.
                m_Verts += 2;
                
                // Each segment takes an equal share of the inner UV width; e.g. with 3 points and
                // inner UVs from 0 to 1, the segments span 0 to 0.5 and 0.5 to 1.
                float uv_x_from = innerUV.xMin + (i - 1) * innerUV.width / (points.Length - 1);
                float uv_x_to = innerUV.xMin + i * innerUV.width / (points.Length - 1);
                // The UV order matches the vertex order: the left edge maps to yMin and the right
                // edge to yMax.
                uvs.Add(new Vector2(uv_x_from, innerUV.yMin));
                uvs.Add(new Vector2(uv_x_from, innerUV.yMax));
                uvs.Add(new Vector2(uv_x_to, innerUV.yMax));
                uvs.Add(new Vector2(uv_x_to, innerUV.yMin));

            }
        }
    }
    #endregion


    /// <summary>
    /// Rotates x and y counter-clockwise about the z axis by angle degrees and leaves z unchanged;
    /// e.g. (1,0,0) rotated by 90 gives (0,1,0).
    /// </summary>
    public static Vector3 RotateVector(Vector3 v, float angle)
    {
        var angleV = v;
        float sine = Mathf.Sin(angle * Mathf.Deg2Rad);
        float cosine = Mathf.Cos(angle * Mathf.Deg2Rad);

        var tx = angleV.x;
        var ty = angleV.y;
        angleV.x = (cosine * tx) - (sine * ty);
        angleV.y = (cosine * ty) + (sine * tx);
        return angleV;
    }

    private Vector3 GetCrossPoint(Vector3 v1_1, Vector3 v1_2, Vector3 v2_1, Vector3 v2_2){
        // Edges running on in the same direction never cross: the joint is the edge's own end.
        if ((v1_2 - v1_1).normalized == (v2_2 - v2_1).normalized) return v1_2;
        // Each edge is stretched 100 units past both ends, so the intersection test, which only
        // accepts points within both segments, can find a mitre point beyond the original edges.
        Vector3 v1_1_n = v1_1 + (v1_1 - v1_2).normalized * 100;
        Vector3 v1_2_n = v1_2 + (v1_2 - v1_1).normalized * 100;
        Vector3 v2_1_n = v2_1 + (v2_1 - v2_2).normalized * 100;
        Vector3 v2_2_n = v2_2 + (v2_2 - v2_1).normalized * 100;
        return getPointOfIntersection(v1_1_n, v1_2_n, v2_1_n, v2_2_n);
    }

    private Vector3 getPointOfIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        // For parallel lines d is zero, so ta and tb become infinite or NaN, the range test fails
        // and p2 is returned.
        float d = (p1.x - p2.x) * (p4.y - p3.y) - (p1.y - p2.y) * (p4.x - p3.x);
        float da = (p1.x - p3.x) * (p4.y - p3.y) - (p1.y - p3.y) * (p4.x - p3.x);
        float db = (p1.x - p2.x) * (p1.y - p3.y) - (p1.y - p2.y) * (p1.x - p3.x);
        float ta = da / d;
        float tb = db / d;
        // ta and tb are the fractional positions of the crossing along p1-p2 and p3-p4; only a
        // crossing inside both segments is accepted.
        if (ta >= 0 && ta <= 1 && tb >= 0 && tb <= 1)
        {
            float x = p1.x + ta * (p2.x - p1.x);
            float y = p1.y + ta * (p2.y - p1.y);
            return new Vector3(x, y, transform.localPosition.z);
        }
        else
            return p2;
    }

}
#endregion
