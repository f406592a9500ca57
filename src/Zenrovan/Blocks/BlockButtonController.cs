/*
 * A UI button that, on confirm, takes its prefab connection out of the inventory asset and
 * instantiates the prefab. It then calls OnSpawn on every active ISpawnable in the new object and
 * its children. Enabled buttons sit in a shared static list, so GetNextAvailableBlockButton can
 * return the first one whose item is still held.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenrovan.Collections.InventorySystem;
using Zenrovan.Events;
using Zenrovan.UserInput;

namespace Zenrovan
{
    /// <summary>
    /// A button that spawns its block from the inventory when confirmed.
    /// </summary>
    public class BlockButtonController : MonoBehaviour, IConfirmButtonHandler
    {
        /// <summary>
        /// Shared by all instances; OnEnable and OnDisable keep it to enabled buttons, in the order
        /// they were enabled.
        /// </summary>
        private static readonly List<BlockButtonController> buttons = new List<BlockButtonController>();

        [SerializeField][Tooltip("The inventory the block is taken from")]
        private Inventory inventory;
        [SerializeField][Tooltip("The block this button spawns")]
        private PrefabConnection prefabConnection;

        private void OnEnable()
        {
            buttons.Add(this);
        }

        private void OnDisable()
        {
            buttons.Remove(this);
        }

        public void OnConfirmButton(BaseEventData eventData)
        {
            // A button whose item is used up does nothing.
            if (!inventory.Contains(prefabConnection))
            {
                return;
            }
            // List.Remove takes out one matching entry, so a connection listed twice can be spent
            // twice.
            inventory.RemoveItem(prefabConnection);
            GameObject block = Instantiate(prefabConnection.Prefab);
            foreach (ISpawnable spawnable in block.GetComponentsInChildren<ISpawnable>())
            {
                spawnable.OnSpawn();
            }
        }

        /// <summary>
        /// The first enabled button whose block is still in its inventory, or null.
        /// </summary>
        public static BlockButtonController GetNextAvailableBlockButton(bool diagonal = false)
        {
            return buttons.FirstOrDefault(b => b != null && b.inventory.Contains(b.prefabConnection));
        }
    }
}
