/// <summary>
/// Window prefab names; the queue shows lower values first. The skull animation precedes the coin-game loss window, and the
/// new-achievement window, whose closing clears the queue, follows the other post-spin windows.
/// </summary>
public enum EGameWindow
{
	wnd_new_location,
	wnd_extra_marks_present,
	wnd_first_pay,
	wnd_purchase_ok,
	wnd_add_game_mark,
	wnd_bonus_game,
	wnd_bonus_game_box,
	wnd_match3_won,
	wnd_skull_anim_loose,
	wnd_coingame_loose,
	wnd_coingame_risk,
	wnd_anim_popup,
	wnd_new_achievement,
	wnd_free_spins,
	wnd_stop_extra_game,
	wnd_wheel_fortune,
	wnd_win_wheel_fortune,
	wnd_rating_ok,
	wnd_update_gms,
	wnd_add_found,
	wnd_add_found_ios,
	wnd_add_found_wp8_new,
	wnd_extra_pack,
	wnd_shop,
	wnd_shop_wp8,
	wnd_add_gems
}
