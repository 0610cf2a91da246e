/*
 * Button helper that runs in the editor and at runtime. On Awake it fills buttonBg and buttonLabel
 * from the first matching child components when they are unassigned, and it calls SetFBStatus at
 * Start and on each click.
 */
using UnityEngine;
using System.Reflection;

[ExecuteInEditMode]
[Obfuscation(Exclude = true)]
class UIButtonFB : MonoBehaviour
{
    public UISlicedSprite buttonBg;
    public UILabel buttonLabel;

    #region MonoBehaviour

    void Awake()
    {
        if (buttonBg == null)
            buttonBg = gameObject.GetComponentInChildren<UISlicedSprite>();
        if (buttonLabel == null)
            buttonLabel = gameObject.GetComponentInChildren<UILabel>();
    }

	void Start ()
	{
		SetFBStatus();
	}
	
	void SetFBStatus ()
	{
	}
    #endregion

    #region Event Handlers

    [Obfuscation(Exclude = true)]
    void OnClick()
    {
        SetFBStatus();
    }
    #endregion
}
