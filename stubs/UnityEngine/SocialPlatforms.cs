// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity engine, not rebuilt):
// the active platform is settable and gets the reports; none set, a report fails as unauthenticated.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
    }

    public interface ILocalUser : IUserProfile
    {
    }

    public interface IAchievement
    {
    }

    public interface IAchievementDescription
    {
    }

    public interface IScore
    {
    }

    public interface ILeaderboard
    {
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void Authenticate(ILocalUser user, Action<bool, string> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static Social()
        {
            // Cleared on each Host reset, a hook Unity has no counterpart for.
            Host.Resetting += () => Active = null;
        }

        public static ISocialPlatform Active { get; set; }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // With no platform set this stub logs an error and reports false; Unity's Social
            // instead creates a default platform when none is assigned.
            if (Active == null)
            {
                Debug.LogError("Must authenticate first");
                callback?.Invoke(false);
                return;
            }
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}
