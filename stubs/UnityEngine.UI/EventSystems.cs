// Stand-in for UnityEngine.EventSystems: the event system that routes UI input (EventSystem.current
// is the last one enabled), its input modules, the event data and the pointer handler interfaces.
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

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        protected override void OnEnable() { _systems.Remove(this); _systems.Add(this); }

        protected override void OnDisable() { _systems.Remove(this); }
    }

    /// <summary>The input that a module reads: the device's, unless a subclass answers otherwise.</summary>
    public class BaseInput : UIBehaviour
    {
        public virtual int touchCount { get { return Input.touchCount; } }
        public virtual Touch GetTouch(int index) { return Input.GetTouch(index); }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public BaseInput inputOverride { get; set; }
        public BaseInput input { get { return inputOverride ?? GetComponent<BaseInput>(); } }
    }

    public class StandaloneInputModule : BaseInputModule { }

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
