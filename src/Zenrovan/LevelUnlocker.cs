/*
 * Tracks level progress and achievements. The highest unlocked level lives in a static cache
 * shared by all instances, where -1 means not yet loaded, and is backed by a saved integer. While
 * enabled, an instance is registered for the finish-level event, and its InvokeEvent runs
 * UnlockLevel. UnlockLevel records the best time, raises the unlocked level when the new level is
 * higher, and reports chapter achievements. When the orientation setting is 1, it also marks the
 * level in a per-chapter bitmask. OnStartLevel should run when a level begins so its duration is
 * measured from there.
 */
using Zenrovan.Events;
using Zenrovan.SceneUtility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace Zenrovan
{
    public class LevelUnlocker : MonoBehaviour, IZenrovanEvent
	{
        private const string LevelUnlockedPrefsKey = "UnlockedLevel";
        private const string ChapterReverseCompletedPrefsKey = "ReverseChapter";
        private const string LevelTimeSpentPrefsKey = "TimeSpentOnLevel";
        /// <summary>
        /// Target total in seconds for the best times of levels 8 to 80, which is 73 levels
        /// averaging about 131.5 seconds each.
        /// </summary>
        private const float AchievementSpeedsterRequirement = 9600.0f;

        private static int UnlockedLevel = -1;

        [SerializeField][Tooltip("Scene controls")]
        private SceneControls sceneControls;

        [SerializeField][Tooltip("The event that is invoked once a level is finished")]
        private GlobalEvent finishLevelEvent;

        /// <summary>
        /// Set by OnStartLevel. If it is never set it stays 0, so the duration counts from the
        /// start of the game.
        /// </summary>
        private float startTime;

        /// <summary>
        /// Gets the unlocked chapter based on the stored number of unlocked levels.
        /// </summary>
        /// <value>The unlocked chapter.</value>
        public static int ChapterUnlocked
		{
			get
			{
				// Eight levels per chapter, so a stored value of 19 gives chapter 2.
				return GetUnlockedLevel() / 8;
			}
		}
		
		/// <summary>
		/// Gets the unlocked level based on the stored unlocked amount.
		/// </summary>
		/// <value>The unlocked level.</value>
		public static int LevelUnlocked
		{
			get
			{
				// Position within that chapter, counting from 1: 19 gives 19 % 8 + 1 = 4, and 16
				// gives 1.
				return (GetUnlockedLevel() % 8) + 1;
			}
		}

        public Object Owner
		{
			get
			{
				return this;
			}
		}

        /// <summary>
        /// Reloads the locked level from save data
        /// </summary>
        public static void ReloadUnlockedLevel()
        {
            // Unlike GetUnlockedLevel, this reads the save even when a value is already cached.
            UnlockedLevel = GameSaveManager.Instance.GetInt(LevelUnlockedPrefsKey, 0);
        }

        /// <summary>
        /// Gets the unlocked level, loading it from save data on first use.
        /// </summary>
        public static int GetUnlockedLevel()
        {
            if (UnlockedLevel < 0)
            //Unlock lazily
            {
                // A missing key reads as 0, so a fresh save reports chapter 0, level 1.
                UnlockedLevel = GameSaveManager.Instance.GetInt(LevelUnlockedPrefsKey, 0);
            }

            return UnlockedLevel;
        }

        /// <summary>
        /// Sets the unlocked level.
        /// </summary>
        /// <param name="level">Level.</param>
        public static void SetUnlockedLevel(int level)
        {
            UnlockedLevel = level;
            // Cache and save are written together so they stay in step.
            GameSaveManager.Instance.SetInt(LevelUnlockedPrefsKey, level);
        }

        /// <summary>
        /// Deletes the unlocked level key from cache.
        /// </summary>
        public static void DeleteUnlockedLevel(bool deleteSave = true)
        {
            // Resetting to -1 makes the next GetUnlockedLevel read the save again; with deleteSave
            // false, that read returns the old value.
            UnlockedLevel = -1;

            if (deleteSave)
            {
                GameSaveManager.Instance.DeleteKey(LevelUnlockedPrefsKey);
            }
        }

        void OnEnable()
		{
			// Registered only while enabled; OnDisable removes the same registration.
			GlobalEvent.RegisterHandler(this, finishLevelEvent);

        }
		
		void OnDisable()
		{
			GlobalEvent.DeregisterHandler(this, finishLevelEvent);

		}

		public void OnStartLevel()
		{
            startTime = Time.time;
        }

        /// <summary>
        /// Unlock a new level
        /// </summary>
        public void UnlockLevel()
        {
            // The level number comes from the active scene's build index, not from the unlocked
            // value.
            int level = sceneControls.GetSceneProperty<int>(SceneManager.GetActiveScene().buildIndex,"LevelNumber");

            // Timing runs on every finish, including replays of already unlocked levels.
            RecordTimeSpent(level);

            // Only a higher level is stored, so replaying an earlier one never lowers progress.
            if (GetUnlockedLevel() < level)
            {
                SetUnlockedLevel(level);

                // Only the highest threshold reached is reported, at 100 percent. For example,
                // level 35 reports chapter 3, and levels below 8 report nothing.
                if (level >= 80)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_GAME.ToString(),100.0, null);
                }
                else if (level >= 72)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_8.ToString(),100.0, null);
                }
                else if (level >= 64)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_7.ToString(),100.0, null);
                }
                else if (level >= 56)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_6.ToString(),100.0, null);
                }
                else if (level >= 48)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_5.ToString(),100.0, null);
                }
                else if (level >= 40)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_4.ToString(),100.0, null);
                }
                else if (level >= 32)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_3.ToString(),100.0, null);
                }
                else if (level >= 24)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_2.ToString(),100.0, null);
                }
                else if (level >= 16)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_CHAPTER_1.ToString(),100.0, null);
                }
                else if (level >= 8)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_COMPLETE_PROLOGUE.ToString(),100.0, null);
                }
            }

            // Read straight from PlayerPrefs, not the save manager, and only the value 1 counts.
            if (PlayerPrefs.GetInt("PrefferedOrientation") == 1)
            {
                Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_UPSIDE_DOWN.ToString(), 100.0, null);

                // Bit index within the chapter: level 35 gives (35 - 1) % 8 = 2, which sets bit
                // value 4.
                int levelNumberInChapter = (level - 1) % 8;

                int chapter = sceneControls.GetSceneProperty<int>(SceneManager.GetActiveScene().buildIndex, "Chapter");

                string prefKey = ChapterReverseCompletedPrefsKey + chapter;

                int reversedLevelsInCahpter = GameSaveManager.Instance.GetInt(prefKey, 0);

                //Or the bit for this level
                reversedLevelsInCahpter |= 1 << levelNumberInChapter;

                //Save it back
                GameSaveManager.Instance.SetInt(prefKey, reversedLevelsInCahpter);

                // 255 has all eight low bits set, meaning every level of this chapter is marked.
                if (reversedLevelsInCahpter == 255)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_INVERSION.ToString(), 100.0, null);

                    bool allChapters = true;

                    // Chapters 1 to 9 are checked, skipping the current one because its mask was
                    // just found full. Any chapter short of 255 ends the loop.
                    for (int i = 1;i <= 9; ++i)
                    {
                        if (i == chapter) //Skip the current chapter
                        {
                            continue;
                        }

                        reversedLevelsInCahpter = GameSaveManager.Instance.GetInt(ChapterReverseCompletedPrefsKey + i, 0);

                        if (reversedLevelsInCahpter != 255)
                        {
                            allChapters = false;
                            break;
                        }
                    }

                    if (allChapters)
                    {
                        Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_REVERSAL_OF_FORTUNE.ToString(), 100.0, null);
                    }
                }
            }

            
        }

        public void InvokeEvent()
        {
            UnlockLevel();
        }

        /// <summary>
        /// The valued form of the event does nothing here.
        /// </summary>
        public void InvokeEvent(object value)
        {
        }

        private void RecordTimeSpent(int level)
        {
            // Seconds since OnStartLevel, in scaled game time.
            float timeSpent = Time.time - startTime;

            string prefKey = LevelTimeSpentPrefsKey + level;

            // A level with no saved time counts as one hour, 3600 seconds.
            float currentBestTime = GameSaveManager.Instance.GetFloat(LevelTimeSpentPrefsKey + level, 60.0f * 60.0f);

            // Only a new record is saved and triggers the total check, so the achievement can fire
            // only on an improving run.
            if (timeSpent < currentBestTime)
            {
                GameSaveManager.Instance.SetFloat(LevelTimeSpentPrefsKey + level, timeSpent);

                float totalBestTime = 0.0f;

                // Unplayed levels add 3600 each, so with three or more of them the total already
                // exceeds 9600.
                for (int i = 8; i <= 80; ++i) //Levels 1-7 don't count
                {
                    totalBestTime += GameSaveManager.Instance.GetFloat(LevelTimeSpentPrefsKey + i, 60.0f * 60.0f);
                }

                if (totalBestTime <= AchievementSpeedsterRequirement)
                {
                    Social.ReportProgress(SocialPlatformManager.AchievementID.ACH_PUZZLE_SPEEDSTER.ToString(), 100.0, null);
                }  
            }          
        }

        private void CountNumberOfInverseLevelsCompleted()
        {
            // Counts the set bits among the low eight of each chapter mask for chapters 1 to 9 and
            // logs the sum. A mask of 255 adds 8, and a mask of 5 adds 2.
            int sum = 0;

            for (int i = 1; i <= 9; ++i)
            {
                int reversedLevelsInChapter = GameSaveManager.Instance.GetInt(ChapterReverseCompletedPrefsKey + i, 0);

                for (int j = 0; j < 8; ++j)
                {
                    if ((reversedLevelsInChapter & (1 << j)) != 0)
                    {
                        ++sum;
                    }
                }
            }

            Debug.Log("CountNumberOfInverseLevelsCompleted: " + sum);
        }
    }
}
