/*
 * Runs a pick-a-box bonus round. Awake builds two unlit materials, starts loading the closed-box
 * texture, hides the bonus object and gives each box one shuffled reward. The textures load in a
 * chain: the closed-texture callback fades in the lids and only then requests the opened texture.
 * Clicking a box disables every collider, makes the other boxes reveal their bonuses, and starts a
 * tween whose end hides the window. OnDestroy detaches both materials, unloads whichever textures
 * arrived and destroys the materials.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;

[Obfuscation(Exclude = true)]
public class BoxGameController : MonoBehaviour {

    public BoxItemController[] boxes;

    private Material opened_material;
    private Material closed_material;

    public UIWindow window;
    public Transform bonus_obj;
    
    private void Awake()
    {
        opened_material = new Material(Shader.Find("Unlit/Transparent Colored"));
        closed_material = new Material(Shader.Find("Unlit/Transparent Colored"));

        ResourcesDownloader.Download("game_box_1", EResourceType.texture, OnLoadClosedTexture);
        bonus_obj.gameObject.SetActiveRecursively(false);
        GenerateBonuses();
    }

    void OnLoadClosedTexture(object sender, System.EventArgs e)
    {
        // The download callback can arrive after this component was destroyed. Unity's overloaded
        // == treats a destroyed object as null, so the method stops before it touches the
        // materials.
        if (this == null) return;
        Texture2D tx = (Texture2D)sender;
        closed_material.mainTexture = tx;
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].texture_close_box.material = closed_material;
            boxes[i].texture_close_box.alpha = 0;
            // Each lid starts at alpha 0 and fades to 1 over one second.
            TweenAlpha.Begin(boxes[i].texture_close_box.gameObject, 1, 1);
        }

        // This is requested only once the closed texture is in, so the two downloads run one after
        // the other.
        ResourcesDownloader.Download("game_box_2", EResourceType.texture, OnLoadOpenedTexture);
    }

    void OnLoadOpenedTexture(object sender, System.EventArgs e)
    {
        if (this == null) return;
        Texture2D tx = (Texture2D)sender;
        opened_material.mainTexture = tx;
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].texture_open_box.material = opened_material;
            // The open-box textures stay invisible until a box's OnClick sets its alpha to 1.
            boxes[i].texture_open_box.alpha = 0;
        }
    }

    [Obfuscation(Exclude = true)]
    public void OnClickBox(BoxItemController box)
    {
        // The tween serves only as a delay. When it finishes, it calls OnEndTweenClick by name on
        // this object, which hides the window.
        TweenValue tv = TweenValue.Begin(gameObject, 3, 10);
        tv.eventReceiver = gameObject;
        tv.callWhenFinished = "OnEndTweenClick";

        for(int i = 0; i < boxes.Length; i++)
        {
            // Every collider is disabled, the clicked one included, so only one box can ever be
            // picked.
            boxes[i].box_collider.enabled = false;
            // The clicked box is skipped here because it calls ShowBonus(true) itself.
            if (boxes[i] != box)
                boxes[i].ShowBonus(false);
        }
    }

    void GenerateBonuses()
    {
        // Coin rewards scale with the total stake. For example, a bet of 5 on 20 lines gives 100,
        // so the coin boxes hold 400, 800 and 1200.
        float bet = World.player.get_last_bet() * World.player.get_last_bet_lines();
        List<BoxBonus> list = new List<BoxBonus>();
        list.Add(new BoxBonus(EBonusType.coins, bet * 4));
        list.Add(new BoxBonus(EBonusType.coins, bet * 8));
        list.Add(new BoxBonus(EBonusType.coins, bet * 12));
        // The int overload of Random.Range excludes its maximum, so wild and scatter counts fall
        // in 10..50 and gems in 5..15.
        list.Add(new BoxBonus(EBonusType.wild, Random.Range(10, 51)));
        list.Add(new BoxBonus(EBonusType.scatter, Random.Range(10, 51)));
        list.Add(new BoxBonus(EBonusType.gems, Random.Range(5, 16)));
        list = Randomize(list);

        // Six bonuses are built, and box i gets shuffled entry i, so the loop relies on having at
        // most six boxes.
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].Init(list[i]);
        }
    }

    /// <summary>
    /// Shuffles by repeatedly drawing a random index and moving that element to the result. The
    /// list passed in ends up empty.
    /// </summary>
    List<BoxBonus> Randomize(List<BoxBonus> list)
    {
        List<BoxBonus> ret = new List<BoxBonus>();
        while (list.Count > 0)
        {
            int id = Random.Range(0, list.Count);
            ret.Add(list[id]);
            list.RemoveAt(id);
        }
        return ret;
    }

    [Obfuscation(Exclude = true)]
    void OnEndTweenClick()
    {
        window.hide();
    }

	void OnDestroy () {
        // The UITextures drop their materials before the materials are destroyed below.
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].texture_open_box.material = null;
            boxes[i].texture_close_box.material = null;
        }

        // A texture still loading is left in the cache for the next box game.
        if (opened_material.mainTexture != null)
            ResourcesDownloader.Unload(opened_material.mainTexture.name, EResourceType.texture);
        if (closed_material.mainTexture != null)
            ResourcesDownloader.Unload(closed_material.mainTexture.name, EResourceType.texture);
        // These materials were created with new Material in Awake, so they must be destroyed
        // explicitly.
        Destroy(opened_material);
        Destroy(closed_material);
        opened_material = null;
        closed_material = null;
	}
}
