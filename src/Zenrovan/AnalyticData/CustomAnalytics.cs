/*
 * A counter asset: Increment adds the given amount to the serialized count, and a negative amount
 * lowers it.
 */
using UnityEngine;

namespace Zenrovan.AnalyticData
{
    /// <summary>
    /// A counted analytics value.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Custom Analytics")]
    public class CustomAnalytics : ScriptableObject
    {
        [SerializeField][Tooltip("The count so far")]
        private int count;

        public void Increment(int amount)
        {
            count += amount;
        }
    }
}
