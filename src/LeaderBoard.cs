/*
 * Static helpers over Unity's Social API backed by the Google Play Games platform for leaderboards
 * and achievements. Each call checks whether the local user is signed in and, if not,
 * authenticates first; the request then goes ahead only on success.
 */
using UnityEngine;

using GooglePlayGames;


public class LeaderBoard : MonoBehaviour {

	public static void AuthenticateToGameCenter(string leaderboardID) {
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
			}
			else
				Debug.Log("Authentication failed");
		});
	}

	public static void ReportScore(long score, string leaderboardID)
	{
		if(Social.localUser.authenticated)
			Social.ReportScore(score, leaderboardID, (bool success) => {});

		else{
			// The score and id are captured by the callback; if sign-in fails, the score is
			// dropped.
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					Social.ReportScore(score, leaderboardID, (bool s) => {});
				}
			});
		}
	}

	public static void ShowLeaderboard(long score, string leaderboardID) {
		if (Social.localUser.authenticated) {
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
		} else {
			AuthenticateToGameCenter (leaderboardID);
		}
	}

	public static void ShowAchievement()
	{
		if (Social.localUser.authenticated) {
			((PlayGamesPlatform)Social.Active).ShowAchievementsUI();

			
		} else {
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
				}
			});
		}
	}



}
