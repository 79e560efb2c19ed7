// Stand-in for the geometry of the engine's UnityEngine.Sprite: its mesh vertices (in sprite units),
// triangle indices, texture coordinates and bounds. OverrideGeometry replaces the mesh; the texture
// coordinates then span the vertices' bounds from 0 to 1.
namespace UnityEngine
{
    public sealed partial class Sprite
    {
        private Vector2[] m_Vertices = new Vector2[0];
        private ushort[] m_Triangles = new ushort[0];

        public Vector2[] vertices
        {
            get { return (Vector2[])m_Vertices.Clone(); }
        }

        public ushort[] triangles
        {
            get { return (ushort[])m_Triangles.Clone(); }
        }

        public Bounds bounds
        {
            get
            {
                if (m_Vertices.Length == 0)
                {
                    return new Bounds();
                }
                Bounds result = new Bounds(m_Vertices[0], Vector3.zero);
                foreach (Vector2 vertex in m_Vertices)
                {
                    result.Encapsulate(vertex);
                }
                return result;
            }
        }

        public Vector2[] uv
        {
            get
            {
                Bounds b = bounds;
                Vector2[] result = new Vector2[m_Vertices.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new Vector2(
                        b.size.x > 0f ? (m_Vertices[i].x - b.min.x) / b.size.x : 0f,
                        b.size.y > 0f ? (m_Vertices[i].y - b.min.y) / b.size.y : 0f);
                }
                return result;
            }
        }

        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            m_Vertices = (Vector2[])vertices.Clone();
            m_Triangles = (ushort[])triangles.Clone();
        }
    }
}
