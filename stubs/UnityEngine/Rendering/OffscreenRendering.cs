// Stand-in for the engine's off-screen rendering as 001 uses it: Material.SetVector (kept with the colours,
// a vector and a colour property being the same four floats, so GetColor reads it back), the temporary
// render textures (RenderTexture.GetTemporary / ReleaseTemporary / active), Camera.Render (nothing is drawn)
// and Texture2D.ReadPixels (the read frame stays blank, at the texture's size).
namespace UnityEngine
{
    public partial class Material
    {
        public void SetVector(string name, Vector4 value) { SetColor(name, value); }
    }

    public partial class RenderTexture
    {
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }

        public static void ReleaseTemporary(RenderTexture temp) { if (active == temp) active = null; }
    }

    public partial class Camera
    {
        public void Render() { }
    }

    public partial class Texture2D
    {
        public void ReadPixels(Rect source, int destX, int destY) { }
    }
}
