// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms). Local is the
// default platform and the one Google Play Games' stand-in builds on: signing in signs in the local
// player "Player" when the device has internet (the next frame; "social: signed in as Player") and fails
// otherwise. Reported scores are kept in memory, the best one per player and leaderboard; showing the
// leaderboards logs each leaderboard's id and its kept scores, one line each.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_active;

        public static ISocialPlatform Active
        {
            get { return s_active ?? (s_active = new Local()); }
            set { s_active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        long value { get; }
        string userID { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public class Local : ISocialPlatform
    {
        sealed class Player : ILocalUser
        {
            public bool authenticated { get { return s_signedIn; } }
            public string userName { get { return authenticated ? "Player" : string.Empty; } }
            public string id { get { return authenticated ? "1" : string.Empty; } }
            public Texture2D image { get { return null; } }

            public void Authenticate(Action<bool> callback)
            {
                SdkRunner.After(0f, () =>
                {
                    if (!authenticated)
                    {
                        s_signedIn = SdkRunner.Online;
                        Log.Write("social", s_signedIn ? "signed in as Player" : "sign-in failed: no internet");
                    }
                    if (callback != null) callback(s_signedIn);
                });
            }
        }

        sealed class Score : IScore
        {
            public long value { get; set; }
            public string userID { get; set; }
        }

        static readonly Player s_player = new Player();
        static readonly SortedDictionary<string, List<Score>> s_boards = new SortedDictionary<string, List<Score>>();
        static bool s_signedIn;

        /// <summary>The scores kept for a leaderboard, best first (one per player).</summary>
        public static IScore[] KeptScores(string leaderboardID)
        {
            List<Score> list;
            return s_boards.TryGetValue(leaderboardID, out list) ? list.ToArray() : new IScore[0];
        }

        public ILocalUser localUser { get { return s_player; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = s_player.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                List<Score> list;
                if (!s_boards.TryGetValue(board, out list)) s_boards[board] = list = new List<Score>();
                Score kept = list.Find(s => s.userID == s_player.id);
                if (kept == null) list.Add(kept = new Score { userID = s_player.id, value = long.MinValue });
                if (score > kept.value) kept.value = score;
                list.Sort((a, b) => b.value.CompareTo(a.value));
                Log.Write("social", "score " + score + " reported to " + board);
            }
            if (callback != null) callback(ok);
        }

        public void ShowAchievementsUI()
        {
            Log.Write("social", s_player.authenticated ? "achievements shown" : "achievements not shown: not signed in");
        }

        public void ShowLeaderboardUI()
        {
            if (!s_player.authenticated) { Log.Write("social", "leaderboards not shown: not signed in"); return; }
            Log.Write("social", "leaderboards shown");
            foreach (string board in s_boards.Keys) ShowLeaderboard(board);
        }

        /// <summary>Logs one leaderboard: its id, then one line per kept score.</summary>
        protected void ShowLeaderboard(string board)
        {
            IScore[] scores = KeptScores(board);
            Log.Write("social", "leaderboard " + board + (scores.Length == 0 ? ": no scores" : ""));
            for (int i = 0; i < scores.Length; i++)
                Log.Write("social", "  " + (i + 1) + ". " + (scores[i].userID == s_player.id ? "Player" : scores[i].userID) + " " + scores[i].value);
        }
    }
}
