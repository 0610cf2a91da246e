/*
 * Scales a target each frame by a start scale times a curve value. It runs until the curve's last
 * key time, then notifies a receiver and removes itself.
 */
using UnityEngine;

[System.Reflection.Obfuscation(Exclude = true)]
public class SlotTweenScale : MonoBehaviour
{
	public Vector3 from;
	public AnimationCurve curve;
	public float time = 0;
	public float start_time = 0f;
	public float time_length = 0f;
	public Transform target;
	public GameObject eventReciever;
	public string functionName;
		
	void Start () 
	{
		// The run length is the latest keyframe time, so a curve ending at 0.5 finishes after half
		// a second.
		foreach(Keyframe key in curve.keys){
			if(key.time>time_length)
				time_length = key.time;	
		}
	}
	
	void Update () 
	{
		// start_time holds the previous frame's time, so each frame adds only the elapsed delta to
		// time.
		time = time + Time.time-start_time;
		start_time = Time.time;
		
		target.localScale = from*curve.Evaluate(time);
		
		// The component removes itself only when a receiver and a function name are both set;
		// otherwise it keeps evaluating the curve past its end.
		if(time>=time_length && eventReciever!=null && !string.IsNullOrEmpty(functionName))
		{
			eventReciever.SendMessage(functionName,SendMessageOptions.DontRequireReceiver);
			GameObject.Destroy(this);
		}
	}
	
	public static SlotTweenScale Begin(GameObject go, ETweenType tweenType,Vector3 from)
	{
		if(go == null)
			return null;
				
		SlotTweenScale tw = go.AddComponent<SlotTweenScale>();
		tw.target = go.transform;
		tw.from = from;
		// The tween type must have a curve registered in SlotTweenManager, because Start reads the
		// keys of this curve.
		tw.curve = SlotTweenManager.get_curve(tweenType);
		tw.time = 0f;
		tw.start_time = Time.time;
		return tw;
	}
}
