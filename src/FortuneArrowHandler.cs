/*
 * Keeps the wheel's pointer bent aside while another 2D collider overlaps it, angling it toward
 * that collider. When the overlap ends it plays a click and springs the pointer back to rest.
 */
using UnityEngine;

[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class FortuneArrowHandler : MonoBehaviour {
	
	internal bool isTrigged = false;
	
	private void OnTriggerStay2D (Collider2D other)
	{
		isTrigged = true;
		
		Vector3 p1 = Camera.mainCamera.WorldToScreenPoint(transform.position);
		Vector3 p2 = Camera.mainCamera.WorldToScreenPoint(other.transform.position);
		// The pointer bends only while the other collider is at or left of it on screen. The
		// unsigned angle from straight down is applied as a negative z rotation.
		if (p2.x <= p1.x)
		{
			float _angle = Vector2.Angle(Vector3.down, Vector3.Normalize(other.transform.position - transform.position));
			transform.localEulerAngles = new Vector3(0, 0, -_angle);
		}
	}
	
	private void OnTriggerExit2D (Collider2D other)
	{
		isTrigged = false;
		SoundManager.PlayFX("wheel_click", true, 0.94f, 1.0f);
		TweenRotation a = TweenRotation.Begin(gameObject, 0.1f ,Quaternion.identity);
		// The return tween always starts from -42 degrees, so every exit plays the same swing back
		// to identity.
		a.from = new Vector3(0, 0, -42);
	}
}
