/*
 * Component holding a resource type, a resource name and a sprite name set in the inspector, plus
 * a private widget field; it defines no methods.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation (Exclude = true, ApplyToMembers = true)]
public class UpdateThemeComponent : MonoBehaviour {
    UIWidget m_widget;
	public EResourceType m_ResType;
	public string m_ResourceName = string.Empty;
	public string m_SpriteName = string.Empty;
}
