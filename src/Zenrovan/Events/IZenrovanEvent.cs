using UnityEngine;

namespace Zenrovan.Events
{
    /// <summary>
    /// A handler of a GlobalEvent.
    /// </summary>
    public interface IZenrovanEvent
    {
        Object Owner { get; }
        void InvokeEvent();
        void InvokeEvent(object value);
    }
}
