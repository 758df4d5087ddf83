// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): event system, pointer data, handler interfaces.
using StubEngine;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start()
        {
        }

        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    // Pointer input is fed by the host (StubEngine.Engine.Tap/Drag/PointerDown...), see EventSystemsHost.cs.
    public partial class EventSystem : UIBehaviour
    {
        public int pixelDragThreshold = 5;

        // The first enabled EventSystem on an active object in the scene, or null.
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in UiGeometry.ActiveObjects())
                {
                    EventSystem es = go.GetComponent<EventSystem>();
                    if (es != null && es.enabled)
                    {
                        return es;
                    }
                }
                return null;
            }
        }
    }

    // The left button or a touch: the only pointer the host has.
    public partial class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
