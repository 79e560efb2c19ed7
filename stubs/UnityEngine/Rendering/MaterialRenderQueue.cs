// Stand-in for the engine's UnityEngine.Material.renderQueue: the value is kept (nothing is rendered); -1, the
// engine's "use the shader's queue", until set.
namespace UnityEngine
{
    public partial class Material
    {
        public int renderQueue { get; set; } = -1;
    }
}
