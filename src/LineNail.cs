/*
 * Builds a row of blinking nails on Awake. It destroys any existing NailHandler children, then
 * creates m_Count child objects. Each child gets a UITexture, a BoxCollider and a NailHandler that
 * shares this component's on and off materials.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class LineNail : MonoBehaviour {

	[SerializeField]
	public Material m_NailOn;
	[SerializeField]
	public Material m_NailOff;
	[SerializeField]
	private float m_Offset = 64;
	[SerializeField]
	private float m_Count = 10;

	void Awake() {
		Create ();
	}

	private void Create() {
		NailHandler[] childs = transform.GetComponentsInChildren<NailHandler> ();
		for(int i = childs.Length - 1; i >= 0; i--)
			Destroy (childs[i].gameObject);
		Vector3 start_pos = new Vector3( - (m_Offset * m_Count)/4, 0, 0);
		for(int i = 0; i < m_Count; i++) {
			GameObject go = new GameObject (gameObject.name + "_nail_" + i);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.Rotate  (0,0,45);
			float offset = start_pos.x + i*m_Offset;
			// The offset already includes start_pos.x, so it is added twice. With the defaults,
			// start_pos.x = -(64*10)/4 = -160, so x = -320 + i*64, placing the nails from -320 to
			// 256.
			go.transform.localPosition = start_pos + new Vector3(offset,0,0);
			UITexture tex = go.AddComponent<UITexture> ();
			BoxCollider box = go.AddComponent<BoxCollider> ();
			NailHandler nail = go.AddComponent<NailHandler>();
			nail.m_NailOn = m_NailOn;
			nail.m_NailOff = m_NailOff;
		}
		
	}


}
