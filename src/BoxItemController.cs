/*
 * Controls one pickable box. Init stores the box's bonus, finds the label and sprite under
 * wonObject, fills them in, and hides them at a small scale. OnClick swaps the lid textures and
 * tells the parent controller, which disables all colliders and reveals the other boxes. It then
 * animates its own win and credits the player. The this_win flag is set last, so the winning
 * reveal plays once and later ShowBonus calls on this box do nothing. BoxBonus pairs a reward type
 * with its amount.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class BoxItemController : MonoBehaviour
{
    public UITexture texture_close_box;
    public UITexture texture_open_box;
    public BoxCollider box_collider;

    public BoxGameController parent_controller;
    BoxBonus bonus;
    public Transform wonObject;
    UILabel wonLabel;
    UISprite wonSprite;

    bool this_win;

    // Use this for initialization
    public void Init(BoxBonus bonus)
    {
        this.bonus = bonus;
        // GetComponentInChildren returns the first match, so wonObject should hold a single label
        // and a single sprite.
        wonLabel = wonObject.GetComponentInChildren<UILabel>();
        wonSprite = wonObject.GetComponentInChildren<UISprite>();
        FillBonus();
        wonLabel.alpha = 0;
        wonSprite.alpha = 0;
        // The reward starts at one tenth size, and both reveal paths tween it up from there.
        wonObject.transform.localScale = new Vector3(0.1f, 0.1f, 1);
    }

    [Obfuscation(Exclude = true)]
    void OnClick()
    {
        texture_close_box.alpha = 0;
        texture_open_box.alpha = 1;
        // The parent is told before this box's own reveal, so the other boxes start their reveal
        // in the same frame.
        parent_controller.OnClickBox(this);
        ShowBonus(true);
        AddBonus();
        // This must stay after ShowBonus(true). Set earlier, it would make ShowBonus return
        // without playing the win.
        this_win = true;
    }

    internal void ShowBonus(bool win)
    {
        // Once this box has won, later calls leave its reveal untouched.
        if (this_win) return;
        if (win)
        {
            // The winner fades in, grows to scale 1.6, rises to y 60 and plays a sound.
            wonSprite.MakePixelPerfect();
            TweenAlpha.Begin(wonLabel.gameObject, 0.5f, 1);
            TweenAlpha.Begin(wonSprite.gameObject, 0.5f, 1);
            TweenScale.Begin(wonObject.gameObject, 0.5f, new Vector3(1.6f, 1.6f, 1));
            TweenPosition.Begin(wonObject.gameObject, 0.5f, new Vector3(0, 60, -4));
            SoundManager.PlayFX("sfx_alchemy_game_over");
        }
        else
        {
            // Boxes that were not picked show their reward at once at full alpha, settle at scale
            // 1 and move to y 100.
            wonLabel.alpha = 1;
            wonSprite.alpha = 1;
            wonSprite.MakePixelPerfect();
            TweenScale.Begin(wonObject.gameObject, 0.5f, new Vector3(1, 1, 1));
            TweenPosition.Begin(wonObject.gameObject, 0.5f, new Vector3(0, 100, -4));
        }
    }

    void FillBonus()
    {
        switch(bonus.bonus_type)
        {
            case EBonusType.coins:
                // count is a float, so a whole amount prints as "400" and a fractional stake would
                // print something like "12.5".
                wonLabel.text = "+ " + bonus.count.ToString();
                wonSprite.spriteName = "ico_coins_01";
                break;
            case EBonusType.wild:
                wonLabel.text = "+ " + bonus.count.ToString();
                wonSprite.spriteName = "ico_wild_on";
                break;
            case EBonusType.scatter:
                wonLabel.text = "+ " + bonus.count.ToString();
                wonSprite.spriteName = "ico_scatt_on";
                break;
            case EBonusType.gems:
                wonLabel.text = "+ " + bonus.count.ToString();
                wonSprite.spriteName = "ico_crystal";
                break;
        }
    }

    void AddBonus()
    {
        switch (bonus.bonus_type)
        {
            case EBonusType.coins:
                // Coins are credited as the float amount. The other types are cast to int, which
                // truncates any fraction.
                World.player.update_monets(bonus.count);
                break;
            case EBonusType.wild:
                World.player.update_extra_wild_count((int)bonus.count);
                break;
            case EBonusType.scatter:
                World.player.update_extra_scatter_count((int)bonus.count);
                break;
            case EBonusType.gems:
                World.player.update_crystals_count((int)bonus.count);
                break;
        }
    }
}
/// <summary>
/// Holds one box reward. Depending on bonus_type, count is either a coin amount or an item count.
/// </summary>
public class BoxBonus
{
    public EBonusType bonus_type;
    public float count;

    public BoxBonus(EBonusType bonus_type, float count)
    {
        this.bonus_type = bonus_type;
        this.count = count;
    }
}
