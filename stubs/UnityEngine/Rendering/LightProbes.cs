// Stand-in for the engine's UnityEngine.LightProbes: nothing is lit, so rebuilding the probe
// tetrahedralization after a lighting scene loads has nothing to do.
namespace UnityEngine
{
    public sealed partial class LightProbes : Object
    {
        public static void TetrahedralizeAsync()
        {
        }
    }
}
