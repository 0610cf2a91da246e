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
    int last_start;
    int last_count;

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
        last_start = start;
        last_count = count;
        int[] result = new int[count];
        for (int i = 0; i < count; i++) {
            result[i] = strip[(start + i) % strip.Length];
        }
        return result;
    }

    /// <summary>
    /// Whether strip position pos is one of the last marks_on_screen marks of the last range given,
    /// the marks a spin leaves on screen.
    /// </summary>
    public bool IsShown(int pos) {
        for (int k = 1; k <= marks_on_screen && k <= last_count; k++) {
            if ((last_start + last_count - k) % strip.Length == pos) {
                return true;
            }
        }
        return false;
    }
}
