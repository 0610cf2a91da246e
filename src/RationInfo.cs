/// <summary>
/// Pay table of a mark: the line bet multiplier for a run of 1, 2, ... marks.
/// </summary>
public class RationInfo {
    public AnimationInfo win_animation;
    float[] rations;

    public RationInfo(float[] rations, AnimationInfo win_animation) {
        this.rations = rations;
        this.win_animation = win_animation;
    }

    public float GetRation(int deep) {
        return deep >= 1 && deep <= rations.Length ? rations[deep - 1] : 0f;
    }
}
