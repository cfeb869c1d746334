// Stand-in for the Unity engine (no rendering): the UI event system (selection, the UI object under
// the pointer set by the host, which takes the mouse's clicks and wheel) and the pointer event data
// and handler interfaces.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentSystem;

        /// <summary>Created on first use when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (currentSystem == null) currentSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentSystem;
            }
            set { currentSystem = value; }
        }

        static GameObject pointed;

        /// <summary>Host stand-in: whether the pointer is over a UI element.</summary>
        public static bool PointerOverUI { get; set; }

        /// <summary>Host stand-in: the UI object under the pointer (null: none); the pointer is then
        /// over UI.</summary>
        public static GameObject PointerTarget
        {
            get { return pointed; }
            set { pointed = value; PointerOverUI = value != null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        public bool IsPointerOverGameObject() { return PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return PointerOverUI; }

        void OnEnable()
        {
            if (currentSystem == null) currentSystem = this;
        }

        /// <summary>A mouse click and a wheel turn go to the first handler from the object under the
        /// pointer up through its parents.</summary>
        void Update()
        {
            if (this != current || pointed == null) return;
            var data = new PointerEventData(this) { position = Input.mousePosition, scrollDelta = new Vector2(0, Input.GetAxis("Mouse ScrollWheel")) };
            if (Input.GetMouseButtonDown(0)) Handler<IPointerClickHandler>()?.OnPointerClick(data);
            if (data.scrollDelta.y != 0) Handler<IScrollHandler>()?.OnScroll(data);
        }

        static T Handler<T>() where T : class
        {
            for (var t = pointed.transform; !(t is null); t = t.parent)
                if (t.GetComponent<T>() is T handler) return handler;
            return null;
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
