// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): sign-in succeeds,
// leaderboards are kept in memory and shown on standard output.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// Keeps the best score reported to each leaderboard id.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get; private set; }

        public ILocalUser localUser { get; } = new LocalUser();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance ??= new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Keeps only the highest score for each board and calls back true at once, unlike the
            // real service, which submits over the network and can report failure.
            best[board] = Math.Max(score, best.GetValueOrDefault(board));
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            Console.WriteLine(board + ": " + best.GetValueOrDefault(board));
        }

        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) => callback(true);
        }
    }
}
