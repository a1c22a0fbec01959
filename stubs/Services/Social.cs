// Stand-in for Unity's social API (UnityEngine.SocialPlatforms) with its default local platform,
// Game Center's banner switch, and the Play Games sign-in service for Android. No real service is
// reached: the local platform signs the user in, keeps reported scores and achievements in memory,
// answers false to reports made before sign-in, and logs what the Show…UI calls would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        internal static void Reset() { Active = new Local(); GooglePlayGames.PlayGamesPlatform.Reset(); }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    // Declared in UnityEngine itself so that the game's Achievements finds it with the usings it has.
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100;
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    /// <summary>The local platform: scores and achievements live in memory for the run.</summary>
    public class Local : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public ILocalUser localUser => user;
        public void Authenticate(ILocalUser u, Action<bool> callback) => u.Authenticate(callback);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(achievements.Values.Cast<IAchievement>().ToArray());
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                if (!achievements.TryGetValue(achievementID, out var a)) achievements[achievementID] = a = new Achievement { id = achievementID };
                a.percentCompleted = Math.Max(a.percentCompleted, progress);
            }
            callback?.Invoke(user.authenticated);
        }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                if (!scores.TryGetValue(board, out var list)) scores[board] = list = new List<long>();
                list.Add(score);
            }
            callback?.Invoke(user.authenticated);
        }
        /// <summary>The scores reported to a board, best first.</summary>
        public long[] Scores(string board) => scores.TryGetValue(board, out var l) ? l.OrderByDescending(s => s).ToArray() : new long[0];
        public void ShowAchievementsUI() =>
            Debug.Log("[social] achievements: " + string.Join(", ", achievements.Values.Select(a => a.id + " " + a.percentCompleted + "%")));
        public virtual void ShowLeaderboardUI() =>
            Debug.Log("[social] leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value.Max())));
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static bool showsBanner;
        /// <summary>
        /// The flag is only stored; on iOS, the real call decides whether Game Center shows a
        /// banner when an achievement completes.
        /// </summary>
        public static void ShowDefaultAchievementCompletionBanner(bool value) => showsBanner = value;
    }
}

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
    /// <summary>Stand-in for the Play Games service: signs in like the local platform.</summary>
    public class PlayGamesPlatform : UnityEngine.SocialPlatforms.Local
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        internal static void Reset() => instance = null;
        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());
        /// <summary>
        /// The configuration is ignored, and a fresh platform replaces any earlier one, dropping
        /// its stored scores and achievements.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) => instance = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate()
        {
            if (DebugLogEnabled) UnityEngine.Debug.Log("[play games] activated as the social platform");
            UnityEngine.Social.Active = Instance;
            return Instance;
        }
        /// <summary>
        /// This call only logs the board's id, whereas the real call opens that leaderboard's UI.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId) => UnityEngine.Debug.Log("[play games] leaderboard " + leaderboardId);
    }
}
