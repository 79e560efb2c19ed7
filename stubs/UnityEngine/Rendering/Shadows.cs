// Stand-in for the engine's shadow settings: the enums UnityEngine.ShadowProjection, ShadowResolution and the
// shadow members of UnityEngine.QualitySettings, which keep the values set.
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

    public static class QualitySettings
    {
        public static float shadowDistance { get; set; }
        public static ShadowProjection shadowProjection { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
    }
}
