// Stand-in for the engine's UnityEngine.Profiling namespace: imported by the scripts, none of its
// members is called.
namespace UnityEngine.Profiling
{
    public static partial class Profiler
    {
    }
}
