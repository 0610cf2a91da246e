// Stand-in for the game's GoogleAnalytics script (measurement protocol): records the hits.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake() { instance = this; }

    public static void ScreenIsLoaded() { EngineLoop.Report("analytics: screen loaded"); }

    public void TrackItem(string name, string sku, string category, int price)
    {
        EngineLoop.Report("analytics: item " + name + " " + sku + " " + category + " " + price);
    }
}
