// Stand-in for the engine's rendering members the builder file loader uses (UnityEngine.Material.mainTextureScale,
// Mesh.uv/triangles): values kept; nothing is drawn.
namespace UnityEngine
{
    public partial class Material
    {
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
    }

    public partial class Mesh
    {
        private Vector2[] meshUv = new Vector2[0];

        public Vector2[] uv
        {
            get { return (Vector2[])meshUv.Clone(); }
            set { meshUv = (Vector2[])value.Clone(); }
        }

        /// <summary>The triangles of the first sub-mesh.</summary>
        public int[] triangles
        {
            get { return GetTriangles(0); }
            set { subMeshCount = 1; SetTriangles(value, 0); }
        }
    }
}
