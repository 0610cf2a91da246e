public enum WheelWin
{
	scatter = 0, treasury, bonus, crystals, wild, magic_box
}
