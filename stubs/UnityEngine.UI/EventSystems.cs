// Stand-in for the Unity engine's event system (UnityEngine.EventSystems). There is no pointer input
// processing: the host or a test says which object was pressed with SetSelectedGameObject.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem last;

        public GameObject currentSelectedGameObject { get; private set; }

        // The first enabled EventSystem on an active object; when there is none, one is made on a new
        // object named "EventSystem".
        public static EventSystem current
        {
            get
            {
                if (last != null && last.enabled && last.gameObject.activeInHierarchy) return last;
                last = null;
                foreach (EventSystem e in FindObjectsOfType<EventSystem>())
                {
                    if (e != null && e.enabled && e.gameObject.activeInHierarchy)
                    {
                        last = e;
                        break;
                    }
                }
                if (last == null) last = new GameObject("EventSystem").AddComponent<EventSystem>();
                return last;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        public EventSystem eventSystem { get; private set; }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
    }
}
