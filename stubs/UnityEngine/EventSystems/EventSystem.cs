// Stand-in for the engine's UnityEngine.EventSystems: UIBehaviour, the EventSystem (current, the UI
// raycast over the Graphics of the scene), the event data and the pointer handler interfaces.
using System.Collections.Generic;
using UnityEngine.UI;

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
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    /// <summary>Base of the UI components: the enable/disable hooks they override.</summary>
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }

        /// <summary>True when the component is enabled on an object active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }

    /// <summary>Data of an event sent by the event system.</summary>
    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    /// <summary>Data of a pointer (touch or mouse) event: its screen position.</summary>
    public partial class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    /// <summary>One hit of a UI raycast.</summary>
    public partial struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// The scene's event system. The first one enabled becomes current. RaycastAll hits every
    /// active raycast-target Graphic whose rect holds the point (seen through its canvas camera, none
    /// for an overlay canvas) and whose parent CanvasGroups block raycasts, topmost first.
    /// </summary>
    public partial class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        protected override void OnDisable()
        {
            if (s_Current == this)
            {
                s_Current = null;
            }
            base.OnDisable();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<Graphic> hits = new List<Graphic>();
            foreach (Graphic graphic in Object.FindObjectsOfType<Graphic>())
            {
                if (graphic.IsActive() && graphic.raycastTarget && GroupsAllow(graphic.transform, group => group.blocksRaycasts)
                    && RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, CanvasCamera(graphic.transform)))
                {
                    hits.Add(graphic);
                }
            }
            hits.Sort((a, b) => CompareDrawOrder(b.transform, a.transform));
            foreach (Graphic graphic in hits)
            {
                raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
            }
        }

        /// <summary>False when an enabled CanvasGroup on the object or above it does not allow it.</summary>
        internal static bool GroupsAllow(Transform transform, System.Func<CanvasGroup, bool> allows)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !allows(group))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>The camera of the nearest canvas above, none for an overlay canvas.</summary>
        internal static Camera CanvasCamera(Transform transform)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null)
                {
                    return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                }
            }
            return null;
        }

        /// <summary>Compares hierarchy order: a later sibling (or a child) is drawn over.</summary>
        private static int CompareDrawOrder(Transform a, Transform b)
        {
            List<int> pathA = SiblingPath(a);
            List<int> pathB = SiblingPath(b);
            for (int i = 0; i < pathA.Count && i < pathB.Count; i++)
            {
                if (pathA[i] != pathB[i])
                {
                    return pathA[i].CompareTo(pathB[i]);
                }
            }
            return pathA.Count.CompareTo(pathB.Count);
        }

        private static List<int> SiblingPath(Transform transform)
        {
            List<int> path = new List<int>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                path.Insert(0, t.GetSiblingIndex());
            }
            return path;
        }
    }
}
