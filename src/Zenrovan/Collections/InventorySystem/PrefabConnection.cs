using UnityEngine;

namespace Zenrovan.Collections.InventorySystem
{
    /// <summary>
    /// An inventory item: the prefab it stands for.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Prefab Connection")]
    public class PrefabConnection : ScriptableObject
    {
        [SerializeField][Tooltip("The prefab")]
        private GameObject prefab;

        public GameObject Prefab
        {
            get { return prefab; }
        }
    }
}
