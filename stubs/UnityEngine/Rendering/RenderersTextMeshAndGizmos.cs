// Stand-in for the engine's rendering members 005 adds: Renderer.bounds (a mesh renderer's from its
// mesh), SpriteRenderer.color, TextMesh and Gizmos. They keep the values the scripts set; nothing is drawn.
namespace UnityEngine
{
    public partial class Renderer
    {
        private Bounds? setBounds;

        /// <summary>As set, otherwise for a mesh renderer the box enclosing its mesh's bounds carried
        /// through the transform (its eight corners turned into world space); with no mesh, an empty box
        /// at the object's position.</summary>
        public Bounds bounds
        {
            get
            {
                if (setBounds.HasValue)
                {
                    return setBounds.Value;
                }
                MeshFilter filter = this is MeshRenderer ? GetComponent<MeshFilter>() : null;
                if (filter == null || filter.sharedMesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = filter.sharedMesh.bounds;
                return WorldBounds.Box(transform, local.center, local.size);
            }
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
