/*
 * Keeps int and float values in parallel key and value lists, serialized to JSON with JsonUtility.
 * Awake loads the text from CloudLoad when that returns non-null, else from PlayerPrefs, and
 * starts empty when the text is empty. Every change calls Save, which writes the whole JSON to
 * PlayerPrefs, flushes it, and passes it to CloudSave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovan
{
    /// <summary>
    /// The game's one save: ints and floats by key, kept as text in PlayerPrefs and written to
    /// Steam cloud storage when cloud saving is on. Read from the cloud when it answers, else from
    /// PlayerPrefs.
    /// </summary>
    public class GameSaveManager : Singleton<GameSaveManager>
    {
        [Serializable]
        private class SaveData
        {
            /// <summary>
            /// intKeys[i] pairs with intValues[i], and the float lists pair the same way.
            /// JsonUtility does not serialize dictionaries, so the pairs are kept as lists. Set and
            /// DeleteKey change both lists of a pair together to keep their indices aligned.
            /// </summary>
            public List<string> intKeys = new List<string>();
            public List<int> intValues = new List<int>();
            public List<string> floatKeys = new List<string>();
            public List<float> floatValues = new List<float>();
        }

        [SerializeField]
        [Tooltip("The PlayerPrefs key and cloud file name of the save")]
        private string saveName = "GameSave";

        private SaveData data;

        protected override void Awake()
        {
            base.Awake();
            // The ?? falls back only on null, so an empty cloud string is used as is and gives an
            // empty save rather than the PlayerPrefs copy.
            string text = SteamClientManager.Instance.CloudLoad(saveName) ?? PlayerPrefs.GetString(saveName, "");
            data = string.IsNullOrEmpty(text) ? new SaveData() : JsonUtility.FromJson<SaveData>(text);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            int i = data.intKeys.IndexOf(key);
            // A missing key returns the default without storing it.
            return i < 0 ? defaultValue : data.intValues[i];
        }

        public float GetFloat(string key, float defaultValue = 0f)
        {
            int i = data.floatKeys.IndexOf(key);
            return i < 0 ? defaultValue : data.floatValues[i];
        }

        public void SetInt(string key, int value)
        {
            Set(data.intKeys, data.intValues, key, value);
        }

        public void SetFloat(string key, float value)
        {
            Set(data.floatKeys, data.floatValues, key, value);
        }

        public void DeleteKey(string key)
        {
            // The same key can exist as both an int and a float, so both lists are checked. The
            // removals are saved once, at the end.
            int i = data.intKeys.IndexOf(key);
            if (i >= 0)
            {
                data.intKeys.RemoveAt(i);
                data.intValues.RemoveAt(i);
            }
            i = data.floatKeys.IndexOf(key);
            if (i >= 0)
            {
                data.floatKeys.RemoveAt(i);
                data.floatValues.RemoveAt(i);
            }
            Save();
        }

        public void DeleteAll()
        {
            data = new SaveData();
            Save();
        }

        private void Set<T>(List<string> keys, List<T> values, string key, T value)
        {
            // IndexOf is a linear search, so each get or set takes time in proportion to the
            // number of keys of that type.
            int i = keys.IndexOf(key);
            if (i < 0)
            {
                keys.Add(key);
                values.Add(value);
            }
            else
            {
                values[i] = value;
            }
            Save();
        }

        private void Save()
        {
            string text = JsonUtility.ToJson(data);
            PlayerPrefs.SetString(saveName, text);
            PlayerPrefs.Save();
            SteamClientManager.Instance.CloudSave(saveName, text);
        }
    }
}
