/*
 * Static image helpers that load sprites from disk, from Resources or over HTTP, copy image files,
 * make CPU-readable copies of textures and write PNG or raw bytes to disk. The coroutines have no
 * host of their own, so the caller must start them on a MonoBehaviour. GetImageFromURL hands the
 * sprite to a callback only on success. DownloadImage clears a ProceduralImage, fills it with the
 * new sprite if it is still active, and saves the downloaded bytes through the private SaveImage.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.UI;
using System;
using UnityEngine.UI.ProceduralImage;


public class ImagePersistor
{
    public static Sprite GetSpriteFromLocal(string url)
    {
        if (File.Exists(url))
        {
            byte[] textureBytes = File.ReadAllBytes(url);
            Texture2D myTexture = new Texture2D(1, 1);
            myTexture.LoadImage(textureBytes);
            return Sprite.Create(myTexture, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), new Vector2(1.0f, 1.0f) / 2.0f);
        }

        // When no file exists at the path, the sprite named AvatarDefault in Resources is returned
        // instead, which is null if that asset is absent.
        return Resources.Load<Sprite>("AvatarDefault");
    }

    /// <summary>
    /// Returns false without touching anything if the source file is missing; otherwise it creates
    /// the destination directory and overwrites any existing file there.
    /// </summary>
    public static bool CopyImage(string srcPath, string destPath)
    {
        if (File.Exists(srcPath))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
            File.Copy(srcPath, destPath,true);
            return true;
        }
        return false;
    }
    public static IEnumerator GetImageFromURL(string url, System.Action<Sprite> sprite)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            uwr.disposeDownloadHandlerOnDispose = true;
            yield return uwr.SendWebRequest();

            // On a network or HTTP error the callback is never called, so the caller gets no
            // signal of failure.
            if (!uwr.isNetworkError && !uwr.isHttpError)
            {
                Texture2D textureResult = DownloadHandlerTexture.GetContent(uwr);
                Sprite spriteResult = Sprite.Create(textureResult, new Rect(0.0f, 0.0f, textureResult.width, textureResult.height), new Vector2(1.0f, 1.0f) / 2.0f);
                sprite(spriteResult);
            }
        }
    }

    /// <summary>
    /// Blitting into a temporary RenderTexture and reading it back with ReadPixels gives a copy
    /// whose pixels can be read on the CPU, even when the source texture's pixels cannot. The
    /// previously active RenderTexture is restored and the temporary one is released, so neither is
    /// left changed.
    /// </summary>
    public static Texture2D DuplicateTexture(Texture2D tex)
    {
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    tex.width,
                    tex.height,
                    0,
                    RenderTextureFormat.Default,
                    RenderTextureReadWrite.Linear);

        Graphics.Blit(tex, renderTex);
        RenderTexture previous = RenderTexture.active;
        RenderTexture.active = renderTex;
        Texture2D readableText = new Texture2D(tex.width, tex.height);
        readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableText.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableText;
    }

    public static Sprite SpriteFromTexture(Texture2D tex2D) 
    {
        // The sprite covers the whole texture and is pivoted at its centre.
        return Sprite.Create(tex2D, new Rect(0.0f, 0.0f, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// EncodeToPNG needs a readable texture; DuplicateTexture can provide one. FileMode.Create
    /// replaces any existing file at the path.
    /// </summary>
    public static void SaveTextureToFile(Texture2D tex2D, string path)
    {
        // Encode texture into PNG
        byte[] bytes = tex2D.EncodeToPNG();

        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (var sourceStream = File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
        {
            var bw = new BinaryWriter(sourceStream);
            bw.Write(bytes);
        }
    }

    public static Sprite LoadSpriteByConfig(string folder, string item)
    {
        // Resources paths are built as folder/item, and a missing asset gives null.
        return Resources.Load<Sprite>($"{folder}/{item}");
    }
    public static Texture LoadTextureByConfig(string folder, string item)
    {
        return Resources.Load<Texture>($"{folder}/{item}");
    }

    public static IEnumerator DownloadImage(string url, string savePath, ProceduralImage pItemNotify)
    {
        if (pItemNotify != null)
        {
            // The old sprite is cleared before the request starts, so the target shows no image
            // while loading and stays empty if the download fails.
            pItemNotify.sprite = null;
        }

        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            uwr.disposeDownloadHandlerOnDispose = true;
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log("Error: " + uwr.error);
            }
            else
            {
                try
                {
                    Texture2D textureResult = DownloadHandlerTexture.GetContent(uwr);

                    // The sprite is applied only when the target is still active in the hierarchy,
                    // but the file is saved either way.
                    if (pItemNotify != null && pItemNotify.gameObject.activeInHierarchy)
                    {
                        Sprite myTexture = Sprite.Create(textureResult, new Rect(0.0f, 0.0f, textureResult.width, textureResult.height), new Vector2(1.0f, 1.0f) / 2.0f);
                        pItemNotify.sprite = myTexture;
                        pItemNotify.enabled = true;
                    }

                    Debug.Log("Check myTexture: " + (textureResult != null).ToString());
                    if (textureResult != null)
                    {
                        var textureBytes = uwr.downloadHandler.data;
                        // The raw downloaded bytes are written, so the file keeps the server's
                        // encoding rather than being re-encoded to PNG.
                        SaveImage(savePath, uwr.downloadHandler.data);
                    }
                }
                catch (Exception e){
                    Debug.Log("DownloadImage Exeption: " + e.Message);
                }
            }
        }
    }

    private static void GenarateSprite()
    {

    }

    private static void SaveImage(string path, byte[] imageBytes)
    {
        Debug.Log("SaveImage: " + path);
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }
        try
        {
            File.WriteAllBytes(path, imageBytes);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Save Data to: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }
    }

    /// <summary>
    /// Returns null when the directory or file is missing or when the read throws; otherwise it
    /// returns the file's bytes.
    /// </summary>
    private static byte[] loadImage(string path)
    {
        byte[] bytes = null;

        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Debug.LogWarning("Directory does not exist");
            return null;
        }

        if (!File.Exists(path))
        {
            Debug.Log("File does not exist");
            return null;
        }

        try
        {
            bytes = File.ReadAllBytes(path);
            Debug.Log("Loaded Data from: " + path.Replace("/", "\\"));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Load Data from: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }
        return bytes;
    }
}
