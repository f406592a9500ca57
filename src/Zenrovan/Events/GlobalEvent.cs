/*
 * Each GlobalEvent asset keys a static list of handlers. RegisterHandler and DeregisterHandler
 * edit that list, and InvokeGlobal calls InvokeEvent on each handler in registration order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenrovan.Events
{
    /// <summary>
    /// An event asset: InvokeGlobal calls every handler registered for it.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Global Event")]
    public class GlobalEvent : ScriptableObject
    {
        /// <summary>
        /// Static, so registrations are shared across all assets and outlive any one object. A
        /// handler registered twice is called twice, and one deregistration removes only one entry.
        /// </summary>
        private static readonly Dictionary<GlobalEvent, List<IZenrovanEvent>> handlers = new Dictionary<GlobalEvent, List<IZenrovanEvent>>();

        public static void RegisterHandler(IZenrovanEvent handler, GlobalEvent globalEvent)
        {
            if (!handlers.TryGetValue(globalEvent, out List<IZenrovanEvent> list))
            {
                handlers[globalEvent] = list = new List<IZenrovanEvent>();
            }
            list.Add(handler);
        }

        public static void DeregisterHandler(IZenrovanEvent handler, GlobalEvent globalEvent)
        {
            if (handlers.TryGetValue(globalEvent, out List<IZenrovanEvent> list))
            {
                list.Remove(handler);
            }
        }

        public void InvokeGlobal()
        {
            if (handlers.TryGetValue(this, out List<IZenrovanEvent> list))
            {
                // The loop walks a copy, so a handler may register or deregister during the call
                // without breaking it; such changes take effect on the next invoke.
                foreach (IZenrovanEvent handler in list.ToList())
                {
                    handler.InvokeEvent();
                }
            }
        }
    }
}
