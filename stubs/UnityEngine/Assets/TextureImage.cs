// Stand-in for the engine's image decoding of UnityEngine.Texture2D (LoadImage) and UnityEngine.Sprite.Create:
// the texture takes its size from the PNG or JPEG header.
using System;

namespace UnityEngine
{
    public partial class Texture2D
    {
        /// <summary>Takes the size from a PNG or JPEG header; false (texture unchanged) for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ReadImageSize(data, out w, out h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        internal static bool ReadImageSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null)
            {
                return false;
            }
            // PNG: signature, then the IHDR chunk with big-endian width and height at bytes 16..23.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return width > 0 && height > 0;
            }
            // JPEG: walk the segments to a start-of-frame marker (C0..CF but C4, C8, CC).
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    public partial class Sprite
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            var sprite = new Sprite();
            sprite.texture = texture;
            return sprite;
        }
    }
}
