// Stand-in for the engine's shadow setting enums (UnityEngine.ShadowProjection, ShadowResolution).
namespace UnityEngine
{
    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }
}
