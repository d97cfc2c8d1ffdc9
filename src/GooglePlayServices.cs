/*
 * Wraps Unity's Social local user for Google Play Games. Static properties read the login state,
 * user name and avatar. Authenticate builds a client configuration with saved games enabled and
 * activates PlayGamesPlatform as Unity's Social provider. Static events report the login result
 * through OnLoggedIn.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayServices : MonoBehaviour
{
    public static event System.Action onSuccessfullyLoggedIn;
    public static event System.Action onLoginFailed;
    public static event System.Action onSignedOut;

    public Texture2D saveImage;

    private static Dictionary<string, int> leaderboards;
    private static Dictionary<string, int> achievements;

    public static bool isLoggedIn 
    { 
        get 
        {
            // The value comes from whichever Social provider is active, so it reflects Google Play
            // only after Authenticate has called Activate.
            return UnityEngine.Social.localUser.authenticated;
        }
    }

    public static string userName 
    {
        get 
        {
            return UnityEngine.Social.localUser.userName;
        }
    }

    public static Texture2D userIcon 
    {
        get 
        {
            return UnityEngine.Social.localUser.image;
        }
    }

    void Awake() {
    }

    void OnDestroy() {
        // Static events keep their subscribers after this component is gone; clearing them here
        // drops handlers that were added during its lifetime.
        onSuccessfullyLoggedIn = null;
        onSignedOut = null;
    }

    public static void Authenticate(bool auto) {
        var config = new PlayGamesClientConfiguration.Builder()
        .EnableSavedGames()
        .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate makes PlayGamesPlatform the Social.Active implementation that the localUser
        // properties above read.
        PlayGamesPlatform.Activate();
    }

    public static void SubmitScore(int score, string leaderboard) {
    }

    static string ChangeToIOSLeaderBoard(string leaderboard) {
        switch (leaderboard) {

        }
        return leaderboard;
    }

    static string ChangeToIOSAchievement(string achievement) {
        switch (achievement) {

        }
        return achievement;
    }

    static void OnLoggedIn(bool logged) {
        if (logged) 
        {
            // The null checks skip events that have no subscribers; invoking a null delegate would
            // throw.
            if (onSuccessfullyLoggedIn != null)
            {
                onSuccessfullyLoggedIn();
            }
        }
        else 
        {
            if (onLoginFailed != null)
            {
                onLoginFailed();
            }
        }
    }
}
