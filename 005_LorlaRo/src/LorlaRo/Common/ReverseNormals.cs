/*
 * On Start, optionally scales a mesh's vertices, optionally turns it inside out, then gives the
 * resulting mesh to a MeshCollider. Scaling runs first because Scale recalculates normals, which
 * would overwrite the negated normals if the flip came before it. Both steps go through
 * MeshFilter.mesh, which in Unity returns this object's own mesh instance, so the shared asset is
 * left as it was.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    [RequireComponent(typeof(MeshFilter))]
    public class ReverseNormals : MonoBehaviour
    {
        public MeshFilter filter;
        public bool reverseNormals = true;
        public bool scale = true;
        public MeshCollider collider;
        /// <summary>
        /// Applied to every axis, e.g. 2 turns vertex (1, 0.5, 0) into (2, 1, 0); 1 leaves
        /// positions unchanged.
        /// </summary>
        public float meshScale = 1;

        /// <summary>
        /// Fills empty references from components on this GameObject when values change in the
        /// editor.
        /// </summary>
        private void OnValidate()
        {
            if(filter == null)
                filter = GetComponent<MeshFilter>();

            if(collider == null)
                collider = GetComponent<MeshCollider>();
        }

        private void Start()
        {
            if(scale)
                Scale(filter);
            
            if(reverseNormals)
                ReverseMeshNormals(filter);

            // The collider takes the final modified mesh, so collisions match the scaled and
            // flipped shape.
            collider.sharedMesh = filter.mesh;
        }

        private void Scale(MeshFilter filter)
        {
            Mesh mesh = filter.mesh;
            Vector3[] vertices = mesh.vertices;
            Vector3[] newVertices = new Vector3[vertices.Length];

            for (int i = 0; i < newVertices.Length; i++)
            {
                Vector3 v = vertices[i];
                v.x = v.x * meshScale;
                v.y = v.y * meshScale;
                v.z = v.z * meshScale;
                newVertices[i] = v;
            }

            mesh.vertices = newVertices;

            // Normals and bounds follow the new positions, so lighting and culling match the
            // resized mesh.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }
        
        private void ReverseMeshNormals(MeshFilter filter)
        {
            Mesh mesh = filter.mesh;

            Vector3[] normals = mesh.normals;
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = -normals[i];
            }

            mesh.normals = normals;

            // Swapping the first two indices of each triangle reverses its winding, e.g. (0, 1, 2)
            // becomes (1, 0, 2), so the inner faces render.
            for (int subMeshIndex = 0; subMeshIndex < mesh.subMeshCount; subMeshIndex ++)
            {
                int[] triangles = mesh.GetTriangles(subMeshIndex);
                for (int i = 0; i < triangles.Length; i += 3)
                {
                    int tri = triangles[i];
                    triangles[i] = triangles[i + 1];
                    triangles[i + 1] = tri;
                }
                mesh.SetTriangles(triangles, subMeshIndex);
            }
        }
    }
}
