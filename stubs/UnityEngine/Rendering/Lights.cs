// Stand-in for the engine's light members the builder file loader sets (UnityEngine.Light, LightType,
// LightShadows): plain values kept on the component; nothing is lit.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public partial class Light
    {
        public LightType type { get; set; } = LightType.Point;
        public int cullingMask { get; set; } = -1;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public float innerSpotAngle { get; set; } = 21.8f;
        public float shadowBias { get; set; } = 0.05f;
        public LightShadows shadows { get; set; }

        /// <summary>Back to the values a new light has.</summary>
        public void Reset()
        {
            type = LightType.Point;
            color = Color.white;
            intensity = 1f;
            cullingMask = -1;
            range = 10f;
            spotAngle = 30f;
            innerSpotAngle = 21.8f;
            shadowBias = 0.05f;
            shadows = LightShadows.None;
        }
    }
}
