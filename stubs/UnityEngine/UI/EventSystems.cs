// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem, event data, the pointer/drag handler interfaces, EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
namespace UnityEngine.EventSystems
{
    // UI objects carry a RectTransform in place of their Transform.
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        // The host has no pointer over the UI.
        public bool IsPointerOverGameObject() => false;

        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }

    public enum EventTriggerType { PointerUp = 3, PointerClick = 4 }

    // Runs the callbacks of the entries whose eventID matches the event received.
    public class EventTrigger : MonoBehaviour, IPointerUpHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        /// <summary>
        /// Setting this to null leaves it null here, and Execute then throws. Unity's getter
        /// replaces a null list with a new empty one.
        /// </summary>
        public List<Entry> triggers { get; set; } = new List<Entry>();

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id && entry.callback != null) entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        /// <summary>
        /// This class does not declare IPointerClickHandler, unlike Unity's EventTrigger. So this
        /// method runs only when it is called directly, not when a click is dispatched through the
        /// handler interface.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
    }
}
