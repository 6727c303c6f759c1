/*
 * Draggable sticker UI element that loads its image and audio by relative path, caches each file
 * under the app's persistent data folder and reuses the cached copy when it exists. Start begins
 * the image load. Pointer down stops running tweens and loads and plays the audio. Dragging moves
 * the RectTransform in canvas units, and releasing clamps the position and plays a random tween
 * with a spawned effect. Loaded images go to the registered init callbacks. SetUnlockState should
 * run before Start, because Start reads the unlock flag to show or hide the Image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ItemSticker : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private RectTransform rectransform;
    private Canvas canvas;
    public GameObject Image;
    public GameObject StikerDetailPrefab;
    public string urlAudio;
    public string urlImg;

    public AudioSource audioSource;
    public int id;
    public int topicId;

    public GameObject effect;

    /// <summary>
    /// False while pinned. OnDrag, OnPointerDown and OnPointerUp return early then, so a pinned
    /// sticker ignores all pointer input.
    /// </summary>
    private bool mAllowMove = true;

    /// <summary>
    /// Pinning also shrinks the sticker to scale zero, which hides it. Unpinning restores scale
    /// one.
    /// </summary>
    public void SetPinedState(bool activePin)
    {
        mAllowMove = !activePin;
        if (activePin)
        {
            gameObject.transform.localScale = Vector3.zero;
        }
        else
        {
            gameObject.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Read in Start and each time an image loads. A loaded image can turn the Image on but never
    /// turns it off.
    /// </summary>
    private bool mIsUnlocked;
    public void SetUnlockState(bool status)
    {
        mIsUnlocked = status;
    }

    public int idLesson;

    public string postionSticker;

    public Material mGrayMat;

    // Start is called before the first frame update
    void Start()
    {
        rectransform = GetComponent<RectTransform>();
        // The first Canvas found in the scene supplies the scale factor that OnDrag uses to
        // convert pointer movement.
        canvas = FindObjectOfType<Canvas>();
        if (!string.IsNullOrEmpty(urlImg))
        {
            StartDownloadResources("img", urlImg);
        }
        if (mIsUnlocked)
        {
            GetComponent<Image>().enabled = true;
        }
        else
        {
            GetComponent<Image>().enabled = false;
        }
    }

    private IEnumerator PlayEffect()
    {
        // The int overload excludes its max, so the result is 0, 1 or 2, one per case below.
        int typeEffect = UnityEngine.Random.Range(0, 3);
        // The effect is placed at the sticker's x and y with z zero, and is destroyed after the
        // two-second wait below.
        GameObject pTopicDetail = Instantiate(effect, new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y),
            Quaternion.identity);
        switch (typeEffect)
        {
            case 0:
                transform.DOShakePosition(2f, new Vector3(20, 20, 1), 17, 44, false);
                break;
            case 1:
                transform.DOPunchPosition(new Vector3(0, 100, 1), 2f, 5, 0).SetEase(Ease.OutBounce);
                break;
            case 2:
                transform.DOPunchScale(new Vector3(0.2f, 0.2f, 1), 1f, 1, 0).SetEase(Ease.Linear).SetLoops(2, LoopType.Restart);
                break;
        }
        yield return new WaitForSeconds(2);
        Destroy(pTopicDetail);
    }

    public delegate void OnInitDone(Sprite texture, int Id, bool isUnlocked);

    /// <summary>
    /// Callbacks run only when an image finishes loading. One registered later misses loads that
    /// already happened, and every later load calls each callback again.
    /// </summary>
    List<OnInitDone> mListInitDoneCallbak = new List<OnInitDone>();

    public void RegisterInitCallback(OnInitDone cb)
    {
        mListInitDoneCallbak.Add(cb);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!mAllowMove)
            return;
        // Pointer delta is in screen pixels. Dividing by the canvas scale gives anchored units: a
        // 40 px move at scale factor 2 shifts the sticker 20 units.
        rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!mAllowMove)
            return;
        // Restarting and then killing the transform's tweens stops any animation left from the
        // last release before this press moves the sticker.
        transform.DORestart();
        transform.DOKill();

        if (!string.IsNullOrEmpty(urlAudio))
        {
            StartDownloadResources("au", urlAudio);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!mAllowMove)
            return;
        Vector2 anchorPosition = rectransform.anchoredPosition;
        // Keeps the sticker within ±600 by ±300 anchored units. For example, a release at (750,
        // -320) becomes (600, -300).
        anchorPosition.x = Mathf.Clamp(anchorPosition.x, -600, 600);
        anchorPosition.y = Mathf.Clamp(anchorPosition.y, -300, 300);
        rectransform.anchoredPosition = anchorPosition;
        StartCoroutine(PlayEffect());
    }

    private IEnumerator LoadAudio(string url)
    {
        // Called with the local cached path, not the remote URL. The raw bytes are decoded through
        // NAudioPlayer.FromMp3Data instead of using a clip from the request.
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
        {
            // Timeout is in seconds.
            www.timeout = 2;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else if (www.downloadHandler.data.Length > 0)
            {
                AudioClip casttest = NAudioPlayer.FromMp3Data(www.downloadHandler.data);
                audioSource.clip = casttest;
                audioSource.Play();
            }
        }
    }

    private void LoadImageLocal(string localPath)
    {
        if (File.Exists(localPath))
        {
            var bytes = File.ReadAllBytes(localPath);
            if (bytes.Length > 0)
            {
                // The 8x8 size is only a starting size, because LoadImage resizes the texture to
                // the decoded image.
                Texture2D texture = new Texture2D(8, 8);
                texture.LoadImage(bytes);
                // Vector2.zero puts the sprite's pivot at its bottom-left corner.
                Sprite textureNew = Sprite.Create(texture,
                    new Rect(0, 0, texture.width, texture.height),
                    Vector2.zero);
                if (mIsUnlocked)
                {
                    gameObject.GetComponent<Image>().enabled = true;
                }
                this.gameObject.GetComponent<Image>().sprite = textureNew;

                foreach (var initDone in mListInitDoneCallbak)
                {
                    if (initDone != null)
                    {
                        initDone(this.gameObject.GetComponent<Image>().sprite, id, mIsUnlocked);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Local paths with a download in flight. Add returns false for a path already present, so a
    /// second press does not start a duplicate download of the same file.
    /// </summary>
    private readonly HashSet<string> mDownloading = new HashSet<string>();

    void OnDisable()
    {
        // Coroutines stop when the object is disabled, so no download is still running.
        mDownloading.Clear();
    }

    private IEnumerator SaveResourceFile(string type, string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            DownloadHandlerFile downloadHandler = new DownloadHandlerFile(localPath);
            // An aborted or failed download deletes its file, so a broken file is not taken as
            // cached on the next call.
            downloadHandler.removeFileOnAbort = true;
            www.downloadHandler = downloadHandler;
            www.timeout = 2;
            yield return www.SendWebRequest();
            // Removed as soon as the request ends, whether it succeeded or not, so a failed file
            // can be requested again on a later call.
            mDownloading.Remove(localPath);
            if (!www.isNetworkError && !www.isHttpError)
            {
                if (type.Equals("img"))
                {
                    LoadImageLocal(localPath);
                }
                else
                {
                    StartCoroutine(LoadAudio(localPath));
                }
            }
            else
            {
                // The handler is disposed before the file is deleted, so a partial file is not
                // left to be taken as a cached copy.
                www.downloadHandler.Dispose();
                if (File.Exists(localPath))
                {
                    File.Delete(localPath);
                }
            }
        }
    }

    private void StartDownloadResources(string type, string urlPart)
    {
        // The same relative part builds both paths. For example, "/s/a.png" maps to
        // persistentDataPath + "/s/a.png" locally and to the domain + "/s/a.png" remotely, so the
        // cached file mirrors the server layout.
        string localPath = Application.persistentDataPath + urlPart;
        var url = LocalPathUtils.domain + urlPart;
        // A cached file is used directly. Only a missing file starts a download, and the
        // downloaded file is then loaded the same way.
        if (File.Exists(localPath))
        {
            if (type.Equals("img"))
            {
                LoadImageLocal(localPath);
            }
            else
            {
                StartCoroutine(LoadAudio(localPath));
            }
        }
        else if (mDownloading.Add(localPath))
        {
            StartCoroutine(SaveResourceFile(type, url, localPath));
        }

    }
}
