/*
 * A prize slot in the drop-coin mini game. Init stores the stage and amount and shows them as a
 * number, an "x" multiplier or a skull sprite. The first DropCoinHandler to overlap the slot plays
 * a sound and raises OnPrizeEvent. After that the slot ignores coins until
 * MiniGameDropCoinHandler.RearmPrizes fires. The subscription made in Awake is removed in
 * OnDestroy.
 */
using UnityEngine;

public class SlotPrize : MonoBehaviour {
	private int currentStage;
	internal int count;
	
	private UISprite spritePrize;
	public UILabel labelPrize;

    public static System.Action<SlotPrize, DropCoinHandler> OnPrizeEvent = null;
    private bool prize_enable = true;
	void Awake () 
	{
		MiniGameDropCoinHandler.RearmPrizes += RearmPrize;
	}

	internal void Init (int stage, int count) 
	{
		currentStage = stage;
		this.count = count;
		InitPrize();
	}

	private void InitPrize () 
	{
		// Stage 1 shows the bare count, and stages 2 and 3 show "x" plus the count. A zero count
		// blanks the label in stage 2 or shows the skull in stage 3. Any other stage changes
		// nothing.
		switch (currentStage) {
			case 1:
				FillLabel(count.ToString());
			break;
			case 2:
				if (count == 0 && labelPrize != null) {
					labelPrize.text = string.Empty;
				} else {
					FillLabel("x" + count.ToString());
				}
				
			break;
			case 3:
				if (count == 0) {
					CreateSprite();
				} else {
					FillLabel("x" + count.ToString());
				}
					
			break;
		}
	}

	private void CreateSprite () 
	{
		if (labelPrize != null) {
			labelPrize.text = string.Empty;
			HideLabel(0.0f);
		}
		
		// The sprite is built once and reused; later calls only make it visible again.
		if (spritePrize != null) {
			spritePrize.alpha = 1;
			return;
		}
		
		spritePrize = NGUITools.AddWidget<UISprite>(gameObject);
		spritePrize.atlas = World.GameAtlas;
		spritePrize.spriteName = "skull";
		spritePrize.MakePixelPerfect();		
	}
	
	private void FillLabel(string text)
    {
		// Going back to a label hides the sprite through alpha instead of destroying it.
		if (spritePrize != null) {
			spritePrize.alpha = 0;
		}
		labelPrize.text = text;
		// Fades the label in from 0 to 1 over one second.
		TweenAlpha t =  TweenAlpha.Begin(labelPrize.gameObject, 1.0f, 0.0f, 1.0f);
		t.method = UITweener.Method.EaseOut;
	}
	
	public void HideLabel(float delay)
    {
		if (labelPrize == null) return;
		
		// Fades the label out from 1 to 0 over one second, after the given delay.
		TweenAlpha t =  TweenAlpha.Begin(labelPrize.gameObject, 1.0f, 1.0f, 0.0f);
		t.method = UITweener.Method.EaseIn;
		t.delay = delay;
	}
	
	private void OnTriggerStay(Collider other) {
        DropCoinHandler handler = other.GetComponent<DropCoinHandler>();
        if (handler == null) return;
        if (!prize_enable) return;
        prize_enable = false;
        // A zero count plays the spring sound; any other count plays the cash sound.
        SoundManager.PlayFX(count == 0 ? "spring" : "cash");

		if(OnPrizeEvent != null)
			OnPrizeEvent(this, other.GetComponent<DropCoinHandler>());
    }

    private void RearmPrize() {
        prize_enable = true;
    }

    private void OnDestroy() {
        MiniGameDropCoinHandler.RearmPrizes -= RearmPrize;
    }
}
