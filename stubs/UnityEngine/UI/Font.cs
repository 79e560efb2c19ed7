// Stand-in for the engine's font assets and 3D text: UnityEngine.Font and UnityEngine.TextMesh
// (text and font kept; nothing is drawn).
namespace UnityEngine
{
    public sealed partial class Font : Object
    {
    }

    public sealed partial class TextMesh : Component
    {
        public string text { get; set; }

        public Font font { get; set; }
    }
}
