/*
 * The list that owns a tile sets its fields and then activates it. Start, and OnEnable on later
 * pages, call StartDownloadResources. That method builds a cache path under persistentDataPath
 * from the URL and id, then loads the cached file or downloads the texture from
 * LocalPathUtils.domain, saves it as PNG and sets it as the sprite. A click logs an analytics
 * event and hands the id and platform to LoadCategoryItem.
 */
using Lean.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
/// <summary>
/// One game tile in a category list; on start, and when a pooled tile is shown again, it shows
/// its thumbnail from a local cache or downloads it once.
/// </summary>
public class CategoryItemGameUnit : MonoBehaviour
{
    /// <summary>
    /// -1 means unset; while id is -1, no thumbnail is loaded.
    /// </summary>
    public int categoryId = -1, ctgType = -1, id = -1,platform_Id = -1;
    public string urlImg = "";
    public string gameName = "";

    public ProceduralImage thumb;
    public TMPro.TMP_Text title;
    /// <summary>
    /// OnEnable runs before Start on first activation, so this flag keeps the thumbnail from
    /// loading twice.
    /// </summary>
    bool started;
    void Start()
    {
        started = true;
        StartDownloadResources(urlImg);
    }

    // A pooled tile shown again for another page has run Start already, so it loads the new
    // page's thumbnail here.
    void OnEnable()
    {
        if (started)
        {
            StartDownloadResources(urlImg);
        }
    }

    public void SetName(string _name)
    {
        // A null or empty name keeps the previous title, so a reused tile would show the last
        // page's name.
        if(!string.IsNullOrEmpty(_name))
        {
            this.gameName = _name;
            title.text = gameName;
        }
    }

    private void StartDownloadResources(string urlPart)
    {
        // Without a URL or an id, the sprite stays as it was.
        if (!string.IsNullOrEmpty(urlPart) && id != -1)
        {
            var path = LocalPathUtils.domain + urlPart;
            var localPath = Application.persistentDataPath + urlPart;
            // Example: "/t/cat1.png" with id 7 drops its last five characters, giving
            // "/t/cat7ab.png". Other extensions return "", and the raw URL path is used instead.
            var untargetPath = CheckAndSetFileName(urlPart);
            if (!string.IsNullOrEmpty(untargetPath))
            {
                localPath = Application.persistentDataPath + untargetPath;
            }
            if (!File.Exists(localPath))
            {
                Debug.Log("First time: " + untargetPath);
                StartCoroutine(SaveResourceFile(path, localPath));
            }
            else
            {
                // A read or decode failure is only logged, and the sprite is left unchanged.
                try
                {
                    LoadImageLocal(localPath);
                }
                catch (Exception)
                {
                    Debug.Log("Load image local failed: " + localPath);
                }
            }
        }
    }

    IEnumerator SaveResourceFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
        {
            yield return www.SendWebRequest();
            // On failure nothing is saved, so the next enable tries the download again.
            if (www.isDone == false || !string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }
            else
            {
                var texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
                // Uses a centred pivot and the default pixels-per-unit, unlike LoadImageLocal's
                // zero pivot with 1 pixel per unit.
                Sprite newSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.one / 2);
                Define.SaveImage(localPath, texture.EncodeToPNG());

                thumb.sprite = newSprite;
            }
        }
    }

    private void LoadImageLocal(string localPath)
    {
        if (File.Exists(localPath))
        {
            // LoadImage resizes this 8x8 placeholder to the file's size; passing true drops the
            // CPU-side copy after upload.
            Texture2D tex = new Texture2D(8, 8);
            byte[] bytes = System.IO.File.ReadAllBytes(localPath);
            if (tex.LoadImage(bytes, true))
            {
                Sprite newSprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero, 1.0f);
                thumb.sprite = newSprite;
            }
        }
    }

    private string CheckAndSetFileName(string path)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id + "ab.png";
        }
        else if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id + "ab.jpg";
        }
        return "";
    }

    public void OnClickItemGame()
    {
        UsingFirebaseAnalytic.instance.JalnenixCategoryPlayGame();
        // FindObjectOfType returns null if no LoadCategoryItem is active, and the call then
        // throws.
        FindObjectOfType<LoadCategoryItem>().LoadItem(id, platform_Id);
    }
}
