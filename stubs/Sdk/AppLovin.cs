// Stand-in for the AppLovin Unity plugin: records the calls.
using UnityEngine;

public static class AppLovin
{
    public static void InitializeSdk() { EngineLoop.Report("applovin: init"); }
}
