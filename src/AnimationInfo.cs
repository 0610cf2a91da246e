/// <summary>
/// Line-win animation of a mark: the sprites of the marks atlas whose names start with
/// sprite_prefix, played at fps frames per second.
/// </summary>
public class AnimationInfo {
    public string sprite_prefix;
    public int fps;

    public AnimationInfo(string sprite_prefix, int fps) {
        this.sprite_prefix = sprite_prefix;
        this.fps = fps;
    }
}
