/// <summary>
/// Game screens; invalid is zero, so a default value means no screen.
/// </summary>
public enum EScreen
{
	invalid, lobby, map_screen, match3, museum, slot_museum, slots, wheel, coins_game
}
