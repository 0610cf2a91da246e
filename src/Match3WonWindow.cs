/*
 * Result window for a finished match-three round: Init clamps the scatter and wild counts, credits
 * the player with them and with the coins, fills the three labels and plays the opening sound, and
 * the OK handler loads the slots screen.
 */
using UnityEngine;

public class Match3WonWindow : MonoBehaviour {


    public UILabel labelCoins;
    public UILabel labelWild;
    public UILabel labelScatter;




    AudioSource asource;
    public AudioClip soundOpen;
    public AudioClip soundClose;

    void Awake() {
        asource = GetComponent<AudioSource>();
        // The window starts at 5% scale.
        gameObject.transform.localScale = new Vector3(0.05f,0.05f,0.05f);
    }

    public void Init(int countS, int countW, int countCoins) {

        // Values outside 0..50 are clamped, so -3 becomes 0 and 70 becomes 50.
        countS = Mathf.Clamp(countS, 0, 50);
        countW = Mathf.Clamp(countW, 0, 50);


        if(countS > 0)
            World.player.update_extra_scatter_count(countS);
        if(countW > 0)
            World.player.update_extra_wild_count(countW);
        if(countCoins > 0)
				World.player.update_monets(countCoins);


        // The bracketed hex code colours the coin number and [-] ends that colour.
        labelCoins.text = "You got [ffef07]" + countCoins.ToString() + "[-] coins!";
        labelWild.text = "+" + countW.ToString();
        labelScatter.text = "+" + countS.ToString();

        Show();
    }


    void Show() {
        asource.clip = soundOpen;
        asource.Play();
    }

    void OnOkClick() {
		ScreenManager.load_screen(EScreen.slots);
    }

    void hide() {
        asource.clip = soundClose;
        asource.Play();
    }

    void on_hide_finish() {
        Destroy(gameObject);
    }
}
