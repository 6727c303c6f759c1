// Stand-in for the NativeGallery plug-in (the device's photo gallery): GetImageFromGallery and
// LoadImageAtPath (only what the game's scripts call). There is no gallery here: the user picks no picture.
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public delegate void MediaPickCallback(string path);

    /// <summary>Calls back at once with null (no picture picked).</summary>
    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*")
    {
        Debug.Log("NativeGallery: pick an image (" + mime + "): none picked");
        if (callback != null)
            callback(null);
        return Permission.Granted;
    }

    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true, bool generateMipmaps = true, bool linearColorSpace = false)
    {
        return null;
    }
}

namespace NativeGalleryNamespace
{
    // The plug-in's own namespace, which the game's scripts import; nothing of it is called.
    internal static class NativeGalleryNamespaceAnchor
    {
    }
}
