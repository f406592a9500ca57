using System.Linq;
using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Scriptable object to handle application utilities
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Application Utilities")]
    public class ApplicationUtilities : ScriptableObject
    {
        /// <summary>
        /// Event for when the orientation changes
        /// </summary>
        public static event StateChanged onOrientationChanged = null;

        [Tooltip("If we should auto save rotation changes")]
        [SerializeField]
        [Header("Rotation")]
        private bool saveOrientation = false;

        [Tooltip("All of the orientation settings to allow for this app")]
        [SerializeField]
        private OrientationSetting[] orientationSettings;

        private OrientationSetting currentOrientation = null;

        private const string ORIENTATION_KEY = "SavedOrientation";

        /// <summary>
        /// The first read falls back to the first configured setting, or to a default one when the
        /// array is empty. Locks are applied only at that fallback; later reads return the cached
        /// setting unchanged.
        /// </summary>
        public OrientationSetting CurrentOrientation
        {
            get
            {
                if(currentOrientation == null)
                {
                    if(orientationSettings.Length > 0)
                    {
                        currentOrientation = orientationSettings[0];
                    }
                    else
                    {
                        currentOrientation = new OrientationSetting();
                    }
                    currentOrientation.ApplyLocks();
                }

                return currentOrientation;
            }
        }

        /// <summary>
        /// Open the url Link
        /// </summary>
        /// <param name="url">The url to open</param>
        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }   

        /// <summary>
        /// Toggle the device orientation
        /// </summary>
        public void ToggleDeviceOrientation()
        {
            // NextOrientation writes Screen.orientation itself, so the value saved below is the
            // new orientation.
            CurrentOrientation.NextOrientation(Screen.orientation);

            if(saveOrientation)
            {
                // Stored as the enum's int value; Initialize casts it back.
                PlayerPrefs.SetInt(ORIENTATION_KEY, (int)Screen.orientation);
            }

            if(onOrientationChanged != null)
            {
                onOrientationChanged();
            }
        }

        /// <summary>
        /// Set the new orientation setting to the new value
        /// </summary>
        /// <param name="key">The key reference of the value to update</param>
        public void SetOrientationSetting(string key)
        {
            // An unknown key leaves currentOrientation null, so the next CurrentOrientation read
            // falls back to the first setting. Listeners are notified either way.
            currentOrientation = orientationSettings.FirstOrDefault(setting => setting.key == key);

            if(currentOrientation != null)
            {
                currentOrientation.ApplyLocks();
                // Locks are applied before the mode is forced, so the setting's autorotate flags
                // are in place first.
                Screen.orientation = currentOrientation.mode;
            }

            if(onOrientationChanged != null)
            {
                onOrientationChanged();
            }
        }

        /// <summary>
        /// Set the new orientation setting to the new value and auto lock to its last set mode
        /// </summary>
        /// <param name="key">The key reference of the value to update</param>
        public void AutoLockOrientation(string key)
        {
            currentOrientation = orientationSettings.FirstOrDefault(setting => setting.key == key);

            if(currentOrientation != null)
            {
                currentOrientation.ApplyLocks();
            }

            // Here the mode comes from ApplicationManager's last recorded orientation, not from
            // the setting. It is applied even when no setting matches the key.
            Screen.orientation = ApplicationManager.LastScreenOrientation.ToScreenOrientation();
        }

        /// <summary>
        /// Runs before the first scene loads. It restores whenever the key exists, whatever
        /// saveOrientation holds on any asset.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            if(PlayerPrefs.HasKey(ORIENTATION_KEY))
            {
                Screen.orientation = (ScreenOrientation)PlayerPrefs.GetInt(ORIENTATION_KEY);
            }
        }

        /// <summary>
        /// The different rotation settings
        /// </summary>
        [System.Serializable]
        public class OrientationSetting
        {
            /// <summary>
            /// Matched exactly and case-sensitively by the lookups above. With duplicate keys the
            /// first entry wins.
            /// </summary>
            public string key = "Key";

            public ScreenOrientation mode;

            public bool allowLandscapeLeft;

            public bool allowLandscapeRight;

            public bool allowPortrait;

            public bool allowPortraitUpsideDown;

            /// <summary>
            /// Apply the screen locks
            /// </summary>
            public void ApplyLocks()
            {
                // These flags only take effect while Screen.orientation is AutoRotation.
                Screen.autorotateToLandscapeLeft = allowLandscapeLeft;
                Screen.autorotateToLandscapeRight = allowLandscapeRight;
                Screen.autorotateToPortrait = allowPortrait;
                Screen.autorotateToPortraitUpsideDown = allowPortraitUpsideDown;
            }

            /// <summary>
            /// Find the next rotation to use
            /// </summary>
            /// <param name="currentOrientation">The current screen orientation being used</param>
            public void NextOrientation(ScreenOrientation currentOrientation)
            {
                // Cycles LandscapeLeft, then Portrait, then LandscapeRight, then PortraitUpsideDown,
                // then back to LandscapeLeft. A mode that is not allowed is skipped by recursing as
                // if it were current. Other values, such as AutoRotation, match no case and leave
                // the screen unchanged, as does a setting that allows no mode.
                if(!allowLandscapeLeft && !allowLandscapeRight && !allowPortrait && !allowPortraitUpsideDown)
                {
                    return;
                }

                switch(currentOrientation)
                {
                    case ScreenOrientation.LandscapeLeft:
                        if(allowPortrait)
                        {
                            Screen.orientation = ScreenOrientation.Portrait;
                        }
                        else
                        {
                            NextOrientation(ScreenOrientation.Portrait);
                        }
                        break;
                    case ScreenOrientation.Portrait:
                        if(allowLandscapeRight)
                        {
                            Screen.orientation = ScreenOrientation.LandscapeRight;
                        }
                        else
                        {
                            NextOrientation(ScreenOrientation.LandscapeRight);
                        }
                        break;
                    case ScreenOrientation.LandscapeRight:
                        if(allowPortraitUpsideDown)
                        {
                            Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                        }
                        else
                        {
                            NextOrientation(ScreenOrientation.PortraitUpsideDown);
                        }
                        break;
                    case ScreenOrientation.PortraitUpsideDown:
                        if(allowLandscapeLeft)
                        {
                            Screen.orientation = ScreenOrientation.LandscapeLeft;
                        }
                        else
                        {
                            NextOrientation(ScreenOrientation.LandscapeLeft);
                        }
                        break;
                }
            }
        }
    }
}
