// Stand-in for the Google Play Games plugin: no Google account here, so nobody is signed in unless a test
// calls PlayGamesPlatform.SignInForTest; the scores and achievements reported are kept for tests to read.
using System;
using System.Collections.Generic;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }
        public string AvatarURL { get; internal set; } = "";

        public void Authenticate(Action<bool> callback)
        {
            if (!authenticated) Logger.w("Authentication failed: no player signed in on this device");
            callback?.Invoke(authenticated);
        }
    }

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { return instance ??= new PlayGamesPlatform(); } }

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();
        public Dictionary<string, long> Scores { get; } = new Dictionary<string, long>();
        public List<string> UnlockedAchievements { get; } = new List<string>();
        public bool LeaderboardUIShown { get; private set; }

        public static PlayGamesPlatform Activate() { return Instance; }

        public static void SignInForTest(string id, string userName, string avatarUrl)
        {
            PlayGamesLocalUser user = Instance.localUser;
            user.AvatarURL = avatarUrl; user.authenticated = true;
        }

        // The board keeps each player's best score.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!SignedIn("ReportScore")) { callback?.Invoke(false); return; }
            Scores[board] = Scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            callback?.Invoke(true);
        }

        // Each report of 100% progress is one unlock entry, so a repeated report shows as a second entry.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!SignedIn("ReportProgress")) { callback?.Invoke(false); return; }
            if (progress >= 100) UnlockedAchievements.Add(achievementID);
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            if (SignedIn("ShowLeaderboardUI")) LeaderboardUIShown = true;
        }

        bool SignedIn(string call)
        {
            if (!localUser.authenticated) Logger.w(call + " can only be called after authentication.");
            return localUser.authenticated;
        }
    }
}

// The namespaces below are imported by the game's scripts; each keeps one small real type.
namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        internal static void w(string msg) { UnityEngine.Debug.LogWarning(" !!! [Play Games Plugin] WARNING: " + msg); }
    }
}

namespace GooglePlayGames.BasicApi { public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly } }
namespace GooglePlayGames.BasicApi.Multiplayer { public interface RealTimeMultiplayerListener { } }
namespace GooglePlayGames.BasicApi.SavedGame { public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged } }
namespace GooglePlayGames.BasicApi.Quests { public enum QuestState { Upcoming, Open, Accepted, Completed, Expired, Failed } }
namespace GooglePlayGames.BasicApi.Events { public enum EventVisibility { Hidden = 1, Revealed = 2 } }
