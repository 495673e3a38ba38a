// Stand-in for the sign-in service's social platform: sign-in, kept leaderboard and achievement reports, saved games.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        /// <summary>When true, the platform logs what it is asked to do.</summary>
        public static bool DebugLogEnabled { get; set; }

        /// <summary>The one platform; made with a default configuration if InitializeInstance was not called.</summary>
        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        /// <summary>Makes the platform with this configuration; a second call keeps the existing one.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance != null)
            {
                Log("InitializeInstance: already initialized, keeping the current instance");
                return;
            }
            instance = new PlayGamesPlatform(configuration);
        }

        /// <summary>Makes this platform the engine's Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            Log("Activated as Social.Active");
            return Instance;
        }

        readonly LocalUser user;

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            Configuration = configuration;
            user = new LocalUser(this);
            SavedGame = new SavedGameClient(this);
        }

        public PlayGamesClientConfiguration Configuration { get; }
        public ILocalUser localUser => user;
        public ISavedGameClient SavedGame { get; }

        /// <summary>Every achievement report accepted while signed in, in order.</summary>
        public readonly List<(string id, double progress)> ReportedProgress = new List<(string, double)>();
        /// <summary>Every score report accepted while signed in, in order.</summary>
        public readonly List<(string board, long score)> ReportedScores = new List<(string, long)>();

        /// <summary>Signs the local user out (for the host and tests).</summary>
        public void SignOut()
        {
            user.authenticated = false;
            Log("Signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok) ReportedProgress.Add((achievementID, progress));
            Log("ReportProgress " + achievementID + " " + progress + ": " + ok);
            callback?.Invoke(ok);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok) ReportedScores.Add((board, score));
            Log("ReportScore " + board + " " + score + ": " + ok);
            callback?.Invoke(ok);
        }

        public void ShowAchievementsUI() => Debug.Log("[PlayGames] Achievements UI shown");
        public void ShowLeaderboardUI() => Debug.Log("[PlayGames] Leaderboard UI shown");

        internal static void Log(string message)
        {
            if (DebugLogEnabled) Debug.Log("[PlayGames] " + message);
        }

        class LocalUser : ILocalUser
        {
            readonly PlayGamesPlatform platform;
            public LocalUser(PlayGamesPlatform platform) { this.platform = platform; }

            public bool authenticated { get; internal set; }

            /// <summary>Signs in at once and reports success.</summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Log("Authenticated");
                callback?.Invoke(true);
            }
        }
    }
}
