/*
 * Represents one board piece as a textured quad in a shared mesh, holding a sprite, a logical cell
 * (x, y), a position and scale, four corner vertices, texture coordinates and colours. Fill
 * appends its four corners to shared vertex, UV and colour lists and remembers the offset. Update
 * then advances the position and scale tweens, fires their callbacks when they end, and writes the
 * recomputed corners back at that offset, clearing canTouch while a move or a one-shot scale runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Element
{
	public UIAtlas.Sprite sprite;

	private Vector3 m_position;
	private Vector3 m_scale;

	public MatchTweener tweenPosition = null;
	public MatchTweener tweenScale = null;

    public int x, y;

	public bool isChecked = false;
	public bool isCenterScore = false;
	public bool isWild = false;
	public bool isScatter = false;

    private UIDesk desk;

    public Element(UIAtlas.Sprite sprite, Vector3 pos, Vector3 scl, UIAtlas atlas, UIDesk desk) {
        this.desk = desk;

        this.sprite = sprite;
		this.m_position = pos;
		this.m_scale = scl;

		// mark_12 and mark_01 are stored under the names mark_12_1 and mark_01_1 with a flag set,
		// so in matching they count as the same symbol as those names.
		this.elementName = sprite.name;
		if (elementName == "mark_12") {
			isScatter = true;
			elementName = "mark_12_1";
		}
		if (elementName == "mark_01") {
			isWild = true;
			elementName = "mark_01_1";
		}

		float w = 1;
		float h = 1;
        
            // Corner offsets follow the sprite's outer size in units of 178: a 178 by 178 sprite
            // gives a unit square with corners at ±0.5.
            w = sprite.outer.width / 178;
            h = sprite.outer.height / 178;
		




            v0[0] = new Vector3 ( 0.5f * w, 0.5f * h, 0.0f);
            v0[1] = new Vector3 (0.5f * w,-0.5f * h, 0.0f);
            v0[2] = new Vector3 (-0.5f * w,-0.5f * h, 0.0f);
            v0[3] = new Vector3 (-0.5f * w,0.5f * h, 0.0f);

		
        



			UnityEngine.Rect rAtl = sprite.outer;
			if (atlas.coordinates == UIAtlas.Coordinates.Pixels) {
				rAtl = NGUIMath.ConvertToTexCoords (rAtl, atlas.spriteMaterial.mainTexture.width, atlas.spriteMaterial.mainTexture.height);
			}
			var tmpMin = new Vector2 (rAtl.xMin, rAtl.yMin);
			var tmpMax = new Vector2 (rAtl.xMax, rAtl.yMax);            

			// UV corners are listed in the same sign order as v0, (+,+), (+,-), (-,-), (-,+), so
			// each vertex gets its matching texture corner.
			u [0] = tmpMax;
			u [1] = new Vector2 (tmpMax.x, tmpMin.y);
			u [2] = tmpMin;
			u [3] = new Vector2 (tmpMin.x, tmpMax.y);        





		CalcVertices ();
	}
	public Vector3 position { get{ return m_position; }
		set {
			if (m_position != value) {
				m_position = value;
				CalcVertices ();
			}
		}
	}
	public Vector3 scale { get{ return m_scale; }
		set {
			if (m_scale != value) {
				m_scale = value;
				CalcVertices ();
			}
		}
	}

	private void CalcVertices ()
	{
		for (int i = 0; i < 4; i++) {
			v [i] = new Vector3 (v0 [i].x * m_scale.x + m_position.x, v0 [i].y * m_scale.y + m_position.y, m_position.z);
		}
	}

	private Vector3[] v0 = new Vector3[4];
	private Vector3[] v = new Vector3[4];
	private Vector2[] u = new Vector2[4];
	private Color[] c = new Color[] {
		Color.white, Color.white, Color.white, Color.white
	};
	/// <summary>
	/// Stays -1 until Fill runs, and Update writes vertices back only once it is set.
	/// </summary>
	private int v_idx = -1;

	public void Fill (List<Vector3> _v, List<Vector2> _u, List<Color> _c)
	{
		v_idx = _v.Count;
		_v.AddRange (v);
		_u.AddRange (u);
		_c.AddRange (c);
	}

	public string elementName = string.Empty;

	private bool changes = true;

	public bool Update (float deltaTime, List<Vector3> _v, ref bool canTouch)
	{
		changes |= false;
		if (tweenPosition != null) {
			tweenPosition.Update (deltaTime);
			if (tweenPosition.isFinished) {
				position = tweenPosition.current;
				tweenPosition.SendMessage ();
				tweenPosition = null;
			} else {
				position = tweenPosition.current;
                canTouch = false;
			}
			changes = true;
		}
		if (tweenScale != null) {
            // A looping scale tween leaves touch enabled, while a one-shot scale blocks it the way
            // a move does.
            if(tweenScale.loop == false) {
                canTouch = false;
            }
			tweenScale.Update (deltaTime);
			if (tweenScale.isFinished) {
				scale = tweenScale.current;
				tweenScale.SendMessage ();
				tweenScale = null;
			} else {
				scale = tweenScale.current;
			}
			changes = true;
		}
		if (changes) {
			if (v_idx >= 0) {
				_v [v_idx] = v [0];
				_v [v_idx + 1] = v [1];
				_v [v_idx + 2] = v [2];
				_v [v_idx + 3] = v [3];
			}
		}
		return changes;
	}

	/// <summary>
	/// Starts a looping scale between cellSize and 0.8 of it, unless a looping one is already
	/// running. A one-shot scale tween is replaced.
	/// </summary>
	public void AddLoopScale ()
	{
		if (tweenScale != null) {
			if (tweenScale.loop) {
				return;
			}
		}
        tweenScale = MatchTweener.Begin (desk.cellSize, desk.cellSize * 0.8f, 0.3f, null);
        tweenScale.loop = true;
	}

	public void ResetScale ()
	{
        scale = desk.cellSize;
		tweenScale = null;
	}
}
