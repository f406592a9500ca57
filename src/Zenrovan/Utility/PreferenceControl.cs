using UnityEngine;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Scriptable object for controlling player preference values
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Preference Control")]
    public class PreferenceControl : ScriptableObject
    {
        /// <summary>
        /// Used only by the int-argument overloads and SetInt. The string overloads take their key
        /// as a parameter instead.
        /// </summary>
        [Tooltip("The current preference we are editing")]
        [SerializeField]
        private string preference;

        [SerializeField]
        private bool useEncryption = false;

        /// <summary>
        /// useGameSaveManager wins over useEncryption in every method.
        /// </summary>
        [SerializeField]
        private bool useGameSaveManager = false;

        /// <summary>
        /// Reset all values
        /// </summary>
        public void Reset()
        {
            // Clears every key in the chosen store, not just preference. With encryption on, this
            // still goes through PlayerPrefs.DeleteAll. The editor sends Reset when the asset is
            // made or reset in the inspector; that deletes nothing.
            if(!Application.isPlaying)
            {
                return;
            }

            if(useGameSaveManager)
            {
                GameSaveManager.Instance.DeleteAll();
            }
            else
            {
                PlayerPrefs.DeleteAll();
            }
        }

        /// <summary>
        /// Set the preference value to 1
        /// </summary>
        /// <param name="preference">The preference to increment</param>
        public void SetTrue(string preference)
        {
            if(useGameSaveManager)
            {
                GameSaveManager.Instance.SetInt(preference, 1);
            }
            else if(useEncryption)
            {
                ZPlayerPrefs.SetInt(preference, 1);
            }
            else
            {
                PlayerPrefs.SetInt(preference, 1);
            }
        }

        /// <summary>
        /// Set the preference value to 0
        /// </summary>
        /// <param name="preference">The preference to increment</param>
        public void SetFalse(string preference)
        {
            if(useGameSaveManager)
            {
                GameSaveManager.Instance.SetInt(preference, 0);
            }
            else if(useEncryption)
            {
                ZPlayerPrefs.SetInt(preference, 0);
            }
            else
            {
                PlayerPrefs.SetInt(preference, 0);
            }
        }

        /// <summary>
        /// Increment the target prefs value by 1
        /// </summary>
        /// <param name="preference">The preference to increment</param>
        public void Increment(string preference)
        {
            if(useGameSaveManager)
            {
                // Read-modify-write: a missing key reads as 0 from PlayerPrefs and
                // GameSaveManager, so the first Increment stores 1. Int arithmetic is unchecked,
                // so int.MaxValue + 1 wraps to int.MinValue.
                GameSaveManager.Instance.SetInt(preference, GameSaveManager.Instance.GetInt(preference, 0) + 1);
            }
            else if(useEncryption)
            {
                ZPlayerPrefs.SetInt(preference, ZPlayerPrefs.GetInt(preference) + 1);
            }
            else
            {
                PlayerPrefs.SetInt(preference, PlayerPrefs.GetInt(preference) + 1);
            }
        }

        /// <summary>
        /// Increment the target prefs value by the target int
        /// </summary>
        /// <param name="amount">The amount to increment by</param>
        public void Increment(int amount)
        {
            // The overload is chosen by argument type: Increment("5") treats the text as a key,
            // while Increment(5) adds 5 to the stored preference.
            if(useGameSaveManager)
            {
                GameSaveManager.Instance.SetInt(preference, GameSaveManager.Instance.GetInt(preference, 0) + amount);
            }
            else if(useEncryption)
            {
                ZPlayerPrefs.SetInt(preference, ZPlayerPrefs.GetInt(preference) + amount);
            }
            else
            {
                PlayerPrefs.SetInt(preference, PlayerPrefs.GetInt(preference) + amount);
            }
        }

        /// <summary>
        /// Deccrement the target prefs value by 1
        /// </summary>
        /// <param name="preference">The preference to increment</param>
        public void Deccrement(string preference)
        {
            // A missing key reads as 0, so decrementing it stores -1; values may go negative.
            if(useGameSaveManager)
            {
                GameSaveManager.Instance.SetInt(preference, GameSaveManager.Instance.GetInt(preference, 0) - 1);
            }
            else if(useEncryption)
            {
                ZPlayerPrefs.SetInt(preference, ZPlayerPrefs.GetInt(preference) - 1);
            }
            else
            {
                PlayerPrefs.SetInt(preference, PlayerPrefs.GetInt(preference) - 1);
            }
        }

        /// <summary>
        /// Deccrement the target prefs value by the target int
        /// </summary>
        /// <param name="amount">The amount to increment by</param>
        public void Deccrement(int amount)
        {
            // A negative amount adds to the value instead of subtracting.
            if(useGameSaveManager)
            {
                GameSaveManager.Instance.SetInt(preference, GameSaveManager.Instance.GetInt(preference, 0) - amount);
            }
            else if(useEncryption)
            {
                ZPlayerPrefs.SetInt(preference, ZPlayerPrefs.GetInt(preference) - amount);
            }
            else
            {
                PlayerPrefs.SetInt(preference, PlayerPrefs.GetInt(preference) - amount);
            }
        }

        /// <summary>
        /// Set an Int value
        /// </summary>
        /// <param name="value">The value to set the preference too</param>
        public void SetInt(int value)
        {
            if(useGameSaveManager)
            {
                GameSaveManager.Instance.SetInt(preference, value);
            }
            else if(useEncryption)
            {
                ZPlayerPrefs.SetInt(preference, value);
            }
            else
            {
                PlayerPrefs.SetInt(preference, value);
            }
        }
    }
}
