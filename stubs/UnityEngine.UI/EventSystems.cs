// Stand-in for UnityEngine.EventSystems: the event system that routes UI input (EventSystem.current
// is the last one enabled), its input modules, EventTrigger, the event data and the pointer handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { _systems.RemoveAll(s => !s); return _systems.Count > 0 ? _systems[_systems.Count - 1] : null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Only stores the object; Unity's EventSystem also sends deselect to the old selection and
        /// select to the new one, which nothing here does.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        protected override void OnEnable() { _systems.Remove(this); _systems.Add(this); }

        protected override void OnDisable() { _systems.Remove(this); }
    }

    /// <summary>The input that a module reads: the device's, unless a subclass answers otherwise.</summary>
    public class BaseInput : UIBehaviour
    {
        public virtual int touchCount { get { return Input.touchCount; } }
        public virtual Touch GetTouch(int index) { return Input.GetTouch(index); }
        public virtual bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
        public virtual Vector3 mousePosition { get { return Input.mousePosition; } }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public BaseInput inputOverride { get; set; }
        private BaseInput _defaultInput;
        public BaseInput input { get { return inputOverride ? inputOverride : _defaultInput ? _defaultInput : (_defaultInput = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>()); } }
    }

    /// <summary>While its EventSystem is enabled, sends its input's first touch (else the left mouse button) to the
    /// active EventTriggers as pointer down, drag and up.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
        private bool _isPressed;
        private Vector2 _pressPosition, _lastPosition;

        /// <summary>
        /// Unlike Unity's StandaloneInputModule, this casts no rays and never calls the pointer
        /// handler interfaces: every EventTrigger in the scene gets each event wherever the pointer
        /// is, and no click is ever sent.
        /// </summary>
        protected virtual void Update()
        {
            EventSystem system = GetComponent<EventSystem>();
            if (system == null || !system.isActiveAndEnabled) return;
            bool pressed = input.touchCount > 0 || input.GetMouseButton(0);
            Vector2 position = input.touchCount > 0 ? input.GetTouch(0).position : (Vector2)input.mousePosition;
            if (!pressed && !_isPressed) return;
            if (!_isPressed) _pressPosition = position;
            EventTriggerType id = !_isPressed ? EventTriggerType.PointerDown : pressed ? EventTriggerType.Drag : EventTriggerType.PointerUp;
            var data = new PointerEventData(EventSystem.current) { position = position, pressPosition = _pressPosition, delta = position - _lastPosition };
            _isPressed = pressed;
            _lastPosition = position;
            if (id != EventTriggerType.Drag || data.delta != Vector2.zero)
                foreach (EventTrigger trigger in FindObjectsOfType<EventTrigger>()) trigger.Send(id, data);
        }
    }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3, Drag = 5 }

    /// <summary>Calls its entries' callbacks for the pointer events that the input module sends it.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();

        internal void Send(EventTriggerType id, BaseEventData data)
        {
            foreach (Entry entry in triggers) if (entry.eventID == id) entry.callback.Invoke(data);
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}
