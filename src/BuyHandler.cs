/*
 * Unity component holding a serialized count label; it defines no behaviour.
 */
using System.Reflection;
using UnityEngine;

[Obfuscation(Exclude = true)]
public class BuyHandler : MonoBehaviour {
	[SerializeField]
	private UILabel count;

}
