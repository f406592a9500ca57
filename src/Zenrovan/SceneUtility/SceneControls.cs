using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenrovan.SceneUtility
{
    /// <summary>
    /// The game's scenes by build index, each with its key/value properties.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Scene Controls")]
    public class SceneControls : ScriptableObject
    {
        [Serializable]
        public class SceneProperty
        {
            [Tooltip("The property's name")]
            public string key;
            [Tooltip("The property's value, as text")]
            public string value;
        }

        [Serializable]
        public class SceneEntry
        {
            [Tooltip("The scene's build index")]
            public int buildIndex;
            [Tooltip("The scene's properties")]
            public List<SceneProperty> properties;
        }

        [SerializeField][Tooltip("The scenes and their properties")]
        private List<SceneEntry> scenes;

        public int CurrentScene
        {
            get { return SceneManager.GetActiveScene().buildIndex; }
        }

        /// <summary>
        /// The scene's property converted to T, or T's default when the scene has none by that key.
        /// </summary>
        public T GetSceneProperty<T>(int scene, string key)
        {
            SceneProperty property = scenes.Where(s => s.buildIndex == scene).SelectMany(s => s.properties).FirstOrDefault(p => p.key == key);
            return property == null ? default(T) : (T)Convert.ChangeType(property.value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
