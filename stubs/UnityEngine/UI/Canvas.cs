// Stand-in for the engine's UnityEngine.Canvas render settings (how a canvas is drawn and through
// which camera its points are seen) and RenderMode.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed partial class Canvas
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }
    }
}
