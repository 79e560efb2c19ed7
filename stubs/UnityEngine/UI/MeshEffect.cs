// Stand-in for the engine's UnityEngine.UI mesh pieces: UIVertex, VertexHelper (the vertex and
// index lists a Graphic builds before drawing) and BaseMeshEffect (a component that rewrites them).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>One vertex of a UI mesh.</summary>
    public partial struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector4 uv0;
    }

    /// <summary>The vertices and triangle indices of a UI mesh under construction.</summary>
    public partial class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        /// <summary>Adds a quad (bottom-left, top-left, top-right, bottom-right) as two triangles.</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            m_Indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = m_Vertices.Count;
            m_Vertices.AddRange(verts);
            foreach (int index in indices)
            {
                m_Indices.Add(start + index);
            }
        }

        /// <summary>Writes the triangle list: three vertices per triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in m_Indices)
            {
                stream.Add(m_Vertices[index]);
            }
        }
    }

    /// <summary>A component that rewrites the mesh of the Graphic beside it.</summary>
    public abstract partial class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
