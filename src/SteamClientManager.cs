/*
 * Singleton that starts the Steam client through Facepunch.Steamworks and acts as the game's
 * ISocialPlatform, with cloud save helpers. Awake removes a local steam_appid.txt in builds,
 * checks whether Steam needs a relaunch, creates the client, and checks that it is valid and the
 * user is subscribed; a built game quits at any failed step. Later calls check IsClientValid, so
 * after a failed start, achievement reports return false and cloud loads return null. Only
 * ReportProgress is implemented, and the other ISocialPlatform members throw.
 */
using Zenrovan;
using Facepunch.Steamworks;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SteamClientManager : Singleton<SteamClientManager>, ISocialPlatform {
    // Constants
    private const uint appID = 652880;

    private Facepunch.Steamworks.Client steamClient;

    protected override void Awake() {
        base.Awake();

        DeleteSteamAppID();

        Config.ForUnity(Application.platform.ToString());

        // If RestartIfNecessary returns true, a build quits. In the editor the method only
        // returns, leaving steamClient null so IsClientValid stays false.
        if (Client.RestartIfNecessary(appID)) {
            if (!Application.isEditor) {
                Application.Quit();
            }

            return;
        }

        steamClient = new Client(appID);
        if (!steamClient.IsValid) {
            steamClient.Dispose();
            Debug.LogError("Couldn't init Steam.");
            if (!Application.isEditor) {
                Application.Quit();
            }

            return;
        }

        // A failed subscription check leaves a valid client in place, so in the editor
        // achievements and cloud save still work after this error.
        if (!steamClient.IsSubscribed) {
            Debug.LogError("Not authorized to run the game");
            if (!Application.isEditor) {
                Application.Quit();
            }
            return;
        }
    }

    private bool IsClientValid {
        get { return steamClient != null && steamClient.IsValid; }
    }

    /// <summary>
    /// Runs in builds only. A failed delete is logged, then the file is checked again, and the game
    /// quits if it is still there. Application.Quit does not end Awake, so startup goes on this
    /// frame.
    /// </summary>
    private void DeleteSteamAppID() {
        if (Application.isEditor)
            return;   
		
        if (File.Exists("steam_appid.txt")) {
            try {
                File.Delete("steam_appid.txt");
            }
            catch (Exception ex) {
                Debug.Log(ex.Message);
            }

            // if still exists, then theres something wrong
            if (File.Exists("steam_appid.txt")) {
                Debug.LogError("Cannot delete steam_appid.txt. Quitting...");
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Clearing the field makes IsClientValid false for any call after destruction.
    /// </summary>
    private void OnDestroy() {
        if (steamClient != null) {
            steamClient.Dispose();
            steamClient = null;
        }
    }

    #region CloudSave
    /// <summary>
    /// Requires both the account-level and the app-level cloud setting, and returns false whenever
    /// the client is absent or invalid.
    /// </summary>
    public bool IsCloudSaveEnabled() {
        if (IsClientValid) {
            return steamClient.RemoteStorage.IsCloudEnabledForAccount
                   && steamClient.RemoteStorage.IsCloudEnabledForApp;
        }

        return false;
    }

    /// <summary>
    /// Does nothing when cloud save is off. A null encoding is passed on to RemoteStorage
    /// unchanged.
    /// </summary>
    public void CloudSave(string path, string content, Encoding encoding = null) {
        if (!IsCloudSaveEnabled())
            return;

        steamClient.RemoteStorage.WriteString(path, content, encoding);
    }

    /// <summary>
    /// Returns null when cloud save is off, and otherwise whatever RemoteStorage.ReadString
    /// returns.
    /// </summary>
    public string CloudLoad(string path, Encoding encoding = null) {
        if (!IsCloudSaveEnabled())
            return null;

        return steamClient.RemoteStorage.ReadString(path, encoding);
    }
    #endregion

    #region OnlyImplementUnlockAchievement
    public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Only a progress of exactly 100 triggers the achievement; any other value, or an invalid
    /// client, reports false. The callback runs synchronously with the result.
    /// </summary>
    public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
        bool success = false;

        if (IsClientValid) {
            if (progress == 100) {
                // trigger achievement once
                success = steamClient.Achievements.Trigger(achievementID, true);
            }
        }

        if (callback != null)
            callback(success);
    }

    public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) {
        throw new NotImplementedException();
    }

    public void LoadAchievements(Action<IAchievement[]> callback) {
        throw new NotImplementedException();
    }

    public IAchievement CreateAchievement() {
        throw new NotImplementedException();
    }

    public void ReportScore(long score, string board, Action<bool> callback) {
        throw new NotImplementedException();
    }

    public void LoadScores(string leaderboardID, Action<IScore[]> callback) {
        throw new NotImplementedException();
    }

    public ILeaderboard CreateLeaderboard() {
        throw new NotImplementedException();
    }

    public void ShowAchievementsUI() {
        throw new NotImplementedException();
    }

    public void ShowLeaderboardUI() {
        throw new NotImplementedException();
    }

    public void Authenticate(ILocalUser user, Action<bool> callback) {
        throw new NotImplementedException();
    }

    public void Authenticate(ILocalUser user, Action<bool, string> callback) {
        throw new NotImplementedException();
    }

    public void LoadFriends(ILocalUser user, Action<bool> callback) {
        throw new NotImplementedException();
    }

    public void LoadScores(ILeaderboard board, Action<bool> callback) {
        throw new NotImplementedException();
    }

    public bool GetLoading(ILeaderboard board) {
        throw new NotImplementedException();
    }

    public ILocalUser localUser {
        get { throw new NotImplementedException(); }
    }
    #endregion
}
