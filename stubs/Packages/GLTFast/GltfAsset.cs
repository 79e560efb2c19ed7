// Stand-in for glTFast's GltfAssetBase/GltfAsset: reads a .glb/.gltf (URL or file path) with SharpGLTF.Core and
// builds a GameObject per node (name, transform, and a plain MeshFilter/MeshRenderer holding the mesh's positions and
// triangles), converting glTF's right-handed axes to the engine's left-handed ones as glTFast does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SharpGLTF.Schema2;
using UnityEngine;

namespace GLTFast
{
    public abstract class GltfAssetBase : MonoBehaviour
    {
        static readonly HttpClient http = new HttpClient();

        public event Action<float> OnLoadingPercentage;
        public event Action<float> OnLoadBufferPercentage;
        public event Action<float> OnAnimationCurvePercentage;

        /// <summary>Loads the file at url (http(s), file:// or a path) and instantiates its default scene under this object.</summary>
        public virtual async Task<bool> Load(string gltfUrl, IDeferAgent deferAgent = null)
        {
            deferAgent = deferAgent ?? new UninterruptedDeferAgent();
            ModelRoot model;
            try
            {
                byte[] bytes = await ReadAll(gltfUrl, true);
                model = await Task.Run(() => ReadContext.Create(name => new ArraySegment<byte>(ReadAll(Relative(gltfUrl, name), false).GetAwaiter().GetResult()))
                    .ReadSchema2(new MemoryStream(bytes)));
            }
            catch (Exception e)
            {
                Debug.LogError("glTF load of " + gltfUrl + " failed: " + e.Message);
                return false;
            }
            if (this == null)
            {
                return false;
            }

            var scene = model.DefaultScene ?? (model.LogicalScenes.Count > 0 ? model.LogicalScenes[0] : null);
            var nodes = new List<Node>();
            if (scene != null)
            {
                foreach (var root in scene.VisualChildren)
                {
                    Collect(root, nodes);
                }
            }
            var built = new Dictionary<Node, GameObject>();
            var sceneObject = new GameObject(scene != null && !string.IsNullOrEmpty(scene.Name) ? scene.Name : "Scene");
            sceneObject.transform.SetParent(transform, false);
            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                var go = new GameObject(string.IsNullOrEmpty(node.Name) ? "Node-" + node.LogicalIndex : node.Name);
                go.transform.SetParent(node.VisualParent != null ? built[node.VisualParent].transform : sceneObject.transform, false);
                var t = node.LocalTransform.GetDecomposed();
                go.transform.localPosition = new Vector3(-t.Translation.X, t.Translation.Y, t.Translation.Z);
                go.transform.localRotation = new Quaternion(t.Rotation.X, -t.Rotation.Y, -t.Rotation.Z, t.Rotation.W);
                go.transform.localScale = new Vector3(t.Scale.X, t.Scale.Y, t.Scale.Z);
                if (node.Mesh != null)
                {
                    go.AddComponent<MeshFilter>().sharedMesh = BuildMesh(node.Mesh);
                    go.AddComponent<MeshRenderer>();
                }
                built[node] = go;
                OnLoadingPercentage?.Invoke((i + 1f) / nodes.Count);
                await deferAgent.BreakPoint();
                if (this == null)
                {
                    return false;
                }
            }
            var animations = model.LogicalAnimations;
            for (int i = 0; i < animations.Count; i++)
            {
                OnAnimationCurvePercentage?.Invoke((i + 1f) / animations.Count);
            }
            return true;
        }

        static void Collect(Node node, List<Node> into)
        {
            into.Add(node);
            foreach (var child in node.VisualChildren)
            {
                Collect(child, into);
            }
        }

        static UnityEngine.Mesh BuildMesh(SharpGLTF.Schema2.Mesh source)
        {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (var primitive in source.Primitives)
            {
                var positions = primitive.GetVertexAccessor("POSITION");
                if (positions == null)
                {
                    continue;
                }
                int offset = vertices.Count;
                foreach (var p in positions.AsVector3Array())
                {
                    vertices.Add(new Vector3(-p.X, p.Y, p.Z));
                }
                foreach (var (a, b, c) in primitive.GetTriangleIndices())
                {
                    triangles.Add(offset + a);
                    triangles.Add(offset + c);
                    triangles.Add(offset + b);
                }
            }
            var mesh = new UnityEngine.Mesh();
            mesh.name = source.Name;
            mesh.vertices = vertices.ToArray();
            mesh.SetTriangles(triangles.ToArray(), 0);
            mesh.RecalculateBounds();
            return mesh;
        }

        static string Relative(string url, string name)
        {
            if (name.Contains("://"))
            {
                return name;
            }
            int slash = Math.Max(url.LastIndexOf('/'), url.LastIndexOf('\\'));
            return slash < 0 ? name : url.Substring(0, slash + 1) + name;
        }

        async Task<byte[]> ReadAll(string url, bool report)
        {
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                var data = File.ReadAllBytes(path);
                if (report)
                {
                    OnLoadBufferPercentage?.Invoke(1f);
                }
                return data;
            }
            using (var response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                long total = response.Content.Headers.ContentLength ?? -1;
                var buffer = new MemoryStream();
                var chunk = new byte[16384];
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    int read;
                    while ((read = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                    {
                        buffer.Write(chunk, 0, read);
                        if (report && total > 0)
                        {
                            OnLoadBufferPercentage?.Invoke((float)buffer.Length / total);
                        }
                    }
                }
                return buffer.ToArray();
            }
        }
    }

    public class GltfAsset : GltfAssetBase
    {
        public string Url;
        public bool LoadOnStartup = true;

        async void Start()
        {
            if (LoadOnStartup && !string.IsNullOrEmpty(Url))
            {
                await Load(Url);
            }
        }
    }
}
