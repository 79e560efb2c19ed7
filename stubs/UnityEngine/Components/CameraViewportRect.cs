// Stand-in for the engine's UnityEngine.Camera, the member 005 adds: the viewport rect, kept as
// state (nothing is rendered).
namespace UnityEngine
{
    public partial class Camera
    {
        /// <summary>The part of the screen drawn into, in viewport units (0..1).</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }
}
