/*
 * Holds a popup's window size, window text and button text.
 */
using UnityEngine;

public class AnimPopupSettings
{
	public Vector2 windowSize;
	public string buttonText;
	public string windowText;
}
