// Stand-in for the engine's Unity.Profiling namespace (profiler markers); nothing is profiled.
namespace Unity.Profiling
{
    public readonly partial struct ProfilerMarker
    {
    }
}
