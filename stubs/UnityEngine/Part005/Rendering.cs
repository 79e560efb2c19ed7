// Stand-in for the engine's rendering components as far as 005 uses them: Material (named
// colour/float properties, `color` being "_Color"), Renderer (its own material copy, shared
// materials, bounds), MeshRenderer, SpriteRenderer, TextMesh, Light and Gizmos. They keep the values
// the scripts set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of the source's shader and properties.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> pair in source.colors)
            {
                colors[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, float> pair in source.floats)
            {
                floats[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>An unset colour reads white, as the default of most shaders.</summary>
        public Color GetColor(string name)
        {
            Color value;
            return colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public partial class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool ownMaterials;
        private Bounds? setBounds;

        public bool enabled { get; set; } = true;

        /// <summary>The first of the shared materials, or null.</summary>
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; ownMaterials = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); ownMaterials = false; }
        }

        /// <summary>
        /// The renderer's own material: the first read copies the shared ones, as the engine
        /// does, so a change touches this renderer alone; an assigned one is taken as its own.
        /// </summary>
        public Material material
        {
            get { return materials.Length > 0 ? shared[0] : null; }
            set { shared = new[] { value }; ownMaterials = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    for (int i = 0; i < shared.Length; i++)
                    {
                        if (shared[i] != null)
                        {
                            shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                        }
                    }
                    ownMaterials = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); ownMaterials = true; }
        }

        /// <summary>As set, otherwise an empty box at the object's position.</summary>
        public Bounds bounds
        {
            get { return setBounds ?? new Bounds(transform.position, Vector3.zero); }
            set { setBounds = value; }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public partial class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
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
