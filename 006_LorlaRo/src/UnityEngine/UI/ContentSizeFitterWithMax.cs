/*
 * Extends Unity's ContentSizeFitter with optional maximum width and height. After the base fitter
 * sizes an axis, a positive maximum combined with MinSize or PreferredSize fit re-applies the
 * layout's min or preferred size, capped at that maximum. A maximum of zero or less, including the
 * default of -1, leaves the base result unchanged.
 */
using System;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [AddComponentMenu("Layout/Content Size Fitter With Max", 141)]
    [ExecuteAlways]
    public class ContentSizeFitterWithMax : ContentSizeFitter
    {
        [NonSerialized]
        private RectTransform m_Rect;

        /// <summary>
        /// Fetches the RectTransform lazily and caches it. The field is not serialized, so after
        /// deserialization it starts null and is fetched again on first use.
        /// </summary>
        private RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null)
                {
                    m_Rect = GetComponent<RectTransform>();
                }
                return m_Rect;
            }
        }

        [SerializeField]
        private float m_MaxWidth = -1f;
        [SerializeField]
        private float m_MaxHeight = -1f;

        public float maxWidth { get => m_MaxWidth; set => m_MaxWidth = value; }
        public float maxHeight { get => m_MaxHeight; set => m_MaxHeight = value; }

        public override void SetLayoutHorizontal()
        {
            base.SetLayoutHorizontal();

            // Example: a preferred width of 500 with maxWidth 300 gives 300, while a preferred
            // width of 200 stays 200. The rectTransform receiver is evaluated before the
            // arguments, which fills m_Rect before the size query reads it.
            if (maxWidth > 0 && horizontalFit == FitMode.MinSize)
                rectTransform.SetSizeWithCurrentAnchors(
                    RectTransform.Axis.Horizontal,
                    Mathf.Min(LayoutUtility.GetMinSize(m_Rect, 0), maxWidth));
            else if (maxWidth > 0 && horizontalFit == FitMode.PreferredSize)
                rectTransform.SetSizeWithCurrentAnchors(
                    RectTransform.Axis.Horizontal,
                    Mathf.Min(LayoutUtility.GetPreferredSize(m_Rect, 0), maxWidth));
        }

        public override void SetLayoutVertical()
        {
            base.SetLayoutVertical();

            if (maxHeight > 0 && verticalFit == FitMode.MinSize)
                rectTransform.SetSizeWithCurrentAnchors(
                    RectTransform.Axis.Vertical,
                    Mathf.Min(LayoutUtility.GetMinSize(m_Rect, 1), maxHeight));
            else if (maxHeight > 0 && verticalFit == FitMode.PreferredSize)
                rectTransform.SetSizeWithCurrentAnchors(
                    RectTransform.Axis.Vertical,
                    Mathf.Min(LayoutUtility.GetPreferredSize(m_Rect, 1), maxHeight));
        }
    }
}
