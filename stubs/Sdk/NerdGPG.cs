// Stand-in for the NerdGPG Google Play Games plugin (with the game's leader board id): a test account set by a setting, records the calls.
using System;
using UnityEngine;

public class NerdGPG : MonoBehaviour
{
    public const string coinsLeaderBoard = "leaderboard_coins";

    // Setting: the Google account that signs in (none -> sign-in fails).
    public static string TestAccount = Environment.GetEnvironmentVariable("GPG_TEST_ACCOUNT");

    static NerdGPG instance;
    bool signedIn;

    void Awake() { instance = this; }

    public static NerdGPG Instance() { return instance; }

    public bool isSignedIn() { return signedIn; }

    public void signIn(Action<bool> callback)
    {
        signedIn = !string.IsNullOrEmpty(TestAccount);
        EngineLoop.Report("gpg: sign in " + (signedIn ? TestAccount : "failed"));
        if (callback != null) callback(signedIn);
    }

    public void submitScore(string leaderboardId, long score) { EngineLoop.Report("gpg: submit score " + leaderboardId + " " + score); }

    public void showLeaderBoards(string leaderboardId) { EngineLoop.Report("gpg: show leader board " + leaderboardId); }
}
