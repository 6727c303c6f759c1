/*
 * Fetches a list of live classes from APIRequest, shows it ten items per page, and opens a detail
 * panel for a chosen class whose labels and buttons depend on the class status and on a server
 * clock. A fetch started by OnClickListInfoLiveClass lands in CallbackGetListInfoLiveClass, which
 * seeds current_time_server from the first entry, starts a one-second ticking coroutine, computes
 * the page count and loads page zero into an EnhancedScroller through LoadPageV2; LoadPage and
 * ShowPage build the same pages as hand-made cards under TopicLiveClassParent instead. Paging
 * callbacks move mPageIndex and reload a page, while Update counts down the seconds of the class
 * in idLivePlaying and switches the detail panel's buttons at 600 seconds and at zero. Opening a
 * detail sets mIdTopicLiveClass, which OnClickLiveClass needs before it requests the class and
 * loads the Game scene additively. Static fields keep the countdowns, the chosen class and the
 * play mode readable by other code across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Lean.Localization;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Inspector fields supply the prefabs, parents and clips; the public static fields carry the
/// chosen class id, its replay mode and the countdowns so that other code can read them.
/// </summary>
public class LiveClassController : MonoBehaviour
{
    /// <summary>
    /// LoadPage fills this container with cards and the previous/next buttons, and
    /// CallbackGetListInfoLiveClass empties it on each successful fetch.
    /// </summary>
    public GameObject TopicLiveClassParent;
    public GameObject ItemListLiveClassPrefab;
    public GameObject mPreviousBtnPref;
    public GameObject mNextBtnPref;
    public GameObject PanelDetailTopicLiveClassPrefab;
    public GameObject BgNotLiveClass;
    public GameObject popupUnlockVIPNow;
    public GameObject bannerUpgradeVIPNow;
    /// <summary>
    /// Index 0 is played when the first time slot is more than 600 seconds away and index 1 for the
    /// second slot, so the array needs at least two clips.
    /// </summary>
    public AudioClip[] anouncementVoice;
    public GameObject Loading;

    /// <summary>
    /// Seconds left until a class starts, keyed by class id.
    /// CalculatorTimeCountDown fills them and Update counts them down every frame.
    /// </summary>
    public static Dictionary<int, float> secondsCountDownLiveClass = new Dictionary<int, float>(); //Seconds;
    public static float scroreLiveClass = 0;
    public static float timeLiveClass = 0;
    public static int GameIdLiveClass = 0;
    /// <summary>
    /// Id of the class whose detail was opened last; Update counts down only this entry, and zero
    /// means no class has been chosen.
    /// </summary>
    public static int idLivePlaying = 0;
    /// <summary>
    /// Set each time a detail panel opens; OnClickLiveClass sends it in the class request.
    /// </summary>
    public static string mIdTopicLiveClass;
    public static string mLinkAvatar;
    /// <summary>
    /// Set by OnClickLiveClass: true for a replay, false for a live session.
    /// </summary>
    public static bool mIsReplay = false;
    /// <summary>
    /// When true, Update leaves the join button alone once the countdown has run out.
    /// </summary>
    public static bool isNotShowBtnThamGiaLiveClass = false;

    /// <summary>
    /// LoadPageV2 hands each page to this scroller together with the detail and paging callbacks.
    /// </summary>
    [SerializeField]
    GameLiveClass.EnhancedScrollerLiveClassController enhancedScrollerLiveClassController;

    /// <summary>
    /// Detail panel shown last; Update, CallbackGetLiveClass and OnClickBackFromLiveClassGame act
    /// on it, and each newly opened detail replaces the reference.
    /// </summary>
    private GameObject mPanelDetailTopicLiveClass;
    private GameObject mItemListLiveClass;
    /// <summary>
    /// Server clock, seeded from the first entry's current_time and moved forward one second at a
    /// time by UpdateTimeServer; every start and end comparison here uses it, not the device clock.
    /// </summary>
    private DateTime current_time_server;
    private bool _isGetNewListLiveClass = false;
    /// <summary>
    /// Kept so that a new fetch can stop the old ticking coroutine before starting another; two
    /// running together would move the clock two seconds every second.
    /// </summary>
    private Coroutine updateTimeServerRoutine;

    /// <summary>
    /// Static backing field for the pulse-style banner trigger below.
    /// </summary>
    private static bool _isShowBannerUpgradeVIPUser = false;

    public GameObject PanelPopUpPanelThongBao;
    public CanvasScaler canvas2;
    public Image mBgImage;
    public Image btnBack;
    public Text mTitleTxt;
    /// <summary>
    /// Type passed to the last OnClickListInfoLiveClass call, -1 before any fetch; the value 1
    /// makes LoadPage open the first card's detail by itself.
    /// </summary>
    private int typeFollow = -1;
    /// <summary>
    /// Number of classes per page, both in LoadPageV2 and in LoadPage.
    /// </summary>
    private readonly int PAGE_SIZE = 10;
    /// <summary>
    /// Zero-based page number; valid pages run from 0 to mTotalPage - 1.
    /// </summary>
    private int mPageIndex;
    private List<InfolLiveClass> lstLiveClassView = new List<InfolLiveClass>();
    /// <summary>
    /// Ceiling of the class count over PAGE_SIZE, set by CallbackGetListInfoLiveClass.
    /// </summary>
    private int mTotalPage = 1;



    public void Start()
    {
        // The waiting spinner is hidden and the screen's own Loading overlay covers the first
        // fetch.
        WaitingCycle.HideCycle();
        Loading.SetActive(true);
        InitDatata();

    }

    /// <summary>
    /// Starts a fetch with the type stored in DataManager and hides Loading half a second later,
    /// whether or not the fetch has returned by then.
    /// </summary>
    private void InitDatata()
    {
        OnClickListInfoLiveClass(DataManager.Instance.jalnenixKeyInt.idTypeLiveClass);

        TaskUtil.Delay(this, () =>
        {
            Loading.SetActive(false);
        }, 0.5f);
    }

    /// <summary>
    /// Pulse-style trigger: assigning true refetches the list with type 0 and clears the flag at
    /// once, so the getter reads false after any assignment.
    /// </summary>
    public bool _IsGetNewListLiveClass
    {
        get
        {
            return _isGetNewListLiveClass;
        }
        set
        {
            _isGetNewListLiveClass = value;
            if (_isGetNewListLiveClass)
            {
                _isGetNewListLiveClass = false;
                OnClickListInfoLiveClass(0);
            }
        }
    }

    /// <summary>
    /// Same pulse pattern on a static flag: assigning true runs
    /// CheckConditionShowBannerUpgradeVIPUser once and resets the flag to false.
    /// </summary>
    public bool _IsShowBannerUpgradeVIPUser
    {
        get
        {
            return _isShowBannerUpgradeVIPUser;
        }
        set
        {
            _isShowBannerUpgradeVIPUser = value;
            if (_isShowBannerUpgradeVIPUser)
            {
                _isShowBannerUpgradeVIPUser = false;
                CheckConditionShowBannerUpgradeVIPUser();
            }
        }
    }

    /// <summary>
    /// Counts down the seconds stored for idLivePlaying with frame time and keeps the open detail
    /// panel's three buttons in step. Above 600 seconds nothing is touched; from 600 down to 1 the
    /// time button shows and the not-yet and join buttons hide; under 1 the join button shows
    /// unless isNotShowBtnThamGiaLiveClass is set. Example: with 605 seconds left the buttons
    /// switch about five seconds later.
    /// </summary>
    private void Update()
    {
        // Nothing happens until a detail has been opened and an entry exists for its id in the
        // static dictionary.
        if (gameObject.activeSelf && idLivePlaying != 0 && secondsCountDownLiveClass.ContainsKey(idLivePlaying))
        {
            // Once the value drops under 1 it is no longer reduced, so the else branch runs on
            // every later frame.
            if (secondsCountDownLiveClass[idLivePlaying] >= 1)
            {
                secondsCountDownLiveClass[idLivePlaying] -= Time.deltaTime;
                // The value is reduced before the check, so the switch happens on the frame that
                // crosses 600; the activeSelf checks keep SetActive from being called again on
                // every frame after that.
                if (secondsCountDownLiveClass[idLivePlaying] <= 600)
                {
                    if (mPanelDetailTopicLiveClass != null)
                    {
                        if (mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().btnChuaDenGio.activeSelf)
                        {
                            mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().btnChuaDenGio.SetActive(false);
                        }
                        if (!mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnTime.activeSelf)
                        {
                            mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnTime.SetActive(true);
                        }
                        if (mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnThamGiaLiveClass.activeSelf)
                        {
                            mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnThamGiaLiveClass.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                // This branch sets the buttons on every frame, so a join button hidden by other
                // code shows again on the next frame unless the flag is set.
                if (mPanelDetailTopicLiveClass != null)
                {
                    if (!isNotShowBtnThamGiaLiveClass)
                    {
                        mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnThamGiaLiveClass.SetActive(true);

                        Debug.Log("BtnThamGiaLiveClass2 active true");
                        mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().btnChuaDenGio.SetActive(false);
                        mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>().BtnTime.SetActive(false);
                    }
                }
            }
        }

    }

    /// <summary>
    /// When jalnenixKeyBool.isBuildAndroidNative_IOS is false, returning from pause while this
    /// screen is active and the Game scene is not loaded sends the player to the home scene; a
    /// pause itself only logs.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            if (pause)
            {
                Debug.Log("PAUSE");
            }
            else
            {
                Debug.Log("CONTINUE");
                if (gameObject.activeSelf)
                {
                    if (!SceneManager.GetSceneByName("Game").isLoaded)
                        Define.loadScene(Define.SCENE_HOME);
                }
            }
        }

    }

    /// <summary>
    /// Starts the list fetch for the first user in APIRequest.userInfo; the result arrives in
    /// CallbackGetListInfoLiveClass. The type is not sent in the request and only decides, through
    /// typeFollow, whether LoadPage opens a detail on its own.
    /// </summary>
    public void OnClickListInfoLiveClass(int type)
    {
        UsingFirebaseAnalytic.instance.ListTopicLiveClass();
        typeFollow = type;
        SoundManager.instance.CheckAndPlayMusicBG();
        // userInfo.users needs at least one entry, because index 0 is read without a check.
        StartCoroutine(APIRequest.instance.ApiGetListInfoLiveClass(APIRequest.instance.userInfo.users[0].id.ToString(), CallbackGetListInfoLiveClass));
    }

    /// <summary>
    /// Paging for the card-based LoadPage path: moves mPageIndex by one in the requested direction
    /// and rebuilds the cards. The guard stops at page 0 and at mTotalPage, and LoadPage only
    /// creates a next button when the page is not the last.
    /// </summary>
    public void ShowPage(eLiveClassPageAction action)
    {
        if ((action == eLiveClassPageAction.ACTION_NEXT && mPageIndex >= mTotalPage)
            || (action == eLiveClassPageAction.ACTION_PREVIOUS && mPageIndex <= 0))
        {
            return;
        }
        if (action == eLiveClassPageAction.ACTION_PREVIOUS)
        {
            mPageIndex--;
        }
        else if (action == eLiveClassPageAction.ACTION_NEXT)
        {
            mPageIndex++;
        }
        
        LoadPage();
    }

    /// <summary>
    /// Builds the current page for the scroller: the slice of the server list for mPageIndex, a
    /// previous placeholder unless on page 0, and a next placeholder unless on the last page. It
    /// also refreshes the countdowns of all not-yet-started classes before handing the page to the
    /// scroller.
    /// </summary>
    private void LoadPageV2()
    {
        // Clears the asset-bundle cache, forces a garbage collection and unloads unreferenced
        // assets before a new page of images is shown.
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();

        // Takes the server list itself rather than a copy; GetRange below returns a separate list,
        // so adding the placeholders leaves the server data untouched.
        lstLiveClassView = APIRequest.instance.dataListInfoLiveClass.data;
        
        // A missing or empty list returns before the scroller is given anything, so the scroller
        // keeps whatever it showed before.
        if (lstLiveClassView == null || lstLiveClassView.Count == 0)
        {
            return;
        }

        // Page 2 starts at index 20 because each page holds PAGE_SIZE items.
        int startIndex = mPageIndex * PAGE_SIZE;
        int Size      = lstLiveClassView.Count    - startIndex;
        // A clamp that uses the value as its own minimum works as min(Size, PAGE_SIZE): with 23
        // classes, page 0 gives 23 clamped to 10, and page 2 gives 23 - 20 = 3.
        Size = Mathf.Clamp(Size, Size, PAGE_SIZE);
        
        List<InfolLiveClass> pageList = lstLiveClassView.GetRange(startIndex, Size);
        
        // The previous placeholder goes first so it sits before the classes in the scroller.
        if (mPageIndex != 0)
        {
            var PreviousLiveClass = new PreviousLiveClassInfo();
            pageList.Insert(0, PreviousLiveClass);
        }

        // The last page, mTotalPage - 1, gets no next placeholder; with 3 pages only pages 0 and 1
        // get one.
        if (mPageIndex != mTotalPage - 1)
        {
            var NextLiveClass = new NextLiveClassInfo();
            pageList.Add(NextLiveClass);
        }

        if (pageList != null && pageList.Count > 0)
        {
            // Countdowns are refreshed for every status-0 class in the whole list, not only those
            // on this page, so Update finds an entry for any class the user opens; live_index
            // picks which slot's start time is counted.
            List<InfolLiveClass> PastLiveClass = lstLiveClassView.Where(lv => lv.status == 0).ToList();
            
            for (int i = 0; i < PastLiveClass.Count; i++)
            {
                InfolLiveClass currentItemLiveClassData = PastLiveClass[i];

                if (currentItemLiveClassData != null)
                {
                    if (currentItemLiveClassData.live_index == 1)
                    {
                        // The server clock goes through ToString and is parsed again inside
                        // CalculatorTimeCountDown, so fractions of a second are dropped.
                        CalculatorTimeCountDown(currentItemLiveClassData.id,
                            currentItemLiveClassData.start_time_1st,
                            current_time_server.ToString());
                    }
                    else if (currentItemLiveClassData.live_index == 2)
                    {
                        CalculatorTimeCountDown(currentItemLiveClassData.id,
                            currentItemLiveClassData.start_time_2nd,
                            current_time_server.ToString());
                    }
                }
            }
            
            // Items are passed as an array; OnBtnClickShowLiveDetail takes a class id and a
            // sprite, and OnBtnClickNextOrPreviousClick takes an int that it casts to
            // eLiveClassPageAction.
            enhancedScrollerLiveClassController.InitDatas(pageList.ToArray(), OnBtnClickShowLiveDetail,
                OnBtnClickNextOrPreviousClick);
        }

    }

   

    /// <summary>
    /// Builds lstLiveClassView from three groups of the server list: classes whose lesson_id is in
    /// the profile's finished lessons, classes without a lesson that have both first-slot times,
    /// and classes without a lesson that have neither. A class without a lesson that has only one
    /// of the two times belongs to no group and is left out.
    /// </summary>
    private void ProcessListLiveCalass()
    {
        // The second OrderBy replaces the first one as the primary key, so this list is ordered by
        // start_time_1st compared as a string.
        var lstlc = APIRequest.instance.dataListInfoLiveClass.data
            .OrderBy(x => x.view_type)
            .OrderBy(x => x.start_time_1st)
            .ToList();

        List<string> lessionFinshed = new List<string>();
        // Gathers the finished lesson ids from every level of the profile into one flat list of
        // strings.
        foreach (var levelInfo in APIRequest.instance?.profileUser?.data?.levelInfos)
        {
            lessionFinshed = lessionFinshed.Concat(levelInfo.Value.lessonFinished).ToList();
        }

        // int.Parse runs on each finished id for each class, so an id that is not a number throws
        // FormatException.
        List<InfolLiveClass> newListStar = lstlc
            .Where(lc => lessionFinshed.Exists(l => int.Parse(l) == lc.lesson_id)).OrderByDescending(x => x.start_time_1st).ToList();//live class da chơi

        List<InfolLiveClass> listTimeChuaHoc = lstlc
            .Where(lc => lc.lesson_id <= 0 && !string.IsNullOrEmpty(lc.start_time_1st) && !string.IsNullOrEmpty(lc.end_time_1st)).OrderByDescending(x => x.start_time_1st).ToList();
        
        List<InfolLiveClass> listTemp = lstlc
            .Where(lc => lc.lesson_id <= 0 && string.IsNullOrEmpty(lc.start_time_1st) && string.IsNullOrEmpty(lc.end_time_1st)).ToList();

        Debug.Log(listTemp.Count + ", Temp: " + listTemp.Count + ", " + string.Join(", ", listTemp.Select(x => x.view_type.ToString()).ToArray()));

        // The groups are merged and sorted by start time, newest first, and the Sort below then
        // orders the result by view_type.
        lstLiveClassView = listTimeChuaHoc != null
            ? listTimeChuaHoc.Concat(listTemp).Concat(newListStar).OrderByDescending(x => x.start_time_1st).ToList()
            : null;
        lstLiveClassView.Sort((ilc1, ilc2) =>
        {
            return ilc1.view_type.CompareTo(ilc2.view_type);

        });

    }

    /// <summary>
    /// Paging callback for the scroller placeholders: casts the int to eLiveClassPageAction, moves
    /// mPageIndex by one within the same bounds as ShowPage, and rebuilds the page through
    /// LoadPageV2.
    /// </summary>
    private void OnBtnClickNextOrPreviousClick(int index)
    {
        Debug.Log($"OnBtnClickNextOrPreviousClick: {index}, mPageIndex: {mPageIndex}, {mTotalPage}");
        eLiveClassPageAction action = (eLiveClassPageAction)index;
        if ((action == eLiveClassPageAction.ACTION_NEXT && mPageIndex >= mTotalPage) 
            || (action == eLiveClassPageAction.ACTION_PREVIOUS && mPageIndex <= 0))
        {
            return;
        }

        if (action == eLiveClassPageAction.ACTION_PREVIOUS)
        {
            mPageIndex--;
        }
        else if (action == eLiveClassPageAction.ACTION_NEXT)
        {
            mPageIndex++;
        }

        LoadPageV2();
    }

    /// <summary>
    /// Opens the detail for a class chosen in the scroller. It looks the class up by id in the full
    /// server list, shows the VIP popup when CheckConditionOpenDetailLiveClass refuses, and
    /// otherwise fills a new panel and lets PanelDetailTopicLiveClass set its labels through the
    /// SetData methods that match the status and live_index.
    /// </summary>
    private void OnBtnClickShowLiveDetail(int liveId, Sprite spr)
    {
        Debug.Log("OnBtnClickShowLiveDetail: " + liveId);
        // Set before the access check, so Update counts down this class even when the VIP popup is
        // shown instead of the detail.
        idLivePlaying = liveId;
        // The ?. covers a null data list; an id that is not in the list leaves FirstOrDefault
        // null, and nothing opens.
        var itemLiveClassData = APIRequest.instance.dataListInfoLiveClass.data
                   ?.Where(lv => lv.id == liveId)
                   .FirstOrDefault();
        if (itemLiveClassData != null)
        {
            if (!CheckConditionOpenDetailLiveClass(liveId.ToString(), itemLiveClassData.status))
            {
                Instantiate(popupUnlockVIPNow, transform);
            }
            else
            {
                // Parented under this object; each opening replaces the stored reference, and
                // CallbackGetLiveClass or OnClickBackFromLiveClassGame destroys the panel later.
                mPanelDetailTopicLiveClass = Instantiate(PanelDetailTopicLiveClassPrefab, transform);
                PanelDetailTopicLiveClass mPDTLC = mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>();
                mPDTLC.Title.GetComponent<Text>().text = itemLiveClassData.name;
                mPDTLC.Description.GetComponent<Text>().text = itemLiveClassData.description;
                mPDTLC.BgImgContent.GetComponent<Image>().sprite = spr;
                mIdTopicLiveClass = liveId.ToString();

                // Convert.ToDateTime parses with the current culture, and a null string gives
                // DateTime.MinValue instead of throwing.
                DateTime timeStart1 = Convert.ToDateTime(itemLiveClassData.start_time_1st);
                DateTime timeStart2 = Convert.ToDateTime(itemLiveClassData.start_time_2nd);
                
                string textLine1 =timeStart1.ToString("HH:mm");
                string textLine2 =timeStart2.ToString("HH:mm");

                switch (itemLiveClassData.status)
                {
                    case 0:
                        if (itemLiveClassData.live_index == 1)
                        {
                            mPDTLC.PhatTrucTiep.SetActive(true);
                            // Positive while the first slot is still ahead of the server clock.
                            TimeSpan diffTime1 = Convert.ToDateTime(itemLiveClassData.start_time_1st) - current_time_server;
                            mPDTLC.SetImageLine();
                            // Strictly between 0 and 600 seconds uses the 'soon' layout, and more
                            // than 600 uses the scheduled layout with the first clip; exactly 600,
                            // or a start already passed, matches neither, so no SetData method
                            // runs.
                            if (diffTime1.TotalSeconds > 0 && diffTime1.TotalSeconds < 600)
                            {
                                mPDTLC.SetDataSmaller(textLine1, textLine2);
                            }
                            else if (diffTime1.TotalSeconds > 600)
                            {
                                mPDTLC.SetDataBigger(textLine1, textLine2, anouncementVoice[0]);
                            }
                        }
                        else if (itemLiveClassData.live_index == 2)
                        {
                            TimeSpan diffTime2 = timeStart2 - current_time_server;
                            // The flag is true when more than 600 seconds remain before the second
                            // slot starts, and the second clip goes with it.
                            mPDTLC.SetDataLiveIndex2(textLine1, textLine2, diffTime2.TotalSeconds > 600, anouncementVoice[1]);
                        }
                        break;
                    case 1:
                        mPDTLC.ImageLive.SetActive(true);
                        DateTime timeLiveStart1 = Convert.ToDateTime(itemLiveClassData.start_time_1st);
                        DateTime timeLiveEnd1 = Convert.ToDateTime(itemLiveClassData.end_time_1st);
                        TimeSpan timedDiff1 = timeLiveEnd1 - current_time_server;
                        DateTime timeLiveStart2 = Convert.ToDateTime(itemLiveClassData.start_time_2nd);
                        DateTime timeLiveEnd2 = Convert.ToDateTime(itemLiveClassData.end_time_2nd);
                        TimeSpan timedDiff2 = timeLiveEnd2 - current_time_server;
                        // Joining is allowed while the server time is strictly inside either slot
                        // and at least 60 seconds remain before that slot ends. Example: slot 1
                        // ends at 10:30:00 and the clock reads 10:29:30, so 30 seconds remain and
                        // slot 1 does not allow it.
                        bool canJoin = (current_time_server > timeLiveStart1 && current_time_server < timeLiveEnd1 && timedDiff1.TotalSeconds >= 60)
                            || (current_time_server > timeLiveStart2 && current_time_server < timeLiveEnd2 && timedDiff2.TotalSeconds >= 60);
                        Debug.Log("timedDiff1:" + timedDiff1.TotalSeconds);
                        Debug.Log("timedDiff2:" + timedDiff2.TotalSeconds);
                        mPDTLC.SetDataStatus1(itemLiveClassData.live_index, textLine1, textLine2, canJoin);
                        Debug.Log("timedDiff2.TotalSeconds:" + timedDiff2.TotalSeconds);
                        break;
                    // Statuses 2 and 3 both show the replay marker; any other status shows no
                    // status element.
                    case 3:
                        mPDTLC.PhatLai.SetActive(true);
                        break;
                    case 2:
                        mPDTLC.PhatLai.SetActive(true);
                        break;
                    default:
                        break;
                }

                UsingFirebaseAnalytic.instance.LiveClassDetail(mIdTopicLiveClass);
            }
        }
    }

    /// <summary>
    /// Card-based page builder used by ShowPage: empties TopicLiveClassParent, adds a previous
    /// button unless on page 0, one card per class in the page range, and a next button unless on
    /// the last page, and logs the time it took. Each card is styled by status and keeps the class
    /// data that ShowPanelTopicDetailLiveClass reads later.
    /// </summary>
    private void LoadPage()
    {
        Stopwatch sw = Stopwatch.StartNew();
        Debug.Log("LoadPage");
        int startIndex = mPageIndex * PAGE_SIZE;
        int endIndex = startIndex + PAGE_SIZE;
        // Works as min(endIndex, count): with 23 classes, page 2 runs from 20 to 30 clamped to 23.
        endIndex = Mathf.Clamp(endIndex, endIndex, APIRequest.instance.dataListInfoLiveClass.data.Count);
        // Each child is detached before Destroy because Destroy only takes effect at the end of
        // the frame; without the detach childCount would never drop and the loop would not end.
        while (TopicLiveClassParent.transform.childCount > 0)
        {
            GameObject go = TopicLiveClassParent.transform.GetChild(0).gameObject;
            go.transform.parent = null;
            Destroy(go);
        }

        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();

        if (mPageIndex != 0)
        {
            GameObject btnPrevious = Instantiate(mPreviousBtnPref, TopicLiveClassParent.transform).gameObject.transform.GetChild(0).gameObject;
            btnPrevious.GetComponent<Button>().onClick.AddListener(() => ShowPage(eLiveClassPageAction.ACTION_PREVIOUS));
        }
        // The content is moved back to x = 0 so a new page starts at its left edge.
        var tempPos = TopicLiveClassParent.GetComponent<RectTransform>().localPosition;
        tempPos.x = 0;
        TopicLiveClassParent.GetComponent<RectTransform>().localPosition = tempPos;
        for (int i = startIndex; i < endIndex; i++)
        {
            // pItemListLiveClass is declared inside the loop, so each click listener captures its
            // own card.
            GameObject pItemListLiveClass = Instantiate(ItemListLiveClassPrefab, TopicLiveClassParent.transform);
            ItemTopicLiveClass itl = pItemListLiveClass.GetComponent<ItemTopicLiveClass>();
            pItemListLiveClass.GetComponent<Button>().onClick.AddListener(() => ShowPanelTopicDetailLiveClass(pItemListLiveClass));
            itl.textTitle.text = APIRequest.instance.dataListInfoLiveClass.data[i].name;
            itl.description = APIRequest.instance.dataListInfoLiveClass.data[i].description;
            itl.status = APIRequest.instance.dataListInfoLiveClass.data[i].status;
            itl.liveIndex = APIRequest.instance.dataListInfoLiveClass.data[i].live_index;
            itl.idTopicLiveClass = APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString();
            itl.timeStart1 = APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st;
            itl.timeStart2 = APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd;
            itl.timeEnd1 = APIRequest.instance.dataListInfoLiveClass.data[i].end_time_1st;
            itl.timeEnd2 = APIRequest.instance.dataListInfoLiveClass.data[i].end_time_2nd;

            // Fills the card image from the local cache or a download started by LoadImage.
            LoadImage(APIRequest.instance.dataListInfoLiveClass.data[i].imagePath, itl.ImgTitle);

            DateTime time1 = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st);
            DateTime time2 = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd);

            switch (itl.status)
            {
                case 0:
                    if (itl.liveIndex == 1)
                    {
                        // The countdown uses the slot that live_index marks as the next one.
                        CalculatorTimeCountDown(APIRequest.instance.dataListInfoLiveClass.data[i].id, APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st, current_time_server.ToString());
                    }
                    else if (itl.liveIndex == 2)
                    {
                        CalculatorTimeCountDown(APIRequest.instance.dataListInfoLiveClass.data[i].id, APIRequest.instance.dataListInfoLiveClass.data[i].start_time_2nd, current_time_server.ToString());
                    }
                    itl.groupTime.SetActive(true);
                    // Children 2 and 3 hold the HH:mm times of the two slots;
                    // ShowPanelTopicDetailLiveClass copies these texts into the detail panel.
                    itl.groupTime.transform.GetChild(2).GetComponent<Text>().text = time1.ToString("HH:mm");
                    itl.groupTime.transform.GetChild(3).GetComponent<Text>().text = time2.ToString("HH:mm");
                    // Not-yet-started cards get a white background and live cards a light blue
                    // one.
                    itl.Bg.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = new Color32(255, 255, 255, 255);
                    // Keeps the last status-0 card built on this page.
                    mItemListLiveClass = pItemListLiveClass;
                    break;
                case 1:
                    itl.groupTime.SetActive(true);
                    itl.groupTime.transform.GetChild(2).GetComponent<Text>().text = time1.ToString("HH:mm");
                    itl.groupTime.transform.GetChild(3).GetComponent<Text>().text = time2.ToString("HH:mm");
                    itl.Bg.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().color = new Color32(00, 196, 251, 255);
                    itl.IconLive.SetActive(true);
                    break;
                case 3:
                    itl.groupScore.SetActive(true);
                    // Group separators are turned into dots: with a culture that groups by comma,
                    // 12345 prints as 12,345 and shows as 12.345.
                    itl.groupScore.transform.GetChild(0).GetComponent<Text>().text = APIRequest.instance.dataListInfoLiveClass.data[i].num_gift.ToString("N0").Replace(",",".");

                    // Stars are filled only when the profile has an average score for this class
                    // id; otherwise all stay empty.
                    if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.liveClassInfo != null && APIRequest.instance.profileUser.data.liveClassInfo.avgPoints.ContainsKey(APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()))
                    {
                        // An average under 30 fills one star, 30 up to under 70 fills two, and 70
                        // or more fills three; for example 45 fills two.
                        if (APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] < 30)
                        {
                            itl.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                        }
                        else if (30 <= APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] && APIRequest.instance.profileUser.data.liveClassInfo.avgPoints[APIRequest.instance.dataListInfoLiveClass.data[i].id.ToString()] < 70)
                        {
                            itl.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                            itl.listStar[1].transform.GetChild(0).gameObject.SetActive(true);
                        }
                        else
                        {
                            itl.listStar[0].transform.GetChild(0).gameObject.SetActive(true);
                            itl.listStar[1].transform.GetChild(0).gameObject.SetActive(true);
                            itl.listStar[2].transform.GetChild(0).gameObject.SetActive(true);
                        }
                    }
                    break;
                case 2:
                    itl.groupNotify.SetActive(true);
                    break;
                default:
                    break;
            }
            // i is 0 only on page 0, so a fetch with type 1 opens the detail of the first class on
            // the first page.
            if (i == 0 && typeFollow == 1)
            {
                ShowPanelTopicDetailLiveClass(pItemListLiveClass);
            }
        }
        if (mPageIndex != mTotalPage - 1)
        {
            GameObject btnNext = Instantiate(mNextBtnPref, TopicLiveClassParent.transform).gameObject.transform.GetChild(0).gameObject;
            btnNext.GetComponent<Button>().onClick.AddListener(() => ShowPage(eLiveClassPageAction.ACTION_NEXT));
        }
        sw.Stop();
        Debug.Log("LoadPage: " + sw.ElapsedMilliseconds);
    }

    /// <summary>
    /// Handles the list fetch result. On success it removes the old cards, seeds and restarts the
    /// server clock, computes the page count and shows page 0 through LoadPageV2, or shows
    /// BgNotLiveClass when the list is empty; on failure it shows the network-disconnected popup on
    /// canvas2.
    /// </summary>
    private void CallbackGetListInfoLiveClass(bool callback)
    {
        PopupManager.HideAll();
        if (callback)
        {
            if (TopicLiveClassParent.transform.childCount > 0)
            {
                // Destroying children while looping over the transform works because Destroy is
                // deferred to the end of the frame.
                foreach (Transform child in TopicLiveClassParent.transform)
                {
                    Destroy(child.gameObject);
                }
            }
            if (APIRequest.instance.dataListInfoLiveClass.data.Count > 0)
            {
                // Only the first entry's current_time is read to seed the clock.
                current_time_server = Convert.ToDateTime(APIRequest.instance.dataListInfoLiveClass.data[0].current_time);
                // The old coroutine is stopped first so the clock never ticks twice per second.
                if (updateTimeServerRoutine != null) StopCoroutine(updateTimeServerRoutine);
                updateTimeServerRoutine = StartCoroutine(UpdateTimeServer());

                BgNotLiveClass.SetActive(false);
                // Integer division plus one for a remainder: 23 classes give 2, then 3 because 23
                // % 10 = 3.
                mTotalPage = APIRequest.instance.dataListInfoLiveClass.data.Count / PAGE_SIZE;
                if (APIRequest.instance.dataListInfoLiveClass.data.Count % PAGE_SIZE != 0)
                {
                    mTotalPage++;
                }
                // Every successful fetch starts again at the first page.
                mPageIndex = 0;
                LoadPageV2();

            }
            else
            {
                BgNotLiveClass.SetActive(true);
            }
        }
        else
        {
            GameObject go = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            go.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            go.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }

    /// <summary>
    /// Card-based version of OnBtnClickShowLiveDetail: everything is read from the
    /// ItemTopicLiveClass filled by LoadPage, including the HH:mm texts in groupTime children 2 and
    /// 3, and the panel's line images, label texts, colours and buttons are set directly here.
    /// </summary>
    public void ShowPanelTopicDetailLiveClass(GameObject pItemListClass)
    {
        // Logs the card's class id.
        Debug.Log("[liveclass] bat dau click item liveclass:" + pItemListClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass);
        // Non-VIP users blocked by CheckConditionOpenDetailLiveClass get the unlock popup instead
        // of the detail.
        if (!CheckConditionOpenDetailLiveClass(pItemListClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass, pItemListClass.GetComponent<ItemTopicLiveClass>().status))
        {
            Instantiate(popupUnlockVIPNow, transform);
        }
        else
        {
            mPanelDetailTopicLiveClass = Instantiate(PanelDetailTopicLiveClassPrefab, transform);
            PanelDetailTopicLiveClass mPDTLC = mPanelDetailTopicLiveClass.GetComponent<PanelDetailTopicLiveClass>();
            mPDTLC.Title.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().textTitle.text;
            mPDTLC.Description.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().description;
            mPDTLC.BgImgContent.GetComponent<Image>().sprite = pItemListClass.GetComponent<ItemTopicLiveClass>().ImgTitle.GetComponent<UnityEngine.UI.ProceduralImage.ProceduralImage>().sprite;
            // Needed later by OnClickLiveClass to request this class.
            mIdTopicLiveClass = pItemListClass.GetComponent<ItemTopicLiveClass>().idTopicLiveClass;
            switch (pItemListClass.GetComponent<ItemTopicLiveClass>().status)
            {
                case 0:
                    if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 1)
                    {
                        mPDTLC.PhatTrucTiep.SetActive(true);
                        DateTime time1 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeStart1);
                        System.TimeSpan diffTime1 = time1 - current_time_server;
                        mPDTLC.ImgLine1.GetComponent<Image>().sprite = mPDTLC.SpriteTime;
                        mPDTLC.ImgLine1.GetComponent<Image>().SetNativeSize();
                        mPDTLC.ImgLine2.GetComponent<Image>().sprite = mPDTLC.SpriteTime;
                        mPDTLC.ImgLine2.GetComponent<Image>().SetNativeSize();
                        // Same thresholds as OnBtnClickShowLiveDetail: red labels for a slot less
                        // than 600 seconds away, grey labels with the not-yet button for one
                        // further away, and neither for exactly 600 or a passed start.
                        if (diffTime1.TotalSeconds > 0 && diffTime1.TotalSeconds < 600)
                        {
                            mPDTLC.TextLine1.GetComponent<Text>().text = "Sắp diễn ra";
                            mPDTLC.TextLine1.GetComponent<Text>().color = new Color32(255, 00, 00, 255);
                            mPDTLC.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                            mPDTLC.TextTimeLine1.GetComponent<Text>().color = new Color32(255, 00, 00, 255);
                            mPDTLC.TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
                            mPDTLC.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                            mPDTLC.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                            mPDTLC.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        }
                        else if (diffTime1.TotalSeconds > 600)
                        {
                            mPDTLC.TextLine1.GetComponent<Text>().text = "Khung giờ thứ nhất";
                            mPDTLC.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                            mPDTLC.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                            mPDTLC.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                            mPDTLC.TextLine2.GetComponent<Text>().text = "Khung giờ thứ hai";
                            mPDTLC.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                            mPDTLC.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                            mPDTLC.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                            // The not-yet button appears and its clip plays only when the slot is
                            // more than 600 seconds away; Update hides it once the countdown drops
                            // to 600.
                            mPDTLC.btnChuaDenGio.SetActive(true);

                            mPDTLC.btnChuaDenGio.GetComponent<AudioSource>().clip = anouncementVoice[0];
                            mPDTLC.btnChuaDenGio.GetComponent<AudioSource>().Play();
                        }

                    }
                    else if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 2)
                    {
                        // For live_index 2 the first slot is shown as already held, and the second
                        // is timed against the server clock.
                        DateTime time2 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeStart2);
                        System.TimeSpan diffTime2 = time2 - current_time_server;

                        mPDTLC.PhatTrucTiep.SetActive(true);
                        mPDTLC.ImgLine1.GetComponent<Image>().sprite = mPDTLC.SpriteTime;
                        mPDTLC.ImgLine1.GetComponent<Image>().SetNativeSize();
                        mPDTLC.ImgLine2.GetComponent<Image>().sprite = mPDTLC.SpriteTime;
                        mPDTLC.ImgLine2.GetComponent<Image>().SetNativeSize();
                        mPDTLC.TextLine1.GetComponent<Text>().text = "Đã diễn ra";
                        mPDTLC.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        mPDTLC.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                        mPDTLC.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        mPDTLC.TextLine2.GetComponent<Text>().text = "Sắp diễn ra";
                        mPDTLC.TextLine2.GetComponent<Text>().color = new Color32(255, 00, 00, 255);
                        mPDTLC.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                        mPDTLC.TextTimeline2.GetComponent<Text>().color = new Color32(255, 00, 00, 255);
                        // The not-yet button and the second clip appear only when the second slot
                        // is more than 600 seconds away.
                        if (diffTime2.TotalSeconds > 600)
                        {
                            mPDTLC.btnChuaDenGio.SetActive(true);
                            mPDTLC.btnChuaDenGio.GetComponent<AudioSource>().clip = anouncementVoice[1];
                            mPDTLC.btnChuaDenGio.GetComponent<AudioSource>().Play();
                        }
                    }
                    break;
                case 1:
                    // Live classes show the live badge, with the live line image on whichever slot
                    // live_index marks.
                    mPDTLC.ImageLive.SetActive(true);
                    if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 1)
                    {
                        mPDTLC.PhatTrucTiep.SetActive(true);
                        mPDTLC.ImgLine1.GetComponent<Image>().sprite = mPDTLC.SpriteLive;
                        mPDTLC.ImgLine1.GetComponent<Image>().SetNativeSize();
                        mPDTLC.ImgLine2.GetComponent<Image>().sprite = mPDTLC.SpriteTime;
                        mPDTLC.ImgLine2.GetComponent<Image>().SetNativeSize();
                        mPDTLC.TextLine1.GetComponent<Text>().text = "Đang phát trực tiếp";
                        mPDTLC.TextLine1.GetComponent<Text>().color = new Color32(255, 00, 00, 255);
                        mPDTLC.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                        mPDTLC.TextTimeLine1.GetComponent<Text>().color = new Color32(255, 00, 00, 255);
                        mPDTLC.TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
                        mPDTLC.TextLine2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        mPDTLC.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                        mPDTLC.TextTimeline2.GetComponent<Text>().color = new Color32(84, 84, 84, 255);

                        // The join button shows only while at least 60 seconds remain before the
                        // first slot ends: 59 seconds left hides it, and 60 shows it.
                        DateTime time1 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeEnd1);
                        System.TimeSpan diffTime1 = time1 - current_time_server;
                        if (diffTime1.TotalSeconds < 60)
                        {
                            mPDTLC.BtnThamGiaLiveClass.SetActive(false);
                        }
                        else
                        {
                            mPDTLC.BtnThamGiaLiveClass.SetActive(true);
                        }

                    }
                    else if (pItemListClass.GetComponent<ItemTopicLiveClass>().liveIndex == 2)
                    {
                        mPDTLC.PhatTrucTiep.SetActive(true);
                        mPDTLC.ImgLine1.GetComponent<Image>().sprite = mPDTLC.SpriteTime;
                        mPDTLC.ImgLine1.GetComponent<Image>().SetNativeSize();
                        mPDTLC.ImgLine2.GetComponent<Image>().sprite = mPDTLC.SpriteLive;
                        mPDTLC.ImgLine2.GetComponent<Image>().SetNativeSize();
                        mPDTLC.TextLine1.GetComponent<Text>().text = "Đã diễn ra";
                        mPDTLC.TextLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        mPDTLC.TextTimeLine1.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(2).GetComponent<Text>().text;
                        mPDTLC.TextTimeLine1.GetComponent<Text>().color = new Color32(84, 84, 84, 255);
                        mPDTLC.TextLine2.GetComponent<Text>().text = "Đang phát trực tiếp";
                        mPDTLC.TextLine2.GetComponent<Text>().color = new Color32(255, 00, 00, 255);
                        mPDTLC.TextTimeline2.GetComponent<Text>().text = pItemListClass.GetComponent<ItemTopicLiveClass>().groupTime.transform.GetChild(3).GetComponent<Text>().text;
                        mPDTLC.TextTimeline2.GetComponent<Text>().color = new Color32(255, 00, 00, 255);

                        // Same 60-second rule, measured against the end of the second slot.
                        DateTime time2 = Convert.ToDateTime(pItemListClass.GetComponent<ItemTopicLiveClass>().timeEnd2);
                        System.TimeSpan diffTime2 = time2 - current_time_server;
                        if (diffTime2.TotalSeconds < 60)
                        {
                            mPDTLC.BtnThamGiaLiveClass.SetActive(false);
                        }
                        else
                        {
                            mPDTLC.BtnThamGiaLiveClass.SetActive(true);
                        }
                    }
                    break;
                case 3:
                    mPDTLC.PhatLai.SetActive(true);
                    break;
                case 2:
                    mPDTLC.PhatLai.SetActive(true);
                    break;
                default:
                    break;
            }

            UsingFirebaseAnalytic.instance.LiveClassDetail(mIdTopicLiveClass);
        }
    }

    /// <summary>
    /// Decides whether a detail may open. VIP users always pass, and non-VIP users pass for status
    /// 0 or 1; for status 2 or 3 they pass only for the first such class in server order that has a
    /// start time, and any other status returns false for them.
    /// </summary>
    bool CheckConditionOpenDetailLiveClass(string idLiveClass, int statusLiveClass)
    {
        if (!Define.isUserVip())
        {
            if (statusLiveClass == 0 || statusLiveClass == 1)
            {
                return true;
            }
            else if (statusLiveClass == 2 || statusLiveClass == 3)
            {
                // Collects, in server order, the status 2 or 3 classes that have a first-slot
                // start time.
                List<InfolLiveClass> listLiveClass = new List<InfolLiveClass>();
                for (int i = 0; i < APIRequest.instance.dataListInfoLiveClass.data.Count; i++)
                {
                    if (APIRequest.instance.dataListInfoLiveClass.data[i].status == 2 || APIRequest.instance.dataListInfoLiveClass.data[i].status == 3)
                    {
                        if (!string.IsNullOrEmpty(APIRequest.instance.dataListInfoLiveClass.data[i].start_time_1st))
                        {
                            listLiveClass.Add(APIRequest.instance.dataListInfoLiveClass.data[i]);
                        }
                    }
                }
                if (listLiveClass.Count > 0)
                {
                    // Only the first collected class is open: with replays 7, 9 and 12 in that
                    // order, only id 7 passes.
                    if (Convert.ToString(listLiveClass[0].id).Equals(idLiveClass))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Records whether the session is a replay, logs the mode to analytics, and requests the class
    /// chosen in the last opened detail.
    /// </summary>
    public void OnClickLiveClass(bool isReplay)
    {

        mIsReplay = isReplay;
        if (mIsReplay)
        {
            UsingFirebaseAnalytic.instance.PlayLiveClass("VOD");
        }
        else
        {
            UsingFirebaseAnalytic.instance.PlayLiveClass("LIVE");
        }
        // Needs mIdTopicLiveClass set by opening a detail first; the result arrives in
        // CallbackGetLiveClass.
        StartCoroutine(APIRequest.instance.ApiGetLiveClass(mIdTopicLiveClass, DataManager.Instance.jalnenixKeyProfile.profileid, CallbackGetLiveClass));
    }

    private void CallbackGetLiveClass(bool callback)
    {
        // The detail panel is removed in both outcomes.
        if (mPanelDetailTopicLiveClass)
        {
            Destroy(mPanelDetailTopicLiveClass);
        }
        if (callback)
        {
            // Loaded additively, so this screen stays loaded underneath; OnApplicationPause checks
            // whether Game is loaded before sending the player home.
            SceneManager.LoadScene("Game", LoadSceneMode.Additive);
        }
        else
        {
            Debug.Log("Dev panel 13");
            // This object is deactivated, which also stops Update, and the network-disconnected
            // popup is shown on canvas2.
            gameObject.SetActive(false);
            GameObject go = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            go.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            go.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }


    /// <summary>
    /// Non-VIP users get the upgrade banner; VIP users get the list refetched with type 0 through
    /// the _IsGetNewListLiveClass trigger.
    /// </summary>
    void CheckConditionShowBannerUpgradeVIPUser()
    {
        if (!Define.isUserVip())
        {
            Instantiate(bannerUpgradeVIPNow, transform);
        }
        else
        {
            _IsGetNewListLiveClass = true;
        }
    }


    /// <summary>
    /// Moves the server clock forward one second after each WaitForSeconds(1), which follows scaled
    /// game time and ends on frame boundaries, so the clock is only as exact as those waits; every
    /// fetch seeds it again.
    /// </summary>
    IEnumerator UpdateTimeServer()
    {
        while (true)
        {
            current_time_server = current_time_server.AddSeconds(1);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Stores the seconds from pTimeCureent to pTimeStart under the class id, replacing any older
    /// value; both strings are parsed with Convert.ToDateTime. Example: a start of 10:00:00 and a
    /// server time of 09:50:30 give 570 seconds, and a start already passed gives a negative value.
    /// </summary>
    void CalculatorTimeCountDown(int liveid, string pTimeStart, string pTimeCureent)
    {
        DateTime time2 = Convert.ToDateTime(pTimeCureent);
        System.TimeSpan diffTime2 = Convert.ToDateTime(pTimeStart) - time2;
        secondsCountDownLiveClass[liveid] = (float)diffTime2.TotalSeconds;
    }

    /// <summary>
    /// Returns to the home scene after ending the countdown of the current class and resetting
    /// DataManager state and its channel marker.
    /// </summary>
    public void OnClickBackPanelListLiveClass()
    {
        // Setting the value to zero ends the countdown; when no class was opened this writes an
        // entry under key 0.
        secondsCountDownLiveClass[idLivePlaying] = 0;
        DataManager.Instance.ResetData();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        Define.loadScene(Define.SCENE_HOME);

    }

    /// <summary>
    /// Users who have not done the tutorial and are below level 2, and VIP users, only get a log
    /// entry; everyone else gets the upgrade banner on canvas2 and loses the open detail panel.
    /// </summary>
    public void OnClickBackFromLiveClassGame()
    {
        if ((PlayerPrefs.GetInt("Tutorial", 0) == 0 && DataManager.Instance.getLevel() < 2)
            || Define.isUserVip())
        {
            Debug.LogError("Hihihii");
        }
        else
        {
            Debug.LogError("Hehehehee");
            Instantiate(bannerUpgradeVIPNow, canvas2.transform);
            Destroy(mPanelDetailTopicLiveClass);
        }
    }

    #region Creat Avatar

    /// <summary>
    /// Shows a card image from the copy under persistentDataPath when one exists, and otherwise
    /// downloads it. The cache path is built from urlImg before the domain is prefixed, so a
    /// relative path such as /img/a.png is cached at persistentDataPath + /img/a.png whichever
    /// domain serves it.
    /// </summary>
    public void LoadImage(string urlImg, GameObject pItemNotify)
    {
        string pa_urlImg = Application.persistentDataPath + urlImg;
        if (!urlImg.Contains("https://"))
        {
            if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
            {
                urlImg = LocalPathUtils.domainSollabex + urlImg;
            }
            else
            {
                urlImg = LocalPathUtils.domain + urlImg;
            }
        }
        if (!System.IO.File.Exists(pa_urlImg))
        {
            DownloadImage(urlImg, pa_urlImg, pItemNotify);
        }
        else
        {
            if (pItemNotify != null)
            {
                byte[] bytes = System.IO.File.ReadAllBytes(pa_urlImg);
                // The texture starts at 8x8 and LoadImage resizes it to the decoded image; the
                // sprite's pivot is the bottom-left corner.
                Texture2D texture = new Texture2D(8, 8);
                texture.LoadImage(bytes);
                Sprite spr = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0, 0));
                pItemNotify.GetComponent<Image>().sprite = spr;
            }

        }

    }

    /// <summary>
    /// Creates a texture request for url and runs it as a coroutine on this object, so destroying
    /// the object stops the download.
    /// </summary>
    public void DownloadImage(string url, string pathToSaveImage, GameObject pItemNotify)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        StartCoroutine(_downloadImage(www, pathToSaveImage, pItemNotify));
    }

    /// <summary>
    /// After the request ends the image is hidden and is enabled again only on success, so a failed
    /// download leaves the card image disabled. On success the response is written to savePath,
    /// creating its folder first, so the next LoadImage reads the image from disk.
    /// </summary>
    IEnumerator _downloadImage(UnityWebRequest www, string savePath, GameObject pItemNotify)
    {
        yield return www.SendWebRequest();
        if (pItemNotify != null)
        {
            pItemNotify.GetComponent<Image>().enabled = false;
        }
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Success");
            if (pItemNotify != null)
            {

                Sprite s = DownloadHandlerTexture.GetContent(www).ToSprite();
                pItemNotify.GetComponent<Image>().sprite = s;
                pItemNotify.GetComponent<Image>().enabled = true;
            }
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(savePath)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(savePath));
            }
            SaveImageToDisk(savePath, www);
        }
        else
        {
            Debug.Log("Error: " + www.error);
            // On failure the request is disposed here; on success SaveImageToDisk disposes it
            // after writing.
            www.Dispose();
        }
    }

    /// <summary>
    /// Writes the downloaded bytes on a thread-pool task so the main thread keeps running, and
    /// disposes the request only afterwards.
    /// </summary>
    async void SaveImageToDisk(string savePath, UnityWebRequest www)
    {
        // The bytes are taken on the main thread before the await, so the task never touches the
        // request or its handler.
        byte[] data = www.downloadHandler.data;
        await System.Threading.Tasks.Task.Run(() =>
        {
            System.IO.File.WriteAllBytes(savePath, data);
        });
        www.Dispose();
    }

    #endregion
}
