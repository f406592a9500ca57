using UnityEngine;

namespace Zenrovan.Context
{
    /// <summary>
    /// Holds an object that other components share, such as the last checkpoint of a race
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Context Manager")]
    public class ContextManager : ScriptableObject
    {
        public Object Context { get; set; }
    }
}
