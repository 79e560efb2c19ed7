// Stand-in for the engine's UnityEngine.ReflectionProbe: keeps its intensity.
namespace UnityEngine
{
    public partial class ReflectionProbe
    {
        public float intensity { get; set; } = 1f;
    }
}
