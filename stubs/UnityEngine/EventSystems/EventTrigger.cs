// Stand-in for UnityEngine.EventSystems.EventTrigger (Unity engine, not rebuilt): the entries set in
// the inspector (pointer-down entries: the only event the scenes use) are called when a pointer goes
// down on the object.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour, IPointerDownHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            foreach (Entry entry in triggers)
            {
                entry.callback.Invoke(eventData);
            }
        }
    }
}
