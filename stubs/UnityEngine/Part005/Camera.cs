// Stand-in for the engine's UnityEngine.Camera as far as 005 uses it: culling mask, clear flags,
// viewport rect, and the projection maths of ScreenPointToRay / ViewportToScreenPoint over the
// screen size the host sets (perspective from fieldOfView and aspect, or orthographic). Nothing
// is rendered.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public partial class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        /// <summary>The part of the screen drawn into, in viewport units (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public float aspect
        {
            get { Rect pixels = pixelRect; return pixels.height > 0f ? pixels.width / pixels.height : 1f; }
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
        }

        /// <summary>The ray from the near plane through the screen point, in world space.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = (position.x - pixels.x) / pixels.width * 2f - 1f;
            float y = (position.y - pixels.y) / pixels.height * 2f - 1f;
            Quaternion rotation = transform.rotation;
            if (orthographic)
            {
                Vector3 origin = transform.position + rotation * new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
                return new Ray(origin, rotation * Vector3.forward);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 direction = rotation * new Vector3(x * tan * aspect, y * tan, 1f);
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }
}
