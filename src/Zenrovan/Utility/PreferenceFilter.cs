using UnityEngine;
using UnityEngine.Events;

namespace Zenrovan.Utility
{
    /// <summary>
    /// Filter to check prefrences based on their inputs and let you know if you did so via events
    /// </summary>
    public class PreferenceFilter : MonoBehaviour
    {
        /// <summary>
        /// Which check a filter runs depends on the runtime type of value.Value.
        /// </summary>
        [System.Serializable]
        private class Filter
        {
            public string key = "Key";

            [SelectedTypes(typeof(bool), typeof(int), typeof(float), typeof(string))]
            public DynamicValue value;

            public ComparisonMode compareMode;

            /// <summary>
            /// If the filter based against saved peference passes
            /// </summary>
            public bool FilterPass
            {
                get
                {
                    // Bool filters compare the stored int as a bool (nonzero is true) with the value.
                    // A missing key reads as 0, false.
                    if(value.Value is bool)
                    {
                        return value.Compare(PlayerPrefs.GetInt(key) != 0, compareMode);
                    }
                    else if(value.Value is int)
                    {
                        return value.Compare(PlayerPrefs.GetInt(key), compareMode);
                    }
                    else if(value.Value is float)
                    {
                        return value.Compare(PlayerPrefs.GetFloat(key), compareMode);
                    }
                    else if(value.Value is string)
                    {
                        // Exact, case-sensitive match; a missing key reads as an empty string.
                        return PlayerPrefs.GetString(key).Equals(value.Value as string);
                    }
                    // Any other value type, or no value at all, fails the filter.
                    return false;
                }
            }
        }

        [Tooltip("The filters used to check player prefs")]
        [SerializeField]
        private Filter[] filters;

        [Tooltip("Events to invoke when the filer passes")]
        [SerializeField]
        public UnityEvent onPass;

        [Tooltip("Events to invoke when the filer fails")]
        [SerializeField]
        public UnityEvent onFail;

        [Tooltip("If we should check the preference from the awake method")]
        [SerializeField]
        private bool checkOnAwake = true;

        /// <summary>
        /// With checkOnAwake off, CheckFilter must be invoked elsewhere, e.g. from a UnityEvent.
        /// </summary>
        private void Awake()
        {
            if(checkOnAwake)
            {
                CheckFilter();
            }
        }

        /// <summary>
        /// Check the filter against the registered player preferenes found under the key
        /// </summary>
        public void CheckFilter()
        {
            // Every filter must pass. The first failure fires onFail and stops. An empty array
            // fires onPass.
            for(int i = 0; i < filters.Length; i++)
            {
                if(!filters[i].FilterPass)
                {
                    onFail.Invoke();
                    return;
                }
            }

            onPass.Invoke();
        }
    }
}
