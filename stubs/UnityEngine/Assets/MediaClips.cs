// Stand-in for the engine's UnityEngine.AudioClip as a downloaded or bundled asset: a holder of its name and encoded
// bytes (nothing is decoded or played); its length in seconds is read from a WAV header, or estimated from the
// bit rate of an MP3's first frame, else 0.
using System;

namespace UnityEngine
{
    public partial class AudioClip
    {
        internal byte[] encodedBytes;

        internal static AudioClip FromBytes(string name, byte[] data)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.encodedBytes = data;
            return clip;
        }

        public float length
        {
            get
            {
                byte[] b = encodedBytes;
                if (b == null || b.Length < 12)
                {
                    return 0f;
                }
                if (b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F')
                {
                    return WavLength(b);
                }
                return Mp3Length(b);
            }
        }

        private static float WavLength(byte[] b)
        {
            int byteRate = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt " && i + 20 <= b.Length)
                {
                    byteRate = BitConverter.ToInt32(b, i + 16);
                }
                else if (id == "data")
                {
                    return byteRate > 0 ? (float)Math.Min(size, b.Length - i - 8) / byteRate : 0f;
                }
                i += 8 + size + (size & 1);
            }
            return 0f;
        }

        private static readonly int[] Mpeg1Layer3Kbps = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };

        private static float Mp3Length(byte[] b)
        {
            int start = 0;
            // skip an ID3v2 tag: "ID3", version, flags, then a 4-byte syncsafe size
            if (b[0] == 'I' && b[1] == 'D' && b[2] == '3')
            {
                start = 10 + ((b[6] & 0x7F) << 21 | (b[7] & 0x7F) << 14 | (b[8] & 0x7F) << 7 | (b[9] & 0x7F));
            }
            for (int i = start; i + 4 <= b.Length; i++)
            {
                // frame sync, MPEG-1 layer III
                if (b[i] == 0xFF && (b[i + 1] & 0xFE) == 0xFA)
                {
                    int kbps = Mpeg1Layer3Kbps[b[i + 2] >> 4];
                    return kbps > 0 ? (b.Length - i) * 8f / (kbps * 1000f) : 0f;
                }
            }
            return 0f;
        }
    }
}
