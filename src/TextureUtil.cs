/*
 * Extension method that multiplies each pixel's RGB by its alpha in place, so (1, 0.5, 0, 0.5)
 * becomes (0.5, 0.25, 0, 0.5).
 */
using UnityEngine;
using System.Security.Cryptography;

public static class TextureUtil
{
    public static Texture2D PremultiplyAlpha(this Texture2D texture)
    {
        var pixels = texture.GetPixels();

        for (var index = 0; index < pixels.Length; ++index)
        {
            pixels[index] = Premultiply(pixels[index]);
        }
        // SetPixels changes only the CPU copy; callers must call Apply to upload it to the GPU.
        texture.SetPixels(pixels);

        return texture;
    }

    private static Color Premultiply(Color color)
    {
        return new Color(color.r * color.a, color.g * color.a, color.b * color.a, color.a);
    }

}
