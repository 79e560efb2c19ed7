// Stand-in for the engine's UnityEngine.CanvasRenderer (the component that draws a UI element);
// it draws nothing.
namespace UnityEngine
{
    public sealed partial class CanvasRenderer : Component
    {
    }
}
