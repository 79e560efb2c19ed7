// Stand-in for the engine's UnityEngine.Camera: its settings kept as state, and the screen/viewport/world
// conversions computed with a pinhole model over Screen.width/height or the target texture.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// This is the whole screen or target width, and the viewport rect is not applied; in
        /// Unity, pixelWidth is the width of the camera's pixel rect.
        /// </summary>
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        float? m_Aspect;
        /// <summary>The screen's (or target's) ratio unless set.</summary>
        public float aspect { get { return m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); } set { m_Aspect = value; } }
        /// <summary>Kept as set; nothing is drawn.</summary>
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> r = new List<Camera>();
                foreach (Object o in Host.FindAll(typeof(Camera), false)) { Camera c = (Camera)o; if (c.enabled) r.Add(c); }
                return r.ToArray();
            }
        }

        Vector2 HalfExtentsAtUnitDepth
        {
            get
            {
                float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(h * aspect, h);
            }
        }

        /// <summary>
        /// Always a perspective mapping from fieldOfView; Unity uses orthographicSize instead for
        /// an orthographic camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtentsAtUnitDepth;
            float d = local.z;
            if (d == 0) d = 1e-6f;
            return new Vector3((local.x / (d * half.x) + 1f) * 0.5f, (local.y / (d * half.y) + 1f) * 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtentsAtUnitDepth;
            float d = position.z;
            Vector3 local = new Vector3((position.x * 2f - 1f) * half.x * d, (position.y * 2f - 1f) * half.y * d, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z); }
        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            Vector3 dir = near - transform.position;
            return new Ray(near, dir);
        }
        public Ray ScreenPointToRay(Vector3 pos) { return ViewportPointToRay(ScreenToViewportPoint(pos)); }
    }
}
