// Stand-in for UnityEngine.EventSystems.EventSystem: the scene's UI input dispatcher; the latest one
// enabled is current.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        protected virtual void OnEnable() { current = this; }
    }
}
