/*
 * Fills the museum screen with one art texture per earned achievement, named by its one-based
 * index, and shows the bonus those achievements give. on_lobby returns to the lobby.
 */
using UnityEngine;


[System.Reflection.ObfuscationAttribute(Exclude=true)]
public class MuseumController : MonoBehaviour {
	Player m_player;
	public UITexture[] textures;
	public UILabel label_bonus;
	void Start () {
		m_player = World.player;
		int count = m_player.get_achievements_count();
		for(int i=0; i<count; i++) {
			textures[i].pivot = UIWidget.Pivot.Bottom;
			// textures must hold at least as many entries as the player's achievement count. Each
			// texture's SlotTextureLoader loads "museum_art_0" followed by i+1.
			textures[i].GetComponent<SlotTextureLoader>().load_texture_by_name("museum_art_0" + (i+1), true);
		}
		label_bonus.text = Localization.instance.Get("lbl_bonus_count").Replace("&count", GameData.museum_bonus(count).ToString());
	}
	[System.Reflection.ObfuscationAttribute(Exclude=true)]
	public void on_lobby() {
		ScreenManager.load_screen(EScreen.lobby);
	}
}
