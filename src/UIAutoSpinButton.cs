using UnityEngine;

/// <summary>
/// The auto spin switch of the slot screen. The mode is static so the screen's Back can read it;
/// UISlotController.SetAutoSpinMode sets it.
/// </summary>
public class UIAutoSpinButton : MonoBehaviour {
    public static bool AutoMode;
}
