/*
 * Runs one timed match-three round on top of a UIDesk: Start subscribes to the desk's events, and
 * the class then mirrors the score and the scatter and wild counters on animated labels and
 * sliders while counting the timer down each frame. A one-second slider tween at startup ends in
 * StartGame, which starts the board. The round ends in GameOver, which is reached from the timer,
 * from the desk's onGameOver event or from on_back; it credits the player and opens the result
 * window. RestartGame adds the last round to the treasury totals before starting again. Tween
 * callbacks reach several of these methods through their names given as strings.
 */
using System;
using UnityEngine;
using System.Reflection;

// региция
[Obfuscation(Exclude = true)]
public class Match3Manager : MonoBehaviour {

    /// <summary>
    /// Round length in seconds; timer counts down from it and is reset to it on each start.
    /// </summary>
    float startTimer = 60;
    float timer = 60;

    public const float MAX_COUNT_W = 50;
    public const float MAX_COUNT_S = 50;

    public UILabel labelScore;
    public UILabel labelTimer;
    public UISlider progressW;
    public UISlider progressS;
    public UILabel labelProgressW;
    public UILabel labelProgressS;
    /// <summary>
    /// Whole scatter and wild items collected this round, capped at the MAX_COUNT values.
    /// </summary>
    float count_w;
    float count_s;
    /// <summary>
    /// Slider fractions from 0 to 1 as last drawn, used as the starting point of the next slider
    /// tween.
    /// </summary>
    float temp_count_w;
    float temp_count_s;

    public UIDesk desk;

    /// <summary>
    /// Score as currently shown, so a new score tween starts from the displayed value instead of
    /// jumping.
    /// </summary>
    float tempScore;

    /// <summary>
    /// Set by GameOver so that repeated end signals in one round credit the player only once.
    /// </summary>
    bool gameFinish;

    public Transform transformTreasury;
    public UILabel labelTrCoins;
    public UILabel labelTrScatt;
    public UILabel labelTrWild;
    /// <summary>
    /// Totals summed over every round finished through RestartGame.
    /// </summary>
    int tr_coins_count;
    int tr_scatt_count;
    int tr_wild_count;

    // конец региции


    void Start() {
        transformTreasury.gameObject.SetActiveRecursively(false);
        labelScore.text = "0";
        tempScore = 0;


        desk.onAddScore += AddScoreLabel;
        desk.onScoreChange += OnScoreChange;

        desk.onIncrementS += IncrementS;
        desk.onIncrementW += IncrementW;

        desk.onNoMoreMoves += NoMoreMoves;
        desk.onGameOver += GameOver;



        SetTimerLabel();
        // Both sliders start full and drain to zero over one second through SetBothValues;
        // StartGame runs only when this tween ends, so the board waits until then.
        progressW.sliderValue = 1;
        progressS.sliderValue = 1;

        TweenValue tweenVal = TweenValue.Begin(progressW.gameObject, 1, 0);
        tweenVal.from = 1;
        tweenVal.target = transform;
        tweenVal.eventReceiver = this.gameObject;
        tweenVal.customFunction = "SetBothValues";
        tweenVal.callWhenFinished = "StartGame";

        UpdateProgressContent();
    }

    [Obfuscation(Exclude = true)]
    void SetBothValues(float val) {
        progressW.sliderValue = val;
        progressS.sliderValue = val;
    }

    [Obfuscation(Exclude = true)]
    void OnScoreChange(int cur_score) {
        // Tweens from the shown score to the new one in half a second, for example from 40 to 70,
        // writing each step through SetScoreValue.
        TweenValueInt tweenVal = TweenValueInt.Begin(labelScore.gameObject, 0.5f, (int)tempScore, cur_score);
        tweenVal.target = transform;
        tweenVal.eventReceiver = this.gameObject;
        tweenVal.functionName = "SetScoreValue";
    }


    [Obfuscation(Exclude = true)]
    void SetScoreValue(int val) {
        tempScore = val;
        labelScore.text = ((int)tempScore).ToString();
    }

    [Obfuscation(Exclude = true)]
    void on_back() {
        GameOver();
    }

    [Obfuscation(Exclude = true)]
    void StartGame() {
        gameFinish = false;
        // desk.StartGame clears the desk's gameOver flag, which is what lets Update start counting
        // this timer down.
        timer = startTimer;
        count_w = 0;
        count_s = 0;
        desk.StartGame();
    }

    [Obfuscation(Exclude = true)]
    void RestartGame() {
        transformTreasury.gameObject.SetActiveRecursively(true);
        // Adds the round just played to the running totals before the counters are zeroed below.
        tr_coins_count += desk.score;
        tr_scatt_count += (int)count_s;
        tr_wild_count += (int)count_w;

        labelTrCoins.text = tr_coins_count.ToString();
        labelTrScatt.text = tr_scatt_count.ToString();
        labelTrWild.text = tr_wild_count.ToString();

        gameFinish = false;
        timer = startTimer;
        count_w = 0;
        count_s = 0;
        // The counters are zeroed first so that the label refresh inside SetValueS shows 0/50.
        SetValueS(0);
        SetValueW(0);
        desk.StartGame();
    }

    // Update is called once per frame
    void Update() {
        // The desk starts with gameOver set, so the timer stays still until the desk's StartGame
        // runs.
        if (desk.gameOver)
            return;

        timer -= Time.deltaTime;
        if(timer<0) {
            desk.gameOver = true;
            // If pieces are still moving, GameOver is left to the desk, which raises onGameOver
            // once its current animation finishes and finds gameOver set.
            if(desk.canTouch) {
                GameOver();
            }
            // Held at zero so the label reads 00:00 and never a negative time.
            timer = 0;
        }
        SetTimerLabel();
    }

    void GameOver() {
        if(gameFinish)
            return;

        desk.selected = null;
        gameFinish = true;
        desk.gameOver = true;

        // Counts are clamped to 0..50 before crediting, and the window receives score, scatter and
        // wild in that order.
        count_s = Mathf.Clamp(count_s, 0, MAX_COUNT_S);
        count_w = Mathf.Clamp(count_w, 0, MAX_COUNT_W);
        if(count_s > 0)
            World.player.update_extra_scatter_count((int)count_s);
        if(count_w > 0)
            World.player.update_extra_wild_count((int)count_w);
        if(desk.score > 0)
				World.player.update_monets(desk.score);
		float[] p = {desk.score,count_s,count_w};
		WindowManager.show_window(EGameWindow.wnd_match3_won,p);
    }

    void NoMoreMoves() {
        desk.RegenerateEx();
    }

    void SetTimerLabel() {
        // The cast truncates, so 59.7 seconds shows as 00:59.
        TimeSpan tSpan = new TimeSpan(0, 0, (int)timer);
        labelTimer.text = tSpan.Minutes.ToString().PadLeft(2, '0') + ":" + tSpan.Seconds.ToString().PadLeft(2, '0');
    }

    void IncrementS() {
        // At the cap further scatters are ignored; below it the slider tweens from its drawn
        // fraction to count/50, so the tenth scatter targets 0.2.
        if(count_s >= MAX_COUNT_S) {
            return;
        }
        count_s++;
        float val = count_s / MAX_COUNT_S;
        TweenValue tweenVal = TweenValue.Begin(progressS.gameObject, 0.5f, val);
        tweenVal.from = temp_count_s;
        tweenVal.target = transform;
        tweenVal.eventReceiver = this.gameObject;
        tweenVal.customFunction = "SetValueS";
        tweenVal.callWhenFinished = string.Empty;
    }

    [Obfuscation(Exclude = true)]
    void SetValueS(float val) {
        // The text reads count_s, which already holds the new count, so the number changes at once
        // while the slider is still animating.
        UpdateProgressContent();
        temp_count_s = val;
        progressS.sliderValue = val;
    }



    void IncrementW() {
        if(count_w >= MAX_COUNT_W) {
            return;
        }
        count_w++;
        float val = count_w / MAX_COUNT_W;
        TweenValue tweenVal = TweenValue.Begin(progressW.gameObject, 0.5f, val);
        tweenVal.from = temp_count_w;
        tweenVal.target = transform;
        tweenVal.eventReceiver = this.gameObject;
        tweenVal.customFunction = "SetValueW";
        tweenVal.callWhenFinished = string.Empty;
    }

    [Obfuscation(Exclude = true)]
    void SetValueW(float val) {
        UpdateProgressContent();
        temp_count_w = val;
        progressW.sliderValue = val;
    }

    void UpdateProgressContent() {
        labelProgressW.text = count_w.ToString() + "/" + MAX_COUNT_W.ToString();
        labelProgressS.text = count_s.ToString() + "/" + MAX_COUNT_S.ToString();
    }


    void AddScoreLabel(Vector3 center, int scor) {

        // Builds a floating label at the scored position using the score label's font; it grows
        // from scale 50 to 90 in half a second, after which OnEndShowLabel destroys it.
        GameObject texGO = new GameObject("Score Label");
        texGO.transform.parent = transform;
        center.z = -10;
        texGO.transform.localPosition = center;
        texGO.transform.localScale = new Vector3(50, 50, 1);

        UILabel lable = texGO.AddComponent<UILabel>();
        lable.font = labelScore.font;
        lable.text = scor.ToString();
        lable.effectStyle = UILabel.Effect.Outline;
        lable.depth = 100;

        TweenScale tweenS = TweenScale.Begin(texGO, 0.5f, new Vector3(90, 90, 1));
        tweenS.eventReceiver = this.gameObject;
        tweenS.callWhenFinished = "OnEndShowLabel";

    }

    [Obfuscation(Exclude = true)]
    void OnEndShowLabel(UITweener sender) {
        Destroy(sender.gameObject);
    }

    void OnDestroy() {
        // Unsubscribing stops the desk from calling into this component after it is destroyed.
        desk.onAddScore -= AddScoreLabel;
        desk.onScoreChange -= OnScoreChange;

        desk.onIncrementS -= IncrementS;
        desk.onIncrementW -= IncrementW;

        desk.onNoMoreMoves -= NoMoreMoves;
        desk.onGameOver -= GameOver;
    }
}// класс

//endregion
