/*
 * Makes resized or reformatted copies of Texture2D objects and shrinks encoded images to a maximum
 * side length. ScaleTexture samples the source bilinearly into a new texture, and
 * ScaleTextureCoroutine does the same in slices across frames while reporting progress.
 * ResizeImageBytes and ResizeImage call ScaleTexture when either side exceeds the limit. Results
 * come back through ref parameters or a callback.
 */
using System;
using System.Collections;
using UnityEngine;
using static UnityEngine.Object;

namespace LorlaRo.Common
{
    public static class Textures
    {
        /// <summary>
        ///Caution when apply to almost every GraphicFormat that doesn't support these colors 
        /// in to a non compatible texture2D it will result in black. raw format does work.
        /// </summary>
        public static void ChangeFormat( this Texture2D oldTexture, TextureFormat newFormat, ref Texture2D newTexture, bool apply = false)
        {
            // Width and height come from the source because SetPixels32 needs an array of matching
            // size, and Apply runs only when asked.
            newTexture = new Texture2D(oldTexture.width, oldTexture.height, newFormat, mipChain: false);

            newTexture
                .SetPixels32(oldTexture.GetPixels32());
            if (apply)
                newTexture.Apply();
        }

        public static void ScaleTexture(this Texture2D source, int targetWidth, int targetHeight,ref Texture2D newTexture,TextureFormat newFormat, bool apply = false)
        {
            // The texture is created with a mip chain but only level 0 is filled; the other levels
            // are rebuilt only when Apply runs.
            newTexture = new Texture2D(targetWidth, targetHeight, newFormat, mipChain:true);

            // Reading level 0 back only supplies an array of the right length to fill.
            var rPixels = newTexture.GetPixels32(0);

            float incX = (1.0f / targetWidth);
            float incY = (1.0f / targetHeight);

            for (int px = 0; px < rPixels.Length; px++)
            {
                // Index px maps to column px % width and row px / width, sampled at normalized
                // coordinates; in a 4x4 target, index 6 samples u = 0.5 and v = 0.25. The source
                // must be CPU-readable for GetPixelBilinear.
                rPixels[px] = (Color32)source.GetPixelBilinear(incX * (px % targetWidth), incY * Mathf.Floor(px / targetWidth));
            }

            newTexture.SetPixels32(rPixels, 0);
            if (apply)
                newTexture.Apply();

        }

        public static IEnumerator ScaleTextureCoroutine(this Texture2D source, int targetWidth, int targetHeight, Action<Texture2D> textureCallback, TextureFormat newFormat, Action<float> loadingProgress,bool apply = false)
        {
            var newTexture = new Texture2D(targetWidth, targetHeight, newFormat, mipChain: true);

            var rPixels = newTexture.GetPixels32(0);

            float incX = (1.0f / targetWidth);
            float incY = (1.0f / targetHeight);

            int rPixelsLength = rPixels.Length;
            for (int px = 0; px < rPixels.Length; px++)
            {
                rPixels[px] = (Color32)source.GetPixelBilinear(incX * (px % targetWidth), incY * Mathf.Floor(px / targetWidth));

                // Every 4,096 pixels, starting at pixel 0, it reports progress below 1 and waits a
                // frame; a 256x256 target pauses 16 times.
                if (px % 4096 == 0)
                {
                    loadingProgress?.Invoke((float)px / rPixelsLength);
                    yield return null;
                }
            }

            newTexture.SetPixels32(rPixels, 0);
            yield return null;

            if (apply)
                newTexture.Apply();
            yield return null;

            // The texture is handed over only after the loop and the last frame waits, so a
            // coroutine stopped early never calls back.
            textureCallback?.Invoke(newTexture);
        }


        /// <summary>
        /// Encode and Resize the texture2D if it has a size higher than <paramref name="maxImageSize"/>
        /// </summary>
        /// <param name="bytes"></param>
        public static void ResizeImageBytes (ref byte[] bytes, float maxImageSize)
        {
            Texture2D texture2D = new Texture2D(2, 2);
            Texture2D texture2DS = new Texture2D(2, 2);

            // LoadImage resizes the placeholder to the decoded image; if decoding fails, bytes are
            // left as they were.
            if (texture2D.LoadImage(bytes))
            {
                // Uses the smaller of the two ratios when the width is too large, otherwise the height ratio.
                // For example, 4000x3000 with a max of 1000 gives a scale of 0.25 and a size of
                // 1000x750.
                if (texture2D.width > maxImageSize || texture2D.height > maxImageSize)
                {
                    float newScale = 0;

                    if (texture2D.width > maxImageSize)
                    {
                        newScale = Mathf.Min(maxImageSize / texture2D.width, maxImageSize / texture2D.height);
                    }
                    else
                    {
                        newScale = maxImageSize / texture2D.height;
                    }
                    texture2D.ScaleTexture((int)(texture2D.width * newScale), (int)(texture2D.height * newScale), ref texture2DS, TextureFormat.RGBA32, true);
                    Destroy(texture2D);

                    texture2D = texture2DS;
                }

                // The result is always re-encoded as JPG, even when no resizing was needed.
                bytes = texture2D.EncodeToJPG();

                Destroy(texture2D);
                texture2DS = null;
            }

            Destroy(texture2D);
            texture2D = null;
        }

        /// <summary>
        /// Resize the texture2D if it has a size higher than <paramref name="maxImageSize"/>
        /// </summary>
        /// <param name="texture2D"></param>
        public static void ResizeImage(ref Texture2D texture2D, float maxImageSize)
        {
            Texture2D texture2DS = new Texture2D(2, 2);

            // The caller's reference is replaced only when a side exceeds the limit, and the
            // original is not destroyed here. For example, 800x2000 with a limit of 1000 takes the
            // height branch, scale 0.5, giving 400x1000.
            if (texture2D.width > maxImageSize || texture2D.height > maxImageSize)
            {
                float newScale = 0;

                if (texture2D.width > maxImageSize)
                {
                    newScale = Mathf.Min(maxImageSize / texture2D.width, maxImageSize / texture2D.height);
                }
                else
                {
                    newScale = maxImageSize / texture2D.height;
                }
                texture2D.ScaleTexture((int)(texture2D.width * newScale), (int)(texture2D.height * newScale), ref texture2DS, TextureFormat.RGBA32,true);

                texture2D = texture2DS;
            }

            texture2DS = null;
        }
    }
}
