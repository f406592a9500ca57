// Stand-in for UnityEngine.EventSystems.EventTrigger (Unity engine, not rebuilt): the entries set in
// the inspector are called when their event reaches the object.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown = 2
    }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerDown;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == EventTriggerType.PointerDown)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}
