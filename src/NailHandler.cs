/*
 * Blinks a nail. A coroutine started in Awake flips its state every 0.5 to 2 seconds at random. It
 * swaps the UIWidget material between m_NailOff and m_NailOn and enables the collider only while
 * the nail is on.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class NailHandler : MonoBehaviour {

	[SerializeField]
	public Material m_NailOn;
	[SerializeField]
	public Material m_NailOff;

	private UIWidget m_widget;
	private bool is_Nail_off = true;

	void Awake() {
		m_widget = GetComponent<UIWidget> ();
		StartCoroutine (Handle ());
	}

	private IEnumerator Handle() {
		while (true) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.0f));
			is_Nail_off = !is_Nail_off;
			UpdateView();
		}
	}

	private void UpdateView() {
		m_widget.materialEx = is_Nail_off ? m_NailOff : m_NailOn;
        collider.enabled = !is_Nail_off;
		m_widget.MakePixelPerfect ();
		m_widget.MarkAsChanged ();
	}
}
