/*
 * Makes a clickable physics coin for the coin-drop mini game. A click fires OnDropCoin and turns
 * gravity on. The static LockCoins and UnlockCoins actions of MiniGameDropCoinHandler freeze or
 * re-arm the coin. ReinitCoin returns it to the local position recorded in Awake.
 */
using UnityEngine;
using System;

public class DropCoinHandler : MonoBehaviour {

	private bool started = false; 
	private bool canDrop = true;
	public static Action<DropCoinHandler> OnDropCoin;

	private Vector3 start_position = Vector3.zero;
	void Awake() {
		MiniGameDropCoinHandler.LockCoins += LockCoin;
		MiniGameDropCoinHandler.UnlockCoins += UnlockCoin;
		// LockCoin clears canDrop, so it is set true again afterwards: a fresh coin starts frozen
		// but still clickable.
		canDrop = false;
		LockCoin();
		canDrop = true;
		start_position = transform.localPosition;
	}

	private void LockCoin() {
		// Once dropped, a coin ignores LockCoins until ReinitCoin clears started, so the falling
		// coin keeps its gravity.
		if(started) return;
		canDrop = false;
		rigidbody.Sleep();
		rigidbody.useGravity = false;
	}

	private void UnlockCoin() {
		canDrop = true;
		rigidbody.Sleep();
		rigidbody.useGravity = false;
	}
	
	void OnClick() {
		if(!canDrop) return;
		started = true;
		if(OnDropCoin != null)
			OnDropCoin.Invoke(this);
		rigidbody.useGravity = true;
		rigidbody.WakeUp();
		gameObject.active = false;
		gameObject.active = true;
	}

	internal void ReinitCoin() {
		started = false;
		UnlockCoin();
		transform.localPosition = start_position;
		transform.localEulerAngles = Vector3.zero;
		TweenAlpha.Begin(gameObject, 0.4f, 1);
	}

	void OnDestroy() {
		MiniGameDropCoinHandler.LockCoins -= LockCoin;
		MiniGameDropCoinHandler.UnlockCoins -= UnlockCoin;

	}
}
