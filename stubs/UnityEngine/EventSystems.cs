// Stand-in for UnityEngine.EventSystems (Unity's UI package): the event system and the pointer handler
// interfaces. There is no screen: the host acts as the pointer with EventSystem.Click / Drag (host API),
// which send the same handler calls the engine's input module would.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public bool dragging { get; set; }
    }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule
    {
        public bool forceModuleActive { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected void OnEnable() { current = this; }

        private static void Send<T>(GameObject go, Action<T> call) where T : IEventSystemHandler
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (T handler in go.GetComponents<T>())
                if (!(handler is Behaviour b) || b.enabled) call(handler);
        }

        /// <summary>Host API: a tap on the object — down, up and click, as the input module sends them.</summary>
        public static void Click(GameObject target)
        {
            var data = new PointerEventData(current) { pointerPress = target, pointerEnter = target };
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            // Only PointerClick entries fire on a tap. In Unity, EventTrigger also gets
            // PointerDown and PointerUp, because it implements those handler interfaces.
            foreach (EventTrigger trigger in target.GetComponents<EventTrigger>()) trigger.Fire(EventTriggerType.PointerClick, data);
        }

        /// <summary>Host API: a drag of the object from one screen point to another, dropped on the target (may be null).</summary>
        public static PointerEventData Drag(GameObject dragged, Vector2 from, Vector2 to, GameObject dropTarget)
        {
            var data = new PointerEventData(current) { position = from, pressPosition = from, pointerDrag = dragged, pointerPress = dragged, pointerEnter = dragged };
            Send<IPointerDownHandler>(dragged, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
            foreach (EventTrigger trigger in dragged.GetComponents<EventTrigger>()) trigger.Fire(EventTriggerType.BeginDrag, data);
            data.dragging = true;
            data.delta = to - from;
            data.position = to;
            data.pointerEnter = dropTarget;
            Send<IDragHandler>(dragged, h => h.OnDrag(data));
            if (dropTarget != null)
            {
                Send<IPointerEnterHandler>(dropTarget, h => h.OnPointerEnter(data));
                // Drop goes only to the target itself. Unity also tries the target's parents until
                // one of them handles it.
                Send<IDropHandler>(dropTarget, h => h.OnDrop(data));
            }
            data.dragging = false;
            Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            foreach (EventTrigger trigger in dragged.GetComponents<EventTrigger>()) trigger.Fire(EventTriggerType.EndDrag, data);
            // Pointer up comes last here. Unity sends pointer up on release, before drop and end
            // drag.
            Send<IPointerUpHandler>(dragged, h => h.OnPointerUp(data));
            return data;
        }

        /// <summary>Host API: the pointer enters the object while pressed (as when tracing over it).</summary>
        public static void Enter(GameObject target, Vector2 position)
        {
            var data = new PointerEventData(current) { position = position, pointerEnter = target };
            Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, BeginDrag, EndDrag }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();

        internal void Fire(EventTriggerType type, BaseEventData data)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == type) e.callback.Invoke(data);
        }
    }
}
