// Stand-in for the engine's font assets: UnityEngine.Font, and the font of a TextMesh (kept; nothing
// is drawn).
namespace UnityEngine
{
    public sealed partial class Font : Object
    {
    }

    public partial class TextMesh
    {
        public Font font { get; set; }
    }
}
