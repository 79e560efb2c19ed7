// Stand-in for the Battlehub.SplineEditor package's Spline component: a cubic Bezier spline
// through control points in the component's local space (3 points per segment plus the first).
using UnityEngine;

namespace Battlehub.SplineEditor
{
    /// <summary>A Bezier spline; GetPoint(t) walks it from t = 0 to t = 1 in world space.</summary>
    public partial class Spline : MonoBehaviour
    {
        /// <summary>Control points in local space: P0, then (handle, handle, point) per segment.</summary>
        public Vector3[] m_controlPoints = new Vector3[0];

        public int SegmentsCount
        {
            get { return m_controlPoints.Length < 4 ? 0 : (m_controlPoints.Length - 1) / 3; }
        }

        public Vector3 GetPoint(float t)
        {
            if (m_controlPoints.Length == 0)
                return transform.position;
            if (SegmentsCount == 0)
                return transform.TransformPoint(m_controlPoints[0]);
            t = Mathf.Clamp01(t) * SegmentsCount;
            int segment = Mathf.Min((int)t, SegmentsCount - 1);
            float u = t - segment;
            int i = segment * 3;
            float v = 1f - u;
            Vector3 p = v * v * v * m_controlPoints[i]
                + 3f * v * v * u * m_controlPoints[i + 1]
                + 3f * v * u * u * m_controlPoints[i + 2]
                + u * u * u * m_controlPoints[i + 3];
            return transform.TransformPoint(p);
        }
    }
}
