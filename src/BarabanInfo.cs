using UnityEngine;

/// <summary>
/// One reel: its strip of mark ids (keys of marks_info) and how many marks show at once.
/// </summary>
public class BarabanInfo {
    public int id;
    public int marks_on_screen;
    /// <summary>
    /// The strip as configured, and as it is now with extra marks put in by ReplaceInfo.
    /// </summary>
    internal int[] config_strip;
    internal int[] strip;

    public BarabanInfo(int id, int marks_on_screen, int[] strip) {
        this.id = id;
        this.marks_on_screen = marks_on_screen;
        this.config_strip = strip;
        this.strip = (int[])strip.Clone();
    }

    /// <summary>
    /// count consecutive marks of the strip from a random start, wrapping past the end.
    /// </summary>
    public int[] GetRandomRange(int count) {
        int start = Random.Range(0, strip.Length);
        int[] result = new int[count];
        for (int i = 0; i < count; i++) {
            result[i] = strip[(start + i) % strip.Length];
        }
        return result;
    }
}
