/*
 * Drives one tile in a category list. It shows the item's title, caches its thumbnail under
 * persistentDataPath and marks it learned when CategoryPointData lists its id. Start runs in a set
 * order: the optional gift overlay, then the thumbnail download or local load, then the completion
 * check, and only then the learned sprite. A click opens the gift first when the tile is in
 * present mode. Otherwise, types 1 and 2 load the item by id, and the detail button asks the
 * parent CategoryManager for the category's detail list.
 */
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class CategoryItem : MonoBehaviour
{
    public int categoryId = -1;

    public string categoryTypeName = "";
    
    /// <summary>
    /// An id of -1 means the id is unset. It blocks both the thumbnail download and the completion
    /// check.
    /// </summary>
    public int id = -1;
    public string itemName = "";
    public string urlImg = "";
    public int duration = -1;

    public bool isItemInAPIList = true;
    public int ctgType = -1;
    public int ctgStatus = -1;

    public ProceduralImage imageStatus;
    public TMP_Text title;

    public bool isUsingPresentImage;

    public System.Collections.Generic.List<Sprite> spriteStatusLearnedOrNot;
    public GameObject giftAnim;

    public ProceduralImage thumb;

    private void Start() {
        if (isUsingPresentImage) {
            LoadPresentImage();
        }
        StartDownloadResources(urlImg);
        CheckAndCompareWithLocalPointItem();
        if(ctgStatus == 1) {
            ChangeSpriteStatus();
        }
        if(title != null && !string.IsNullOrEmpty(itemName)) {
            title.text = itemName;
        }
    }

    private void StartDownloadResources(string urlPart)
    {
        // Both a URL part and an id are required. The cached file is reused when it exists, and
        // otherwise it is downloaded.
        if (!string.IsNullOrEmpty(urlPart) && id != -1)
        {
            string url = LocalPathUtils.domain + urlPart;
            string localPath = Application.persistentDataPath + urlPart;
            string _ = CheckAndSetFileName(urlPart);
            if (!string.IsNullOrEmpty(_)) {
                localPath = Application.persistentDataPath + _;
            }
            if (!File.Exists(localPath))
            {
                StartCoroutine(SaveResourceFile(url, localPath));
            }
            else
            {
                LoadImageLocal(localPath);
            }
        }
    }

    IEnumerator SaveResourceFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.disposeDownloadHandlerOnDispose = true;
            // The response is written straight to localPath, and the file is removed if the
            // request is aborted.
            www.downloadHandler = new DownloadHandlerFile(localPath) { removeFileOnAbort = true };
            yield return www.SendWebRequest();

            if (!www.isNetworkError && !www.isHttpError && www.isDone)
            {
                LoadImageLocal(localPath);
            }
            else
            {
                // The partial file is deleted after an error, so the next Start downloads again
                // instead of loading a broken image.
                www.downloadHandler.Dispose();
                if (File.Exists(localPath))
                {
                    File.Delete(localPath);
                }
            }
        }
    }

    private void LoadImageLocal(string localPath) {
        byte[] fileData = File.ReadAllBytes(localPath);
        // The 1x1 texture is resized by LoadImage to the decoded image's size.
        Texture2D texture2D = new Texture2D(1, 1);
        texture2D.LoadImage(fileData);
        Sprite sprite = texture2D.ToSprite();
        thumb.sprite = sprite;
    }

    /// <summary>
    /// In present mode, the tile's Image is made transparent, and for types 1 and 2 the title's
    /// parent is hidden. The gift prefab is then spawned as a child.
    /// </summary>
    private void LoadPresentImage() {
        if (isUsingPresentImage)
        {
            GetComponent<Image>().color = new Color(255, 255, 255, 0);
            if (ctgType == 1 || ctgType == 2)
            {
                if(title != null)
                    title.transform.parent.gameObject.SetActive(false);
            }
        }
        Instantiate(giftAnim, this.transform);
    }
    
    /// <summary>
    /// The value is converted from seconds. For example, 125 gives "02:05", and 600 gives "10:00".
    /// </summary>
    string GetDurationString(int time)
    {
        int minus = time / 60;
        int seconds = time % 60;
        string minusStr = "";
        if (minus < 10) {
            minusStr = "0" + minus.ToString();
        }
        else {
            minusStr = minus.ToString();
        }
        string secondsStr = "";
        if (seconds < 10) {
            secondsStr = "0" + seconds.ToString();
        }
        else {
            secondsStr = seconds.ToString();
        }
        return minusStr + ":" + secondsStr;
    }

    /// <summary>
    /// The first click in present mode only opens the gift. Later clicks on types 1 and 2 send the
    /// matching analytics event and load the item by id, and other types do nothing here.
    /// </summary>
    public void OnClickItemButton()
    {
        if (isUsingPresentImage) {
            isUsingPresentImage = false;
            StartCoroutine(ShowGiftAnimAndDestroyIt());
            return;
        }
        if (ctgType == 1 || ctgType == 2)
        {
            if (ctgType == 1)
            {
                UsingFirebaseAnalytic.instance.JalnenixCategoryPlayVideo();
            }
            else
            {
                UsingFirebaseAnalytic.instance.JalnenixCategoryPlayStory();
            }
            var loadItem = (LoadCategoryItem)FindObjectOfType(typeof(LoadCategoryItem));
            loadItem.LoadItem(id);
        }
    }

    public void OnClickShowFullDetailBtn() {

        switch (ctgType) {
            case 1:
                UsingFirebaseAnalytic.instance.JalnenixCategoryVideoList();
                break;

            case 2:
                UsingFirebaseAnalytic.instance.JalnenixCategoryStoryList();
                break;

            case 3:
                UsingFirebaseAnalytic.instance.JalnenixCategoryTopicList();
                break;
        }

        GetComponentInParent<CategoryManager>().StartCallAPIDetail(categoryId, ctgType, categoryTypeName);
    }

    /// <summary>
    /// The last five characters are dropped and the id is added before the extension. For example,
    /// "/img/a.png" with id 7 becomes "/img/7.png". Other extensions return an empty string, and
    /// the caller then keeps the raw path.
    /// </summary>
    private string CheckAndSetFileName(string path) {
        if (path.EndsWith(".png")) {
            return path.Substring(0, path.Length - 5) + id + ".png";
        }else if (path.EndsWith(".jpg")) {
            return path.Substring(0, path.Length - 5) + id + ".jpg";
        }    
        return "";
    }

    /// <summary>
    /// The button stays disabled while the animation plays. After 1.6 s, the tile's Image and the
    /// type 1 and 2 title are restored, and the button is re-enabled. The animator's object is
    /// destroyed at 2.6 s. Without an Animator, nothing happens.
    /// </summary>
    private IEnumerator ShowGiftAnimAndDestroyIt() {
        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null) {
            var button = GetComponent<Button>();
            button.interactable = false;
            anim.SetBool("isOpen", true);

            Destroy(anim.gameObject, 2.6f);
            yield return new WaitForSeconds(1.6f);
            GetComponent<Image>().color = new Color(255, 255, 255, 1);
            if (ctgType == 1 || ctgType == 2) {
                if(title != null) {
                    var transTitle = title.transform.parent;
                    transTitle.gameObject.SetActive(true);
                }
            }

            button = GetComponent<Button>();
            button.interactable = true;
        }
    }

    /// <summary>
    /// The id is matched against the steps that CategoryDetailController.OnGameEnded records as
    /// completed.
    /// </summary>
    private void CheckAndCompareWithLocalPointItem() {
        // For the first time change to true, the next turn status will not change to false.
        if (ctgStatus == 1)
            return;

        // idcủa mỗi bước tương ứng với step của final point profile history nó kèm mỗi node story list

        if (id != -1) {
            if(CategoryPointData.idStepCompleted.Exists(
                delegate(int x) {
                    return (x == id);
                })) {
                ctgStatus = 1;
            }
        }
    }

    /// <summary>
    /// Index 1 of the list is the learned sprite, so the list needs at least two entries.
    /// </summary>
    public void ChangeSpriteStatus() {
        if (imageStatus != null && spriteStatusLearnedOrNot[1] != null) {
            imageStatus.sprite = spriteStatusLearnedOrNot[1];
        }
    }
}
