// Stand-in for the games sign-in and leaderboard service (GooglePlayGames): a local player is signed in
// on the next frame, each leaderboard keeps its best score in memory, and what it is sent or asked to show is printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        readonly Dictionary<string, long> boards = new Dictionary<string, long>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback)
        {
            Host.Later.Add(() =>
            {
                Console.WriteLine("games service: local player signed in");
                callback(true);
            });
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("leaderboard " + board + ": " + score + " posted");
            boards[board] = Math.Max(score, Best(board));
            callback(true);
        }

        long Best(string board) => boards.TryGetValue(board, out long best) ? best : 0;

        public void ShowLeaderboardUI()
        {
            foreach (string board in boards.Keys)
            {
                ShowLeaderboardUI(board);
            }
        }

        public void ShowLeaderboardUI(string board) => Console.WriteLine("leaderboard " + board + ": best " + Best(board));
        public void ShowAchievementsUI() => Console.WriteLine("achievements: none");
    }
}
