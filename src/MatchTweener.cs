/*
 * Plain Vector3 tween driven by its owner: each Update moves current linearly between from and to.
 * A loop tween keeps reversing, a ping-pong tween goes out and back once and then sets isFinished,
 * and any other tween stops at to. Update never runs the callback; the owner must call SendMessage
 * for that.
 */
using System;
using UnityEngine;

public class MatchTweener {
    float deltaTween;

    Action callBackTween;

    public Vector3 from;
    public Vector3 from_bkp;
    internal Vector3 current; 
    public Vector3 to;
    public bool loop;
    float factor;
    public bool isFinished;


    bool isPinPong;


    public static MatchTweener BeginPinPong(Vector3 from, Vector3 to, float time, Action callBackTween) {
        MatchTweener tween = new MatchTweener();
        tween.from_bkp = tween.from = from;
        tween.current = from;
        tween.to = to;
        tween.callBackTween = callBackTween;

        // Rate per second of the 0..1 progress; a time of 0.5 gives 2, so progress reaches 1 after
        // half a second of summed deltaTime.
        tween.deltaTween = 1 / time;
        tween.isPinPong = true;

        return tween;
    }

    public static MatchTweener Begin(Vector3 from, Vector3 to, float time, Action callBackTween) {
        MatchTweener tween = new MatchTweener();
        tween.from = from;
        tween.current = from;
        tween.to = to;
        tween.callBackTween = callBackTween;

        tween.deltaTween = 1 / time;

        return tween;
    }

    /// <summary>
    /// +1 while moving from from to to, -1 on the way back.
    /// </summary>
    float way = 1;

    public void Update(float deltaTime) {
        factor += deltaTween * deltaTime;

         

        // Progress can pass 1 here for one frame, but the branch below then snaps current to the
        // end point.
        current = ((way > 0) ? (from):(to))*(1f-factor) + ((way > 0)?(to):(from))*factor;

        if(factor >= 1) {
            if(loop) {
                current = (way > 0) ? to : from;
                way *= -1;
                factor = 0;
            } else if(isPinPong) {
                // The first arrival at to turns the tween around; the second arrival, back at
                // from, finishes it.
                if(way > 0) {
                    from = from_bkp;
                    current = (way > 0) ? to : from;
                    way *= -1;
                    factor = 0;
                } else {
                    current = from;
                    isFinished = true;
                }
            } else {
                current = to;
                isFinished = true;
            }
        }
    }


    public void SendMessage() {
        if(callBackTween != null)
            callBackTween();
    }
}
