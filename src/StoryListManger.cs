/*
 * Lists the stories of one category, one level at a time, in pages of maxPoolSize items drawn from
 * a pool of story tiles built once in Awake. InitItem builds a level button for each level of the
 * category, highlights the saved level and, a tenth of a second later, calls ShowLevel, which
 * loads that level's first or saved page; OnClickNext moves between pages. UpdateContent refills
 * the pooled tiles, loading thumbnails from persistentDataPath or downloading them, and reopens
 * the detail panel for a story that is already selected. The level is kept in PlayerPrefs and the
 * page in DataManager, and thumbnailRequests links each tile to the file it waits for, so a
 * download for a file the tile no longer waits for is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class StoryListManger : MonoBehaviour, ICategory
{
    /// <summary>
    /// Set in OnEnable only by the first instance enabled while it is null; other scripts reach the
    /// list through it.
    /// </summary>
    public static StoryListManger instance;
    /// <summary>
    /// Also the page size: a page shows at most this many stories, one per pooled tile. Awake reads
    /// it once to build the pool.
    /// </summary>
    public int maxPoolSize = 16;
    public GameObject storyDetailPanel;

    [SerializeField] private Transform levelButtonsParent;
    [SerializeField] private GameObject levelButtonPrefab;
    [SerializeField] private GameObject storyGridLayout;
    public GameObject btnNext;
    public GameObject btnPrevious;
    [SerializeField] private GameObject storyPrefab;

    /// <summary>
    /// Number of tiles UpdateContent filled on its last call; it decides which tiles are refilled,
    /// newly shown or hidden.
    /// </summary>
    private int currentActivePool;
    private List<GameObject> itemPool;
    private int currentPage = 1;
    public int dataIndex;
    public int ctgType = -1;
    public bool spreadOut = true;
    /// <summary>
    /// PlayerPrefs key holding the last level shown, read into startLevel for InitItem.
    /// </summary>
    private readonly string key = "currentLevel";
    private int startLevel = 0;
    
    public int CurrentLevel { get; private set; }
    public int CurrentStory { get; set; }
    
    private void Awake()
    {
        // Tiles are created inactive under the grid and reused for every page and level.
        itemPool = new List<GameObject>();
        for (int i = 0; i < maxPoolSize; i++)
        {
            var go = Instantiate(storyPrefab, storyGridLayout.transform);
            itemPool.Add(go);
            go.SetActive(false);
        }
        
    }

    private void OnEnable()
    {
        if (instance == null)
        {
            instance = this;
        }
        if(PlayerPrefs.HasKey(key))  
        {  
            startLevel = PlayerPrefs.GetInt(key);  
        }  
    }

    private bool initialized = false;
    /// <summary>
    /// Reloads only for a new level or on the first call; picking the current level again keeps its
    /// page. The level is saved to PlayerPrefs after loading.
    /// </summary>
    public void ShowLevel(int level)
    {
        
        
        if (CurrentLevel != level || !initialized)
        {
            // The page saved in jalnenixKeyInt is only reused on the first load; a new level starts
            // at page 1.
            var page = initialized ? 1 : DataManager.Instance.jalnenixKeyInt.currentPageStory;
            if (!initialized)
            {
                initialized = true;
            }
            CurrentLevel = level;
            LoadStories(level,page);
            PlayerPrefs.SetInt(key, level); 
        }
    }
    private List<CategoryChildItem> currentStoryList;
    private void LoadStories(int lvl, int curPage = 1)
    {
        // The page is stored before the list is read, so DataManager keeps it even when the page
        // turns out empty.
        currentPage = curPage;
        DataManager.Instance.jalnenixKeyInt.currentPageStory = curPage;
        currentStoryList = APIRequest.instance.dataCategories.data[dataIndex].items[lvl].items;
        var data = TakeAPageByList(currentStoryList);
        // An empty page hides every pool tile that is still active.
        if (data.Count > 0)
            UpdateContent(data);
        else if (data.Count == 0)
        {
            foreach (var _go in itemPool)
            {
                if (_go.activeInHierarchy)
                {
                    _go.SetActive(false);
                }
            }
               
        }
    }

    /// <summary>
    /// Moves one page forward or back in the current level, relying on SetTextPagesToLabel hiding
    /// the button that would leave the range.
    /// </summary>
    public void OnClickNext(bool isNext)
    {
        if (isNext)
        {
            LoadStories(CurrentLevel,currentPage+1);
        }
        else
        {
            LoadStories(CurrentLevel,currentPage-1);
        }
    }
    /// <summary>
    /// With 16 per page and 40 stories, page 3 starts at index 32 and returns 8 items; page 4
    /// starts at 48, past the end, and returns an empty list without touching the page buttons.
    /// </summary>
    private List<CategoryChildItem> TakeAPageByList(List<CategoryChildItem> inputList)
    {
        int count = inputList.Count;
        int index = maxPoolSize * (currentPage - 1);
        if (index < count)
        {
            SetTextPagesToLabel(inputList);
            return inputList.Skip(index)
                .Take(maxPoolSize)
                .ToList();
        }
        else
            return new List<CategoryChildItem>();
    }

    private void SetTextPagesToLabel(List<CategoryChildItem> inputList)
    {
        // 40 stories at 16 per page give ceil(2.5) = 3 pages: page 1 shows only next, page 3 only
        // previous and page 2 both; a single page hides both.
        var lastPage = Mathf.CeilToInt(inputList.Count / (float) maxPoolSize);
        if (lastPage > 1)
        {
            if (currentPage == 1)
            {
                btnNext.SetActive(true);
                btnPrevious.SetActive(false);
            }
            else if (currentPage == lastPage)
            {
                btnNext.SetActive(false);
                btnPrevious.SetActive(true);
            }
            else
            {
                btnNext.SetActive(true);
                btnPrevious.SetActive(true);
            }
        }
        else
        {
            btnNext.SetActive(false);
            btnPrevious.SetActive(false);
        }
    }

    /// <summary>
    /// Init category 
    /// </summary>
    /// <param name="type">category type</param>
    public void InitItem(int type,int index)
    {
        if(PlayerPrefs.HasKey(key))
        {  
            startLevel = PlayerPrefs.GetInt(key);
            Debug.LogError("start level 00: ");
        }
        Debug.LogError("start level: "+startLevel);
        UsingFirebaseAnalytic.instance.JalnenixCategoryStoryList();
       
        dataIndex = index;
        ctgType = type;
        // Clears the previous category's level buttons; the group's element array is then replaced
        // with the new buttons only.
        levelButtonsParent.DestroyAllChildren();
        var group = levelButtonsParent.GetComponent<OnOffButtonsGroup>();
        var items = APIRequest.instance.dataCategories.data[index].items;
        if (items.Count > 0)
        {
            // One button per level, labelled from 1; a click turns its own button on and the
            // others in the group off.
            group.elements = new OnOffButtons[items.Count];

            for (int i = 0; i < items.Count; i++)
            {
                var go = Instantiate(levelButtonPrefab, levelButtonsParent);
                go.GetComponent<LevelButton>().levelID = i;
                go.GetComponentInChildren<TMP_Text>().text = "Level "+ (i+1).ToString();
                var onOff = go.GetComponent<OnOffButtons>();
                group.elements[i] = onOff;
                // onOff is declared inside the loop, so each listener captures its own button.
                go.GetComponent<Button>().onClick.AddListener(() => group.Switch(onOff));
            }
            for(int i = 0; i < levelButtonsParent.childCount; i++){	// levelButtonsParent - where the level buttons are hosted

                // Puts each child at the sibling index given by its levelID, so the buttons appear
                // in level order.
                levelButtonsParent.GetChild(i).SetSiblingIndex(levelButtonsParent.GetChild(i).GetComponent<LevelButton>().levelID);
            }
            
            // Destroy runs at the end of the frame, so older buttons are still children here; the
            // new button is taken from the group instead, and a saved level past the end falls
            // back to the first level.
            if (startLevel >= items.Count)
            {
                startLevel = 0;
            }
            // Invoking the click runs group.Switch to highlight the saved level's button; the
            // stories themselves load through DelayLoadLevel.
            group.elements[startLevel].GetComponent<Button>().onClick.Invoke();
            StartCoroutine(DelayLoadLevel(startLevel));
        }
    }
    private IEnumerator DelayLoadLevel(int level)
    {
        // WaitForSecondsRealtime uses unscaled time, so a paused time scale does not hold back the
        // first ShowLevel call.
        yield return new WaitForSecondsRealtime(0.1f);
        ShowLevel(level);
    }

    /// <summary>
    /// The three cases compare the new page's size with the tiles filled last time. Example: with 8
    /// filled and 16 new, min is 8 and max 16, so tiles 0-7 are refilled and tiles 8-15 are
    /// switched on by the second branch. With 16 filled and 8 new, min is 8 and max 16, so tiles
    /// 8-15 are hidden and their textures released.
    /// </summary>
    private void UpdateContent(List<CategoryChildItem> listStory)
    {
        bool numberOfItemEqualPoolSize = listStory.Count == currentActivePool;
        bool numberOfItemGtPoolSize = listStory.Count > currentActivePool;
        int max;
        int min;
        if (numberOfItemEqualPoolSize)
        {
            max = listStory.Count;
            min = max;
        }
        else if (numberOfItemGtPoolSize)
        {
            max = listStory.Count;
            min = currentActivePool;
        }
        else
        {
            max = currentActivePool;
            min = listStory.Count;
        }

        for (int i = 0; i < max; i++)
        {
            GameObject go;
            if (i < min)
            {
                go = itemPool[i];
                go.SetActive(true);
                var story = listStory[i];
                
                // Drops the texture and any pending download left from the tile's previous story
                // before a new thumbnail is set.
                ReleaseThumbnail(go);
                var imgPath = LocalPathUtils.domain + story.thumbnailPath;
                var imgLocalPath = Application.persistentDataPath + story.thumbnailPath;
                // An id-based file name is used when the path ends in .png or .jpg; otherwise the
                // raw thumbnailPath names the cache file.
                var check = CheckAndSetFileName(story.thumbnailPath,story.id);
                if (!string.IsNullOrEmpty(check))
                {
                    imgLocalPath = Application.persistentDataPath + check;
                }
                if (File.Exists(imgLocalPath))
                {
                    Texture2D tex2d = new Texture2D(1, 1);
                    tex2d.LoadImage(File.ReadAllBytes(imgLocalPath));
                    go.GetComponent<ProceduralImage>().sprite = tex2d.ToSprite();
                }
                else
                {
                    // A missing cache file is downloaded from LocalPathUtils.domain plus
                    // thumbnailPath and written to the local path.
                    DownloadImage(imgPath, imgLocalPath, go);
                }
                var st = go.GetComponent<StoryItem>();
                // The VIP badge shows only for stories marked "1" while the profile has fewer than
                // one VIP day.
                var isVip = (!string.IsNullOrEmpty(listStory[i].storyVip) && listStory[i].storyVip=="1" && DataManager.Instance.jalnenixKeyProfile.vipDay<1);
                bool isFinished = false;
                // A story counts as finished when the server flags it or local tracking holds
                // audio or full tracking for it.
                if (story.isFinish == 1||IsFinishedStory(listStory[i].id))
                {
                    isFinished = true;
                }
                st.Init(i,listStory[i].id, ctgType, story.name,isVip,isFinished );
                // Reopens the detail panel when this tile holds the selected story.
                if (st.idStory == DataManager.Instance.jalnenixCategoryConfig.idStorySelected)
                {
                    st.ShowDetailPanel();
                }
            }
            else if (numberOfItemGtPoolSize)
            {
                // Fills the tile as the branch above does, without ReleaseThumbnail, for tiles
                // beyond the count filled last time.
                go = itemPool[i];
                go.SetActive(true);
                var story = listStory[i];
                
                var imgPath = LocalPathUtils.domain + story.thumbnailPath;
                var imgLocalPath = Application.persistentDataPath + story.thumbnailPath;
                var check = CheckAndSetFileName(story.thumbnailPath,story.id);
                if (!string.IsNullOrEmpty(check))
                {
                    imgLocalPath = Application.persistentDataPath + check;
                }
                if (File.Exists(imgLocalPath))
                {
                    Texture2D tex2d = new Texture2D(1, 1);
                    tex2d.LoadImage(File.ReadAllBytes(imgLocalPath));
                    go.GetComponent<ProceduralImage>().sprite = tex2d.ToSprite();
                }
                else
                {
                    DownloadImage(imgPath, imgLocalPath, go);
                }
                var st = go.GetComponent<StoryItem>();
                var isVip = (!string.IsNullOrEmpty(listStory[i].storyVip) && listStory[i].storyVip=="1" && DataManager.Instance.jalnenixKeyProfile.vipDay<1);
                bool isFinished = false;
                if (story.isFinish == 1 || IsFinishedStory(listStory[i].id))
                {
                    isFinished = true;
                }
                st.Init(i,listStory[i].id, ctgType, story.name,isVip,isFinished);
                if (st.idStory == DataManager.Instance.jalnenixCategoryConfig.idStorySelected)
                {
                    st.ShowDetailPanel();
                }
            }
            else
            {
                itemPool[i].SetActive(false);
                ReleaseThumbnail(itemPool[i]);
            }
        }

        // Kept for the next call's choice of case.
        currentActivePool = listStory.Count;
    }

    private bool IsFinishedStory(int id)
    {
        // Tracking ids are strings, so the int id is compared as text; because Any succeeded,
        // FirstOrDefault finds an entry.
        if (TrackingDataController.Instance.storyDatas.Count>0 && TrackingDataController.Instance.storyDatas.Any(x => x.idStory.Equals(id.ToString())))
        {
            var trackingData = TrackingDataController.Instance.storyDatas.FirstOrDefault(x => x.idStory.Equals(id.ToString()));
            if (trackingData.hasTrackingAudio || trackingData.hasTrackingAll)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Maps a tile to the local file it waits for; ReleaseThumbnail drops the entry, and
    /// SaveResourceFile shows a download only while the entry still matches.
    /// </summary>
    private readonly Dictionary<GameObject, string> thumbnailRequests = new Dictionary<GameObject, string>();

    private void ReleaseThumbnail(GameObject go)
    {
        // Destroys the item's current texture, clears its sprite and drops any download it waits for.
        thumbnailRequests.Remove(go);
        var image = go.GetComponent<ProceduralImage>();
        if (image.sprite != null)
        {
            Destroy(image.sprite.texture);
            image.sprite = null;
        }
    }

    private void DownloadImage(string url, string savePath, GameObject target)
    {
        // Paths that resolve outside persistentDataPath, for example through "..", are not
        // downloaded and no request is recorded.
        if (!IsInsideFolder(Application.persistentDataPath, savePath))
        {
            return;
        }
        thumbnailRequests[target] = savePath;
        StartCoroutine(SaveResourceFile(url, savePath,target));
    }

    private static bool IsInsideFolder(string baseFolder, string path)
    {
        // The trailing separator keeps a sibling folder from matching: with base /data/app,
        // /data/app2/x.png gives false, and /data/app/../x.png resolves to /data/x.png and gives
        // false too.
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, System.StringComparison.Ordinal);
    }

    private IEnumerator SaveResourceFile(string url, string localPath, GameObject target )
    {
        using(UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // A failed request may leave a partial file; it is deleted so File.Exists later does
            // not treat it as cached.
            www.disposeDownloadHandlerOnDispose = true;
            // DownloadHandlerFile writes the response body straight to localPath.
            www.downloadHandler = new DownloadHandlerFile(localPath);
            yield return www.SendWebRequest();

            // Check for errors 
            if (www.isNetworkError  ||  www.isHttpError )
            {
                // The handler is disposed first, so the file it wrote is closed before it is
                // deleted.
                www.downloadHandler.Dispose();
                if (File.Exists(localPath))
                {
                    File.Delete(localPath);
                }
            }
            else
            {
                // The texture is read back from the file the download handler wrote, and only
                // shown if the item still waits for this file.
                string pending;
                // If the tile was recycled or released in the meantime, the file stays cached for
                // a later File.Exists check but is not shown.
                if (thumbnailRequests.TryGetValue(target, out pending) && pending == localPath)
                {
                    thumbnailRequests.Remove(target);
                    Texture2D tex2d = new Texture2D(1, 1);
                    tex2d.LoadImage(File.ReadAllBytes(localPath));
                    target.GetComponent<ProceduralImage>().sprite = tex2d.ToSprite();
                }
            }
        }
    }
    /// <summary>
    /// Uses the same renaming as in StoryDetailPanel: the last five characters are cut before the
    /// id and extension are appended.
    /// </summary>
    private string CheckAndSetFileName(string path, int id)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id + ".png";
        }
        if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id + ".jpg";
        }
        return  "";
    }
    
    public void OnClickBackBtn()
    {
        gameObject.SetActive(false);
    }
}

public static class TransformExtension
{
    public static void DestroyAllChildren(this Transform trans)
    {
        if (trans.childCount == 0)
        {
            return;
        }
        // Children are destroyed from the last index down; Object.Destroy takes effect only at
        // frame end, so childCount stays the same during the loop.
        for (int i = trans.childCount - 1; i > -1; i--)
        {
            Object.Destroy(trans.GetChild(i).gameObject);
        }
    }
}
