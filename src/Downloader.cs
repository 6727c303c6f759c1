/*
 * Runs UnityWebRequest downloads as UniTask async methods through one shared instance: one writes
 * a URL's body to a local file, one returns a Texture2D, one returns an AudioClip. Each awaits the
 * request with the caller's cancellation token. On an exception or a network or HTTP error flag,
 * each logs the URL, reports failure through the optional callback with the asset id, and returns
 * false or null. On success the callback receives the result before the method returns it, so
 * callers can use either the callback or the awaited value.
 */
using Cysharp.Threading.Tasks;
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

public class Downloader
{
    /// <summary>
    /// The private constructor and the static Instance field make Instance the shared object, but
    /// the field is not readonly and can be reassigned.
    /// </summary>
    private Downloader()
    {

    }

    public static Downloader Instance = new Downloader();

    public void Init()
    {

    }
    /// <summary>
    /// If isDownloaded is true and the file already exists, the network is skipped and success is
    /// reported with the existing path. If isDownloaded is false, the file is always fetched again.
    /// </summary>
    public  async UniTask<bool> DownloadFile(string url, string localPath, CancellationTokenSource cancleToken, DownloadFileCallback cb, int assetID, bool isDownloaded = false)
    {
        if (isDownloaded && File.Exists(localPath))
        {
            if (cb != null)
            {
                cb(true, localPath, assetID);
            }
            return true;
        }
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            Debug.Log("Download by win 10");
            // Creates the parent folder before the handler writes into it; CreateDirectory does
            // nothing if the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            // DownloadHandlerFile writes the response body straight to localPath instead of
            // keeping it in memory.
            www.downloadHandler = new DownloadHandlerFile(localPath);
            try
            {
                // Cancelling the token source makes this await throw, so cancellation is reported
                // through the catch below as a failure. A null token source also throws here and
                // takes the same path.
                await www.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                www.Dispose();
                if (cb != null)
                {
                    // On failure the callback's string argument is the error text, not a path.
                    cb(false, ex.ToString(), assetID);
                }
                return false;
            }

            // A request that completes without throwing can still carry these error flags, so they
            // are checked separately.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                if (cb != null)
                {
                    cb(false, www.error, assetID);
                }
                www.Dispose();
                return false;
            }

            www.Dispose();
            if (cb != null)
            {
                cb(true, localPath, assetID);
            }
            return true;

        }
    }

    /// <summary>
    /// FileMode.Create truncates any existing file at the path. An exception is logged and turned
    /// into a false return instead of being rethrown.
    /// </summary>
    private bool SaveFile(string localpath, byte[] vidData)
    {
        try
        {
            FileStream fs = new FileStream(localpath, FileMode.Create);
            fs.Write(vidData, 0, vidData.Length);
            fs.Close();

            // Only the logged text has its slashes swapped; the path that was written is
            // unchanged.
            Debug.Log("Video Downloaded to: " + localpath.Replace("/", "\\"));

            return true;
        }
        catch (Exception e)
        {
            Debug.Log("Error while saving Video File: " + e.Message);
        }

        return false;
    }

    public delegate void DownloadTextureCallback(bool result, Texture2D texture, int assetId);
    public async UniTask<Texture2D> DownloadTexture(string url, CancellationTokenSource cancleToken, DownloadTextureCallback cb, int assetID)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            try
            {
                await uwr.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                if (cb != null)
                {
                    cb(false, null, assetID);
                }
                return null;
            }

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                if (cb != null)
                {
                    cb(false, null, assetID);
                }
                return null;
            }
            else
            {
                // Builds the texture from the completed request's data before the request is
                // disposed.
                Texture2D texture = DownloadHandlerTexture.GetContent(uwr);
                if (cb != null)
                {
                    cb(true, texture, assetID);
                }
                uwr.Dispose();
                return texture;
            }
        }
    }

    public delegate void DownloadAudioCallback(bool result, AudioClip texture, int assetId);
    /// <summary>
    /// audioType tells Unity how to decode the response; the clip is then renamed to the given
    /// name.
    /// </summary>
    public async UniTask<AudioClip> GetAudioClip(string url, AudioType audioType, string name, CancellationTokenSource cancleToken, DownloadAudioCallback cb, int assetID)
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            try
            {
                await uwr.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                if (cb != null)
                {
                    cb(false, null, assetID);
                }
                return null;
            }
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                if (cb != null)
                {
                    cb(false, null, assetID);
                }
                uwr.Dispose();
                return null;
            }
            else
            {
                AudioClip clip = DownloadHandlerAudioClip.GetContent(uwr);
                clip.name = name;
                if (cb != null)
                {
                    cb(true, clip, assetID);
                }
                uwr.Dispose();
                return clip;
            }
        }
    }

    /// <summary>
    /// The second argument is the local path on success and the error text on failure.
    /// </summary>
    public delegate void DownloadFileCallback(bool result, string localFilePath, int assetId);
}
