/*
 * Tests the social and save layer: achievements reported from taps and from height, the Steam
 * client's start-up check, progress reports and cloud storage, the game save kept in both
 * PlayerPrefs and the cloud, the editor social platform and the notification schedule.
 * Host.SteamAchievements lists what has been reported so far, and Host.SetSteamCloud switches the
 * account and app cloud settings. Watch subscribes to the log and quit events in its constructor
 * and unsubscribes only on Dispose, so each test that uses it wraps it in a using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using Xunit;
using Zenrovan;
using Object = UnityEngine.Object;

namespace Tests
{
    public class PlatformTests : HostTest
    {
        /// <summary>Collects the log and the quit requests while a test runs.</summary>
        private sealed class Watch : IDisposable
        {
            /// <summary>
            /// Each entry holds the message and its LogType; the stack trace is dropped.
            /// </summary>
            public readonly List<(string text, LogType type)> Logs = new List<(string, LogType)>();
            /// <summary>
            /// Counts the Application.quitting events raised while the watch is subscribed.
            /// </summary>
            public int Quits;

            public Watch()
            {
                Application.logMessageReceived += OnLog;
                Application.quitting += OnQuit;
            }

            private void OnLog(string text, string stack, LogType type) => Logs.Add((text, type));
            private void OnQuit() => Quits++;

            public void Dispose()
            {
                Application.logMessageReceived -= OnLog;
                Application.quitting -= OnQuit;
            }
        }

        [Fact]
        public void AchievementUnlockerReportsAfterRequiredTaps()
        {
            new GameObject("Social").AddComponent<SocialPlatformManager>();
            // With requiredTap at 2, the pointer click below counts as the first tap and
            // OnExternalClick as the second, and only the second reports the achievement.
            AchievementUnlocker unlocker = Add<AchievementUnlocker>(new GameObject(), "achievementID", "ACH_SQUEAK", "requiredTap", 2);

            ExecuteEvents.Execute(unlocker.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            Assert.Empty(Host.SteamAchievements);
            unlocker.OnExternalClick();
            Assert.Equal(new[] { "ACH_SQUEAK" }, Host.SteamAchievements);

            // After a reset the count starts over, so one tap reports nothing. A second tap
            // reports the same achievement again, which gives two entries.
            unlocker.ResetTapCount();
            unlocker.OnExternalClick();
            Assert.Single(Host.SteamAchievements);
            unlocker.OnExternalClick();
            Assert.Equal(2, Host.SteamAchievements.Count);
        }

        [Fact]
        public void BeachBallReportsOnceAtLocalHeight()
        {
            new GameObject("Social").AddComponent<SocialPlatformManager>();
            BeachBall ball = Add<BeachBall>(new GameObject(), "heightRequired", 5f);
            GameObject parent = new GameObject("Parent");
            parent.transform.position = new Vector3(0f, 50f, 0f);
            // The parent sits at y 50, so the ball's world height is far above 5. Nothing being
            // reported at local 4.9 shows that the check reads local height.
            ball.transform.SetParent(parent.transform, false);
            ball.transform.localPosition = new Vector3(0f, 4.9f, 0f);
            Host.Frames(2);
            Assert.Empty(Host.SteamAchievements);

            // At exactly the required height the ball reports once within three frames and then
            // disables itself.
            ball.transform.localPosition = new Vector3(0f, 5f, 0f);
            Host.Frames(3);
            Assert.Equal(new[] { "ACH_GOOD_AIR" }, Host.SteamAchievements);
            Assert.False(ball.enabled);
        }

        [Fact]
        public void StartUpMakesSteamActiveAndLicenceRefuses()
        {
            // The app-id file exists before start-up. Start-up is expected to make the Steam
            // client the active social platform, delete the file, log the licence refusal as an
            // error and request exactly one quit.
            File.WriteAllText("steam_appid.txt", "0");
            using (Watch watch = new Watch())
            {
                new GameObject("Social").AddComponent<SocialPlatformManager>();

                Assert.Same(Object.FindObjectOfType<SteamClientManager>(), Social.Active);
                Assert.False(File.Exists("steam_appid.txt"));
                Assert.Contains(("Not authorized to run the game", LogType.Error), watch.Logs);
                Assert.Equal(1, watch.Quits);
            }
        }

        [Fact]
        public void SteamTriggersAchievementOnlyAtExactly100WhileClientValid()
        {
            SteamClientManager steam = SteamClientManager.Instance;
            List<bool> answers = new List<bool>();
            // A report at 99.9 is expected to answer false and a report at 100 to answer true, and
            // only the 100 report reaches the achievement list.
            steam.ReportProgress("ACH_STOMP", 99.9, answers.Add);
            steam.ReportProgress("ACH_STOMP", 100, answers.Add);
            Assert.Equal(new[] { false, true }, answers);
            Assert.Equal(new[] { "ACH_STOMP" }, Host.SteamAchievements);

            // Once the client's object is destroyed, a report at 100 answers false and adds
            // nothing.
            Object.Destroy(steam.gameObject);
            Host.Frame();
            steam.ReportProgress("ACH_SHOCKER", 100, answers.Add);
            Assert.False(answers[2]);
            Assert.Single(Host.SteamAchievements);
        }

        [Fact]
        public void SteamCloudSavesAndLoadsOnlyWhenEnabled()
        {
            SteamClientManager steam = SteamClientManager.Instance;
            Assert.True(steam.IsCloudSaveEnabled());
            steam.CloudSave("save.txt", "level 3");
            Assert.Equal("level 3", steam.CloudLoad("save.txt"));

            // Each case turns off one of the two switches, account or app. With either one off,
            // loading gives null and saving is dropped, as the load of other.txt shows once both
            // are back on.
            foreach ((bool account, bool app) in new[] { (false, true), (true, false) })
            {
                Host.SetSteamCloud(account, app);
                Assert.False(steam.IsCloudSaveEnabled());
                Assert.Null(steam.CloudLoad("save.txt"));
                steam.CloudSave("other.txt", "x");
            }
            Host.SetSteamCloud(true, true);
            Assert.Null(steam.CloudLoad("other.txt"));

            // After the client is destroyed, cloud saving reports as disabled and loads return
            // null, even with both switches on.
            Object.Destroy(steam.gameObject);
            Host.Frame();
            Assert.False(steam.IsCloudSaveEnabled());
            Assert.Null(steam.CloudLoad("save.txt"));
        }

        [Fact]
        public void GameSaveKeepsValuesInPrefsAndCloud()
        {
            GameSaveManager save = GameSaveManager.Instance;
            // A key that was never set returns the default passed in.
            Assert.Equal(7, save.GetInt("level", 7));
            save.SetInt("level", 4);
            save.SetFloat("time", 12.5f);
            save.SetInt("chapter", 2);
            save.DeleteKey("chapter");
            Assert.Equal(4, save.GetInt("level", 0));
            Assert.Equal(12.5f, save.GetFloat("time", 3600f));
            Assert.Equal(0, save.GetInt("chapter", 0));
            // The whole save is expected to be stored under GameSave, with the same text in
            // PlayerPrefs and in the cloud.
            Assert.Equal(SteamClientManager.Instance.CloudLoad("GameSave"), PlayerPrefs.GetString("GameSave"));

            // With the account cloud off, the 5 reaches only PlayerPrefs, and a new manager reads
            // it from there. With the cloud back on, a new manager reads 4 and 12.5, so the cloud
            // copy wins whenever it is enabled.
            Host.SetSteamCloud(false, true);
            save.SetInt("level", 5);
            Assert.Equal(5, new GameObject().AddComponent<GameSaveManager>().GetInt("level", 0));
            Host.SetSteamCloud(true, true);
            save = new GameObject().AddComponent<GameSaveManager>();
            Assert.Equal(4, save.GetInt("level", 0));
            Assert.Equal(12.5f, save.GetFloat("time", 0f));

            // After both the manager and PlayerPrefs are cleared, a new manager returns the
            // caller's default of -1.
            save.DeleteAll();
            PlayerPrefs.DeleteAll();
            Assert.Equal(-1, new GameObject().AddComponent<GameSaveManager>().GetInt("level", -1));
        }

        [Fact]
        public void SocialPlatformEditorAnswersReportsAndThrowsOtherwise()
        {
            ISocialPlatform editor = new SocialPlatformEditor();
            List<bool> answers = new List<bool>();
            // Reports call back with true and also accept a null callback. Every other member
            // tested here throws NotImplementedException.
            editor.ReportProgress("ACH_STUCK", 10, answers.Add);
            editor.ReportScore(5, "board", answers.Add);
            editor.ReportProgress("ACH_STUCK", 10, null);
            editor.ReportScore(5, "board", null);
            Assert.Equal(new[] { true, true }, answers);

            Assert.Throws<NotImplementedException>(() => editor.localUser);
            Assert.Throws<NotImplementedException>(() => editor.CreateAchievement());
            Assert.Throws<NotImplementedException>(() => editor.LoadAchievements(null));
            Assert.Throws<NotImplementedException>(() => editor.ShowAchievementsUI());
        }

        [Fact]
        public void NotificationManagerSchedulesThreeWeeklyRemindersOnPause()
        {
            using (Watch watch = new Watch())
            {
                NotificationManager manager = new GameObject("Notifications").AddComponent<NotificationManager>();
                // The only log after the first frame is ClearLocalNotifications.
                Host.Frame();
                Assert.Equal(new[] { "ClearLocalNotifications" }, watch.Logs.ConvertAll(l => l.text));

                watch.Logs.Clear();
                // Pausing is expected to schedule three reminders, with ids 1 to 3, at 18:00 today
                // plus 7, 14 and 21 days. Each has the localized title and its own body, and they
                // are logged in that order.
                manager.SendMessage("OnApplicationPause", true);
                DateTime today = DateTime.Today.AddHours(18);
                string[] bodies =
                {
                    "The mirror is waiting for you. Come back and place a few blocks!",
                    "New puzzles are ready to be solved.",
                    "It has been a while. Your levels miss you!"
                };
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal("ScheduleLocalNotification, id: " + (i + 1) + ", fireDate: " + today.AddDays(7 * (i + 1))
                        + ", title: Come back and play, alertBody: " + bodies[i], watch.Logs[i].text);
                }
                Assert.Equal(3, watch.Logs.Count);

                // Resuming logs a clear as the fourth entry.
                manager.SendMessage("OnApplicationPause", false);
                Assert.Equal("ClearLocalNotifications", watch.Logs[3].text);
            }
        }
    }
}
