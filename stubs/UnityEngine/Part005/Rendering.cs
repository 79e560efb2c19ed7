// Stand-in for the engine's rendering members 005 adds: Renderer.bounds, SpriteRenderer.color,
// TextMesh and Gizmos. They keep the values the scripts set; nothing is drawn.
namespace UnityEngine
{
    public partial class Renderer
    {
        private Bounds? setBounds;

        /// <summary>As set, otherwise an empty box at the object's position.</summary>
        public Bounds bounds
        {
            get { return setBounds ?? new Bounds(transform.position, Vector3.zero); }
            set { setBounds = value; }
        }
    }

    public partial class SpriteRenderer
    {
        public Color color { get; set; } = Color.white;
    }

    public partial class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Editor drawing aids: the stand-in keeps the state and draws nothing.</summary>
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
