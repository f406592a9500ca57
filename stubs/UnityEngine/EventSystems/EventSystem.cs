// Stand-in for UnityEngine.EventSystems (Unity engine, not rebuilt): the handler interfaces the
// scripts implement, the event data they read, EventSystem.current and ExecuteEvents.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped; Unity keeps it for currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public MoveDirection moveDir { get; set; }
    }

    public enum MoveDirection
    {
        Left = 0,
        Up = 1,
        Right = 2,
        Down = 3,
        None = 4
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectsOfType<EventSystem>().LastOrDefault();

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Only stores it; Unity also sends deselect to the old object and select to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler => (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler => (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IDropHandler> dropHandler => (h, d) => h.OnDrop((PointerEventData)d);
        public static EventFunction<IMoveHandler> moveHandler => (h, d) => h.OnMove((AxisEventData)d);

        /// <summary>Calls the handler on each enabled component of the object that implements T.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (!target || !target.activeInHierarchy)
            {
                return false;
            }
            T[] handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToArray();
            foreach (T handler in handlers)
            {
                // A throwing handler ends the loop and the exception reaches the caller; Unity
                // logs it and goes on to the next handler.
                functor(handler, eventData);
            }
            return handlers.Length > 0;
        }
    }
}
