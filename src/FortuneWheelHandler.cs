/*
 * Lets the player spin the wheel by pressing and dragging it. A press records the starting touch
 * angle, and drags rotate the wheel to follow the touch. A release, or holding past the time
 * limit, passes the final angle, the elapsed time and the drag direction to
 * GUIFortuneHandler.WheelGo. rotateProcess guards the gesture so that presses or releases after
 * the handoff start nothing. The collider is disabled at handoff and is re-enabled by the GUI
 * handler.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class FortuneWheelHandler : MonoBehaviour {
	public GUIWheelOfFortuneHandler GUIFortuneHandler;
	
	private bool _rotateProcess = false;
	private float startAngle;
	
	internal BoxCollider _BoxCollider;

	private float deltaTime;
	
	private float angl;
	
	private bool rotateProcess
	{
		get { return _rotateProcess; }
		set { _rotateProcess = value; }
	}
	
	private void Awake ()
	{
		_BoxCollider = transform.GetComponent<BoxCollider>();
		_BoxCollider.isTrigger = false;
		angl = transform.localEulerAngles.z;
	}
	
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	private void OnPress(bool pressed)
	{
		GUIFortuneHandler.ShowHand(false);
		if ( pressed && !rotateProcess )
		{
			
			deltaTime = 0.0f;
			// The touch point is scaled by 240 before it is compared with the wheel's local
			// position. startAngle is that direction measured from the right axis.
			Vector3 _touchPos = (UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos)) * 240.0f;
			startAngle = Vector2.Angle(Vector3.right, (transform.localPosition - _touchPos).normalized);
			rotateProcess = true;
		}

		// Every release calls Go, which returns at once unless a gesture is in progress.
		if (!pressed) Go();
	}

	void Update () {
		if (!rotateProcess) return;
		deltaTime += Time.deltaTime;
		// Holding longer than maxTime (3 seconds by default) launches the wheel without a release.
		if (deltaTime >= GUIWheelOfFortuneHandler.maxTime)
		{
			Go();
		}
	}

	private void Go ()
	{
		if (!rotateProcess) return;

		rotateProcess = false;
		_BoxCollider.enabled = false;
		GUIFortuneHandler.WheelGo(transform.localEulerAngles.z, deltaTime, leftRotate);
	}


	public bool leftRotate;
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	private void OnDrag(Vector2 delta) {
		if (!rotateProcess) return;
		Vector3 _touchPos = (UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos)) * 240.0f;
		// Drags where the scaled touch y is negative are ignored.
		if (_touchPos.y < 0) return;
		
		leftRotate = delta.x < 0;
		float _angl = Vector2.Angle(Vector3.right, (transform.localPosition - _touchPos).normalized);
		Vector3 _res = transform.localEulerAngles;
		// Vector2.Angle is unsigned (0 to 180). Whether the touch is above or below the wheel
		// centre decides whether it is subtracted from or added to startAngle.
		_res.z = _touchPos.y > transform.localPosition.y ? (startAngle - _angl) : (startAngle + _angl);
		transform.localEulerAngles = _res;
	}
}
