// Stand-in for the engine's UnityEngine.UI layout: LayoutElement (min/preferred sizes),
// LayoutUtility (the sizes an object asks for, from its enabled layout elements), ContentSizeFitter
// (sizes its own RectTransform to them), LayoutRebuilder (runs the fitters of a subtree now) and
// CanvasScaler (kept as a plain component).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A component telling the layout the sizes it asks for; negative means "no opinion".</summary>
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
    }

    /// <summary>A component that sets RectTransform sizes when the layout is rebuilt.</summary>
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public partial class LayoutElement : UIBehaviour, ILayoutElement
    {
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;

        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
    }

    public static partial class LayoutUtility
    {
        /// <summary>Axis 0 is the width, 1 the height: the largest minimum asked, else 0.</summary>
        public static float GetMinSize(RectTransform rect, int axis)
        {
            return axis == 0
                ? GetLayoutProperty(rect, e => e.minWidth)
                : GetLayoutProperty(rect, e => e.minHeight);
        }

        /// <summary>The largest preferred size asked, never below the minimum size.</summary>
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0
                ? Mathf.Max(GetMinSize(rect, 0), GetLayoutProperty(rect, e => e.preferredWidth))
                : Mathf.Max(GetMinSize(rect, 1), GetLayoutProperty(rect, e => e.preferredHeight));
        }

        private static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property)
        {
            float result = 0f;
            if (rect == null)
            {
                return result;
            }
            foreach (ILayoutElement element in rect.GetComponents<ILayoutElement>())
            {
                Behaviour behaviour = element as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                result = Mathf.Max(result, property(element));
            }
            return result;
        }
    }

    /// <summary>Sizes its own RectTransform on each axis to its min or preferred size.</summary>
    public partial class ContentSizeFitter : UIBehaviour, ILayoutController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

        /// <summary>Enabling the fitter fits its rect at once.</summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        public virtual void SetLayoutHorizontal()
        {
            HandleSelfFittingAlongAxis(0);
        }

        public virtual void SetLayoutVertical()
        {
            HandleSelfFittingAlongAxis(1);
        }

        private void HandleSelfFittingAlongAxis(int axis)
        {
            FitMode fitting = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            RectTransform rect = GetComponent<RectTransform>();
            if (fitting == FitMode.MinSize)
            {
                rect.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetMinSize(rect, axis));
            }
            else if (fitting == FitMode.PreferredSize)
            {
                rect.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, LayoutUtility.GetPreferredSize(rect, axis));
            }
        }
    }

    public partial class LayoutRebuilder
    {
        /// <summary>
        /// Runs the enabled layout controllers of the subtree, parents first: every horizontal
        /// pass, then every vertical one.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            System.Collections.Generic.List<ILayoutController> controllers = new System.Collections.Generic.List<ILayoutController>();
            CollectControllers(layoutRoot, controllers);
            foreach (ILayoutController controller in controllers)
            {
                controller.SetLayoutHorizontal();
            }
            foreach (ILayoutController controller in controllers)
            {
                controller.SetLayoutVertical();
            }
        }

        private static void CollectControllers(Transform transform, System.Collections.Generic.List<ILayoutController> controllers)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (ILayoutController controller in transform.GetComponents<ILayoutController>())
            {
                Behaviour behaviour = controller as Behaviour;
                if (behaviour == null || behaviour.enabled)
                {
                    controllers.Add(controller);
                }
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                CollectControllers(transform.GetChild(i), controllers);
            }
        }
    }

    /// <summary>Scales a canvas to the screen; kept as a plain component.</summary>
    public partial class CanvasScaler : UIBehaviour
    {
    }
}
