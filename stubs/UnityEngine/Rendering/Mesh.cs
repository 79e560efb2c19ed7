// Stand-in for the engine's UnityEngine.Mesh members 005 uses: vertices, normals, sub-mesh
// triangles, bounds and the normals/bounds recomputation.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Mesh
    {
        private Vector3[] meshVertices = new Vector3[0];
        private Vector3[] meshNormals = new Vector3[0];
        private List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            // Any length is kept here, unlike Unity, which rejects a normals array whose length
            // differs from the vertex count.
            set { meshNormals = (Vector3[])value.Clone(); }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value)
                {
                    subMeshes.Add(new int[0]);
                }
                if (value < subMeshes.Count)
                {
                    subMeshes.RemoveRange(value, subMeshes.Count - value);
                }
            }
        }

        public Bounds bounds { get; set; }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            // No index check and no bounds recalculation here, unlike Unity's SetTriangles, which
            // rejects indices past the vertex count and by default recalculates the bounds.
            subMeshes[submesh] = (int[])triangles.Clone();
        }

        /// <summary>Each vertex normal is the normalized sum of the normals of the faces around it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[meshVertices.Length];
            foreach (int[] triangles in subMeshes)
            {
                for (int i = 0; i + 2 < triangles.Length; i += 3)
                {
                    Vector3 a = meshVertices[triangles[i]];
                    Vector3 face = Vector3.Cross(meshVertices[triangles[i + 1]] - a, meshVertices[triangles[i + 2]] - a);
                    sums[triangles[i]] += face;
                    sums[triangles[i + 1]] += face;
                    sums[triangles[i + 2]] += face;
                }
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            meshNormals = sums;
        }

        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds box = new Bounds(meshVertices[0], Vector3.zero);
            foreach (Vector3 vertex in meshVertices)
            {
                box.Encapsulate(vertex);
            }
            bounds = box;
        }
    }
}
