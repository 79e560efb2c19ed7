// Stand-in for the engine's UnityEngine.RectTransformUtility: screen points mapped into a
// RectTransform's local plane (directly for an overlay canvas, through the camera's ray otherwise).
namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        /// <summary>
        /// With no camera the screen point is the world point (overlay canvas); with a camera the
        /// point's ray is cut with the rect's plane. False when the ray misses the plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (cam == null)
            {
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            }
            else
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
                float distance;
                if (!plane.Raycast(ray, out distance))
                {
                    return false;
                }
                world = ray.GetPoint(distance);
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint) && rect.rect.Contains(localPoint);
        }
    }
}
