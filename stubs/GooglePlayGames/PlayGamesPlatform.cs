// Stand-in of the Google Play Games plug-in: the platform behind UnityEngine.Social, with no account on this machine.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Sign-in answers false unless a test sets <see cref="TestAccount"/>; reported scores are kept
    /// in <see cref="Scores"/> (leaderboard id to the last score reported while signed in).
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static string TestAccount = null;
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        static PlayGamesPlatform instance;
        readonly PlayGamesUser user = new PlayGamesUser();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        /// <summary>Makes this platform the one behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void SignOut()
        {
            user.SignOut();
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok) Scores[board] = score;
            Debug.Log("PlayGames: score " + score + " for " + board + (ok ? " reported" : " not reported (signed out)"));
            if (callback != null) callback(ok);
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("PlayGames: show all leaderboards");
        }

        public void ShowLeaderboardUI(string board)
        {
            Debug.Log("PlayGames: show leaderboard " + board);
        }

        class PlayGamesUser : ILocalUser
        {
            string name;

            public bool authenticated { get { return name != null; } }
            public string userName { get { return name ?? string.Empty; } }
            public string id { get { return name ?? string.Empty; } }

            public void Authenticate(Action<bool> callback)
            {
                name = TestAccount;
                Debug.Log(name != null ? "PlayGames: signed in as " + name : "PlayGames: sign-in failed, no account");
                if (callback != null) callback(name != null);
            }

            public void SignOut()
            {
                name = null;
            }
        }
    }
}
