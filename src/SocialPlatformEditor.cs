/*
 * ISocialPlatform whose only working members are ReportProgress and ReportScore, which ignore
 * their arguments and call back with true when given a callback. Every other member, including
 * localUser, both Authenticate overloads and the two UI calls, throws NotImplementedException.
 * Code running on this platform can report achievements and scores but must not query, load,
 * authenticate or show anything.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialPlatformEditor : ISocialPlatform {

    #region SetWithEmptyImplementation

    public ILocalUser localUser {
        get { throw new NotImplementedException(); }
    }

    public void Authenticate(ILocalUser user, Action<bool, string> callback) {
        throw new NotImplementedException();
    }

    public void Authenticate(ILocalUser user, Action<bool> callback) {
        throw new NotImplementedException();
    }

    public IAchievement CreateAchievement() {
        throw new NotImplementedException();
    }

    public ILeaderboard CreateLeaderboard() {
        throw new NotImplementedException();
    }

    public bool GetLoading(ILeaderboard board) {
        throw new NotImplementedException();
    }

    public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) {
        throw new NotImplementedException();
    }

    public void LoadAchievements(Action<IAchievement[]> callback) {
        throw new NotImplementedException();
    }

    public void LoadFriends(ILocalUser user, Action<bool> callback) {
        throw new NotImplementedException();
    }

    public void LoadScores(ILeaderboard board, Action<bool> callback) {
        throw new NotImplementedException();
    }

    public void LoadScores(string leaderboardID, Action<IScore[]> callback) {
        throw new NotImplementedException();
    }

    public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) {
        throw new NotImplementedException();
    }
    #endregion

    #region Implementation

    /// <summary>
    /// The callback runs synchronously, before the method returns, and it reports success whatever
    /// the ID or progress value is. A null callback is simply skipped.
    /// </summary>
    public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
        if (callback != null)
            callback(true);
    }

    public void ReportScore(long score, string board, Action<bool> callback) {
        if (callback != null)
            callback(true);
    }

    /// <summary>
    /// Both UI methods throw, even though they sit in the Implementation region beside the two
    /// working report methods.
    /// </summary>
    public void ShowAchievementsUI() {
        throw new NotImplementedException();
    }

    public void ShowLeaderboardUI() {
        throw new NotImplementedException();
    }
    #endregion
}
