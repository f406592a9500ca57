/*
 * An asset listing the prefab connections held. Entries compare by reference, and the same
 * connection may appear more than once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovan.Collections.InventorySystem
{
    /// <summary>
    /// The items (prefab connections) the player holds.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Inventory")]
    public class Inventory : ScriptableObject
    {
        [SerializeField][Tooltip("The items held")]
        private List<PrefabConnection> items;

        public void AddItem(PrefabConnection item)
        {
            items.Add(item);
        }

        public void RemoveItem(PrefabConnection item)
        {
            // Removes only the first matching entry, and does nothing when none is held.
            items.Remove(item);
        }

        public bool Contains(PrefabConnection item)
        {
            return items.Contains(item);
        }
    }
}
