/*
 * Scratch-card effect. While the widget is pressed, each frame casts a ray from the mouse, and if
 * the ray hits this object the hit is turned into pixel coordinates on a copy of the overlay
 * texture. The overlay's alpha is then lowered using the brush texture's alpha. Start copies the
 * serialized overlay into a new ARGB32 texture and assigns it to the target material, so the
 * source texture stays unchanged. ChangeColor clips the brush at the texture edges, while
 * ChangeColorEx applies it only when it fits entirely.
 */
using UnityEngine;

public class ScratchHandler : MonoBehaviour
{
	private bool m_Pressed;
	[SerializeField]
	private UITexture m_target;
	[SerializeField]
	private Texture2D m_TxtOverEtalon;

    [SerializeField]
    private Texture2D m_Lastick;
    [SerializeField]
    private Transform m_Test;
	private Texture2D m_TxtOver;
	private Color[] lastick_color;

	int hWidth;
	int hHeight;
	// Use this for initialization
	void Start () 
	{
		// The half sizes shift local positions, which are centred on the object, to pixel
		// coordinates whose origin is the texture's corner.
		hWidth = (int)(m_TxtOverEtalon.width / 2);
		hHeight = (int)(m_TxtOverEtalon.height / 2);
		lastick_color = m_Lastick.GetPixels();

        m_TxtOver = new Texture2D(m_TxtOverEtalon.width, m_TxtOverEtalon.height, TextureFormat.ARGB32, false);
		m_TxtOver.SetPixels (m_TxtOverEtalon.GetPixels ());
		m_TxtOver.Apply ();
		m_target.material.mainTexture = m_TxtOver;
	}
	/// <summary>
	/// Changes the color.
	/// </summary>
	/// <param name="x">The x position of the scratch.</param>
	/// <param name="y">The y position of the scratch.</param>
	void ChangeColorEx(int x, int y)
	{
		if(x<0 || y<0) return;
		if (x + m_Lastick.width <= m_TxtOver.width && y + m_Lastick.height <= m_TxtOver.height)
		{  
			Color[] arr_color = m_TxtOver.GetPixels(x,y,m_Lastick.width,m_Lastick.height);;

			for (int i = 0, iCount = arr_color.Length; i < iCount; i++)
			{
				Color col = arr_color [i];
                col.a -= lastick_color[i].a * 1;
				arr_color [i] = col;
			}

			m_TxtOver.SetPixels (x,y,m_Lastick.width,m_Lastick.height, arr_color);
			m_TxtOver.Apply ();
		}
	}

	void ChangeColor(int a,int b)
	{
		bool changed = false;
		for(int i = 0; i < m_Lastick.height;i++)
		{
			for(int j = 0; j < m_Lastick.width;j++)
			{
				int x = a + j;
				int y = b + i;
				if(x < 0 || y < 0 || x >= m_TxtOver.width || y >= m_TxtOver.height)
					continue;
				changed = true;
                Color col = m_TxtOver.GetPixel(x, y);
                // Brush pixel (j, i) is index j + width * i in the row-major GetPixels array.
                // Alpha drops by twice the brush alpha, e.g. a brush alpha of 0.5 clears an opaque
                // pixel in one pass.
                col.a -= lastick_color[j + m_Lastick.width * i].a * 2;
				m_TxtOver.SetPixel (x, y, col);
			}
		}

		// Apply uploads the texture and is skipped when the brush fell entirely outside it.
		if (changed) {
			m_TxtOver.Apply ();
		}
	}

	void OnPress(bool pressed)
	{
		m_Pressed = pressed;
	}
	// Update is called once per frame
	void Update () {
		if(m_Pressed)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hit = Physics.RaycastAll (ray);
			for(int i = 0; i < hit.Length; i++)
			{
				if (hit [i].collider.gameObject != null) {
					if (hit [i].collider.gameObject == gameObject) {
                        Vector3 pos = UIAnchor.CalcPosition(Input.mousePosition);
                        pos = transform.InverseTransformPoint(pos);
                        // Example: a 200-pixel-wide overlay (hWidth 100), a 20-pixel brush and
                        // local x 0 at scale 1 give pixel 90, which centres the brush under the
                        // pointer.
                        pos.x = pos.x * transform.localScale.x + hWidth - m_Lastick.width / 2;
                        pos.y = pos.y * transform.localScale.y + hHeight - m_Lastick.height / 2;
						ChangeColor ((int)pos.x, (int)pos.y);
						break;
					}
				}
			}
		}
	}
}
