// Stand-in for the engine's pixel access of UnityEngine.Texture2D as 005 uses it: TextureFormat, the
// sized constructor, GetPixels32 / SetPixels32 / GetPixelBilinear over the texture's own pixel array
// (transparent black until set), Apply (nothing to upload), and EncodeToJPG, a real JPEG of those
// pixels written by the NuGet package BitMiracle.LibJpeg.NET.
using System.IO;
using BitMiracle.LibJpeg;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        BGRA32 = 14
    }

    public partial class Texture2D
    {
        private Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
            format = textureFormat;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        /// <summary>Row by row from the bottom-left, width × height of them.</summary>
        private Color32[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != width * height)
                {
                    pixels = new Color32[width * height];
                }
                return pixels;
            }
        }

        public Color32[] GetPixels32(int miplevel = 0)
        {
            return (Color32[])Pixels.Clone();
        }

        public void SetPixels32(Color32[] colors, int miplevel = 0)
        {
            if (colors.Length != width * height)
            {
                throw new UnityException("SetPixels32 called with invalid number of pixels in the array");
            }
            pixels = (Color32[])colors.Clone();
        }

        /// <summary>The colour at (u, v) in 0..1, blended from the four nearest pixels, the edges clamped.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (width == 0 || height == 0)
            {
                return Color.clear;
            }
            float x = u * width - 0.5f;
            float y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x);
            int y0 = Mathf.FloorToInt(y);
            float fx = x - x0;
            float fy = y - y0;
            Color bottom = Color.Lerp(PixelAt(x0, y0), PixelAt(x0 + 1, y0), fx);
            Color top = Color.Lerp(PixelAt(x0, y0 + 1), PixelAt(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        private Color PixelAt(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return Pixels[y * width + x];
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        /// <summary>The pixels as a baseline JPEG (alpha dropped), quality 1..100.</summary>
        public byte[] EncodeToJPG(int quality = 75)
        {
            Color32[] source = Pixels;
            SampleRow[] rows = new SampleRow[height];
            for (int row = 0; row < height; row++)
            {
                // JPEG rows run from the top; the texture's from the bottom.
                int y = height - 1 - row;
                byte[] samples = new byte[width * 3];
                for (int x = 0; x < width; x++)
                {
                    Color32 pixel = source[y * width + x];
                    samples[x * 3] = pixel.r;
                    samples[x * 3 + 1] = pixel.g;
                    samples[x * 3 + 2] = pixel.b;
                }
                rows[row] = new SampleRow(samples, width, 8, 3);
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new JpegImage(rows, Colorspace.RGB).WriteJpeg(stream, new CompressionParameters { Quality = Mathf.Clamp(quality, 1, 100) });
                return stream.ToArray();
            }
        }
    }
}
