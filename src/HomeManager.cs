using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Lean.Localization;
using DG.Tweening;
using UnityWebGLSpeechDetection;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using StaticConfig;
using LearningReport;

public class HomeManager : MonoBehaviour
{
    #region Varible

    public static HomeManager instance;
    
    [Header("Panel UI")]
    public GameObject Loadding1;
    public GameObject Loadding2;
    public GameObject PanelUnit;
    public GameObject PanelPart;
    public GameObject PanelUpdatePopup;
    public GameObject PanelHome;
    public GameObject HomeParent;
    public static int firstCheckPermission = 0;
    public GameObject PanelParentLock;
    public GameObject PanelPopUpPanelThongBao;
    public GameObject PopUpFull;
    public GameObject panelToCategory;
    public CanvasScaler canvas;//Panel Home
    public CanvasScaler canvas2;
    private static int isShowUpdatePopup = 0;
    public GameObject BannerSticker;
    public GameObject btnInfoParent;
    public GameObject btnMath;
    public GameObject popupQuyenTruyCapMicro;
    public GameObject PanelPopUpUserFree;
    public GameObject Intro;
    public GameObject PanelRateAppPrefab;
    public FullScreen fullScreen;
    public Button btnBackPart;
    public GameObject PanelPopupWarrningKQHTPrefab;
    private GameObject mPartReport = null;
    public GameObject PanelLessonReportPrefab;
    public GameObject PanelAddStickerPrefab;
    public GameObject PanelCuoikyReportPrefab;
    public GameObject bantayHuongDan;
    public GameObject BtnLiveClass;
    public GameObject BtnCategory;
    public GameObject popupJoinLiveClassNow;
    public GameObject panelQuit;
    [SerializeField]
    private GameObject PanelGiftCategory;
    
    public GameObject BGRepeat;
    public GameObject Bird;
    public GameObject BirdBg;
    public Transform PointCheckBot;
    public Transform PointCheckLeft;
    public Transform PointCheckRight;
    public GameObject LoaddingMath;

    private GameObject panelBoMe;
    [Header("Collection")]
    public GameObject[] listCarUnitPrefab;
    public GameObject[] listCarUniActivityPrefab;
    public GameObject[] listLevelDetail;
    private List<int> unitIndex;
    [Header("Prefabs")]
    public GameObject ListUnitParent;
    public GameObject ListLessonParent;
    public GameObject LessonPrefab;
    public GameObject LessonActivityPrefab;
    public GameObject LevelPrefab;
    public GameObject PartPrefab;
    public GameObject ItemListLevelPrefab;
    public GameObject StickerUnitPrefab;
    public GameObject StickerFakeUnitPrefab;
    public GameObject PartReportPrefab;
    public GameObject TargetLessonPrefab;

    [Header("Variable")]
    bool checkLoaddingPart;
    [Header("Variable")]
    bool checkLoaddingLesson;
    public bool UnlockAllLessonAndPart;
    public int totalWordLearned;
    public int totalSentenceLearned;
    public int lessonFinished;
    public float pointAvg, pointListen, pointSpeak, pointReads, pointWrite;
    public int indexLoadingPart;
    public int indexTotalLoaddingPart;
    public int indexLoaddingLesson;
    public int indexLoaddingLessonTotal;
    public bool isTestQuayManHinh = false;
    int indexMove = 0;
    int indexMoveSticker = 0;
    public int indexPartMax;
    bool isShowWarrningKQHT = false;
    public bool BuildTestGame = false;
    public static bool checkInitSpeechPC = false;
    public bool isBackHome = false;
    public static bool checkEnablePanelPopUpUserFree = false;
    public bool isShowEffectStar = false;
    public static string mCurrentThemeEvent = "Tet";


    public Text TextLevel;
    public Text NameLesson;
    public Text DesLesson;
    private Color[] bgColorPart = { new Color32(255, 223, 64, 255), new Color32(255, 175, 69, 255), new Color32(255, 131, 89, 255), new Color32(255, 113, 105, 255), new Color32(255, 81, 89, 255) };
    public List<GameObject> listLesson = new List<GameObject>();
    public List<GameObject> listActivity = new List<GameObject>();
    public List<GameObject> listPart = new List<GameObject>();
    public List<GameObject> listLevel = new List<GameObject>();
    public ScrollRect scrollRectUnit;
    public ScrollRect scrollRectPart;
    public Home_Lesson lessionSelected;
    List<GameObject> listUnit = new List<GameObject>();
    public Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();
    private bool _startUpPoint;

    public bool _StartUpPoint
    {
        set
        {
            _startUpPoint = value;
            if (_startUpPoint == true)
            {
                _startUpPoint = false;
            }
        }
        get
        {
            return _startUpPoint;
        }
    }

    public MuteSwitchDetector detector;
    public OpenAppSettingController openAppSettingController;
    public GameObject popupMuteIOS;
    public PanelUnitIconsController iconsController;
    public ParticleSystem mEventVFXPref;
    private ParticleSystem mEventVFXObj;
    public Text txtLog;
    public bool mIsWin7_Build = false;
    [HideInInspector]
    public DateTime timeStartStep;
    [HideInInspector]
    public DateTime timeEndStep;
    private ISpeechDetectionPlugin _mSpeechDetectionPlugin;
    private string tenNgay;
    [HideInInspector]
    public string textUnLockUnitHocTrongTuan;
    private System.Diagnostics.Process myProcess;

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);
    #endregion

    private void OnDestroy()
    {
        BtnLiveClass = null;
        BtnCategory = null;

        PanelGiftCategory = null;
        BGRepeat = null;
        Bird = null;
        LoaddingMath = null;
        Intro = null;
        instance = null;
    }
	
    IEnumerator CheckLocalNotification()
    {
        yield return new WaitForSeconds(0.5f);
        PlayerPrefs.SetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.YES);
        // Runs once per install; RESET_US_1 is set before the branches.
        if (PlayerPrefs.GetString(DataInfo.RESET_US_1, DataInfo.NO).Equals(DataInfo.NO))
        {
            PlayerPrefs.SetString(DataInfo.RESET_US_1, DataInfo.YES);
            // Requires listLesson to be filled; it is started at the end of the unit callback.
            if (listLesson[0].GetComponent<Home_Lesson>().isLessonCompleted == true)
            {
                CasePushNotificationCtrls.instance.CancelNotification_RegisterLogin();
                yield return new WaitForSeconds(0.5f);
                if (APIRequest.instance.userInfo.info.days_vip == 0)
                {
                    CasePushNotificationCtrls.instance.SendNotification_RegisterVip();
                }

                // Marks every first-lesson condition as done, so those reminders are not scheduled
                // later.
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.YES);
            }
            else
            {
                CasePushNotificationCtrls.instance.CancelNotification_RegisterLogin();
                yield return new WaitForSeconds(0.5f);
                CasePushNotificationCtrls.instance.SendNotification_LearnPart1Lession1();
            }
        }
    }

    void Awake()
    {
        instance = this;
    }
    
    void Start()
    {
        //Init before scroll rect unit recalculate content size
        if (!DataManager.Instance.jalnenixCategoryConfig.isCheckNewDayOnly)
        {
            DataManager.Instance.jalnenixCategoryConfig.isCheckNewDayOnly = true;
            Define.checkNewDay();
        }
        UsingFirebaseAnalytic.instance.TrackingUnvipOpenHome();
        mIsWin7_Build = AppConfig.GetInstance().mIsWin7Build;
        
        // Win32 ShowWindow with 3 maximises the active window.
#if UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
        ShowWindow(GetActiveWindow(), 3);
#endif
        LocalStickerProfile.Instance.LoadProfile();
        TetEventManager.Instance.CheckAndEnableEvent();
        if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS == false)
        {
            // The block runs only when isBuildAndroidNative_IOS is false.
            GC.Collect();
            Debug.Log("Linh get window: " + GetActiveWindow().ToString());
            ShowWindow(GetActiveWindow(), 3);
            if (mIsWin7_Build == true && checkInitSpeechPC == false)
            {
                StartCoroutine(InitSpeechPC());
                checkInitSpeechPC = true;
            }

            Debug.Log("DEBUG PLATFORM RUNTIME" + Application.platform);

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // With vSyncCount set, Unity ignores targetFrameRate; 2 means one frame per two
            // refreshes.
            QualitySettings.vSyncCount = 2;
            Application.targetFrameRate = 100;
            InitData();
            
            UnlockUnitHocTrongTuan();
            CheckAndChangeStageUserStudy();
            ShowOrHideButton();
            UsingFirebaseAnalytic.instance.HomeScreenView();
            SaveImageThemes();
            ChangeDomainThai();
            StartCoroutine(CheckNewVersion());
            RegisterLoginController.isShowLoginPanelNow = false;
        }

        unitIndex = new List<int>();
        VideoCallDownloadCtrl.Instance.Init();
        PanelHome.GetComponent<PanelUnitIconsController>().CheckShowReportBtn();
        
    }

    void ShowOrHideButton()
    {
        ShowOrHideJalnenixMath();
        ShowOrHideLiveClass();
    }
    
    void InitData()
    {
        isShowWarrningKQHT = false;//hàm này cần cho tránh xung đột
        lessonFinished = 0;
        pointListen = 0;
        pointSpeak = 0;
        pointReads = 0;
        pointWrite = 0;
        pointAvg = 0;
        TextLevel.text = PlayerPrefs.GetString("TextLevel", "1");
        DataManager.Instance.AddLoadHome();

        DataManager.Instance.jalnenixMathConfig.idLevelMath = PlayerPrefs.GetInt(DataInfo.ID_LEVEL_MATH, 31);
        DataManager.Instance.jalnenixMathConfig.levelMath = PlayerPrefs.GetInt(DataInfo.LEVEL_MATH, 1);
        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.NONE;
        if (APIRequest.instance.userInfo != null)
        {
            DataManager.Instance.jalnenixKeyProfile.vipDay = APIRequest.instance.userInfo.info.days_vip;
            if(Define.isUserVip())
            {
                // FIX LOI USER VIP VAN HIEN THONG BAO THANH TOAN
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
            }
        }

        if (Define.isUserVip())
        {
            DataManager.Instance.jalnenixKeyBool.checkVipDay = true;
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
        }

        DataManager.Instance.jalnenixCategoryConfig.isCategoryAlive = false;
        DataManager.Instance.jalnenixKeyProfile.deviceId = SystemInfo.deviceUniqueIdentifier;
        DataManager.Instance.jalnenixKeyProfile.userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        DataManager.Instance.jalnenixKeyProfile.token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        DataManager.Instance.jalnenixKeyProfile.profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        DataManager.Instance.ResetDataHome();

        Define.SetJalnenixEnglish();

        Resources.UnloadUnusedAssets();
        // Empties Unity's downloaded AssetBundle cache on every home load.
        Caching.ClearCache();
        SoundManager.instance.ChangeMusicEn();

        DataManager.Instance.jalnenixKeyInt.mTypeLesson = 0;
        ChangeDomainThai();
        isShowWarrningKQHT = false;
        RegisterLoginController.isShowLoginPanelNow = false;

        unitIndex = new List<int>();
        VideoCallDownloadCtrl.Instance.Init();
        DataManager.Instance.ResetDataHome();
        DataManager.Instance.GetNumGameCategory();
    }

    void OnEnable()
    {
        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            
        }
    }
    
    void Update()
    {
        // Writes the debug label every frame.
        txtLog.text = "Check: " + DataManager.Instance.jalnenixKeyBool.isClickReportFirst.ToString();

        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            if (!BuildTestGame && Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is ignored while the Game scene is loaded.
                if (!SceneManager.GetSceneByName("Game").isLoaded)
                {
                    if (PanelUnit.activeSelf == true)
                    {
                        Application.Quit();
                    }
                    else if (PanelPart.activeSelf == true)
                    {
                        OnClickBackPart(isShowWarrningKQHT);
                    }
                }
            }

            #region loading
            if (checkLoaddingPart)
            {
                // Both counters are incremented synchronously while building, so they match once
                // every image has loaded.
                if (indexLoadingPart == indexTotalLoaddingPart)
                {
                    StartCoroutine(LoaddingPart());
                    checkLoaddingPart = false;
                    indexLoadingPart = 0;
                    indexTotalLoaddingPart = 0;
                }
            }

            if (checkLoaddingLesson)
            {
                if (indexLoaddingLesson == indexLoaddingLessonTotal)
                {
                    StartCoroutine(LoaddingLesson());
                    checkLoaddingLesson = false;
                    indexLoaddingLesson = 0;
                    indexLoaddingLessonTotal = 0;
                }
            }
            #endregion

        }
    }

    void OnApplicationPause(bool pause)
    {
        if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS == false)
        {
            if (pause)
                Debug.Log("PAUSE");
            else
            {
                // Resuming re-checks the weekly lock and study-unlock dates, so a day change while
                // paused is caught.
                UnlockUnitHocTrongTuan();
                CheckAndChangeStageUserStudy();
                Debug.Log("CONTINUE");
            }
        }
    }

    void OnApplicationQuit()
    {
        if (ProxySpeechDetectionPlugin.process != null)
        {
            System.Diagnostics.Process[] myProcess = System.Diagnostics.Process.GetProcessesByName("chrome");
            foreach (System.Diagnostics.Process myProcesses in myProcess)
            {
                myProcesses.Kill();
            }
            ProxySpeechDetectionPlugin.process.CloseMainWindow();
        }
    }

    public void ShowIntro(float ScoreLesson1)
    {
        // Intro plays once ("Tutorial" key), only on a score of zero for lesson one, with the
        // parent button visible and below level 2.
        if ((PlayerPrefs.GetInt("Tutorial", 0) == 0) && (ScoreLesson1 == 0) && (btnInfoParent.activeSelf == true) && (DataManager.Instance.getLevel() < 2))
        {
            DataManager.Instance.jalnenixConfigL1.isInFirstLesson = true;
            GameObject panel = Instantiate(Intro, canvas2.transform);
            panel.transform.localScale = Vector2.one;
            panel.transform.localRotation = Quaternion.identity;
            BtnLiveClass.SetActive(false);
            BtnCategory.SetActive(false);
            btnMath.SetActive(false);
            PlayerPrefs.SetInt("Tutorial", 1);
        }
        else
        {
            if (PanelPart.activeSelf == true)
            {
                // No promotion while a lesson's parts are on screen.
                return;
            }
            CheckShowPopupFull();
        }
    }

    void CheckShowPopupFull()
    {
        bool isShowAnimBoxNew = PlayerPrefs.GetString(DataInfo.SHOW_ANIM_BOX_NEW_HOME, DataInfo.NO).Equals(DataInfo.YES);
        bool isComplete11 = PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.YES);
        bool isFirstLesson = listLesson[0].GetComponent<Home_Lesson>().isLessonCompleted;

        // Auto popup only for Vietnamese non-VIP users who have finished neither part one nor
        // lesson one.
        if ((!isComplete11) && (!isFirstLesson) && (!Define.isUserVip()) && (Define.isVietNamVersion()))
        {
            PlayerPrefs.SetString(DataInfo.SHOW_ANIM_BOX_NEW_HOME, DataInfo.YES);
            ShowPopupFull();
        }
        else
        {
            BtnCategory.SetActive(true);
            ShowOrHideJalnenixMath();
        }
    }

    public void CheckShowPopupFullOnPopupLimit()
    {
        if (!Define.isUserVip())
        {
            ShowPopupFull();
        }
    }
    

    void ShowPopupFull()
    {
        // Skipped for this pass, or when DataManager disallows popups.
        if (DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull || !DataManager.Instance.isAllowPopup())
        {
            return;
        }
        StartCoroutine(DelayShowPopupFull());
    }

    IEnumerator DelayShowPopupFull()
    {
        yield return new WaitForSeconds(0.05f);

        // No promotion popup over an open lesson report.
        if (GameObject.Find("PanelLessonReport(Clone)"))
        {
            yield break;
        }

        if (Define.isVietNamVersion())
        {
            GameObject gobject = Instantiate(PopUpFull, canvas2.transform);
            BtnLiveClass.SetActive(false);
            BtnCategory.SetActive(false);
            btnMath.SetActive(false);
        } 
    }

    public void CheckShowPopupGiftCategory()
    {
    }

    IEnumerator DelayCheckShowPopupGiftCategory()
    {
        yield return new WaitForSeconds(0.25f);

        if (GameObject.Find("PanelIntro(Clone)"))
        {
            yield break;
        }

        if (PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_LEARN).Equals(DataInfo.NO))
        {
            DataManager.Instance.jalnenixState.typeGiftCategory = TYPE_GIFT_CATEGORY.LEARN;
            Instantiate(PanelGiftCategory, canvas2.transform);
            yield break;
        }

        if (PlayerPrefs.GetString(DataInfo.KEY_SHOW_GIFT_DAILY).Equals(DataInfo.NO))
        {
            DataManager.Instance.jalnenixState.typeGiftCategory = TYPE_GIFT_CATEGORY.DAILY;
            Instantiate(PanelGiftCategory, canvas2.transform);
            yield break;
        }
    }

    void ShowPopupToLiveClassDetail()
    {
        if (APIRequest.instance.dataConfig != null)
        {
            if (APIRequest.instance.userInfo.info.days_vip > 0 && !PopupJoinLiveClassNow.interaction)
            {
                if (APIRequest.instance.dataConfig.data != null)
                {
                    if (!string.IsNullOrEmpty(APIRequest.instance.dataConfig.data.current_time))
                    {
                        string current = APIRequest.instance.dataConfig.data.current_time;
                        string timeStart = "", timeEnd = "";
                        string timeStart2 = "", timeEnd2 = "";
                        foreach (NodeConfig node in APIRequest.instance.dataConfig.data.configs)
                        {
                            if (node.key.Equals("LIVECLASS_LOP_1_TIMESTART"))
                            {
                                timeStart = node.value;
                            }

                            if (node.key.Equals("LIVECLASS_LOP_1_TIMEEND"))
                            {
                                timeEnd = node.value;
                            }
                            if (node.key.Equals("LIVECLASS_LOP_2_TIMESTART"))
                            {
                                timeStart2 = node.value;
                            }

                            if (node.key.Equals("LIVECLASS_LOP_2_TIMEEND"))
                            {
                                timeEnd2 = node.value;
                            }
                        }

                        if (!string.IsNullOrEmpty(timeStart) && !string.IsNullOrEmpty(timeEnd))
                        {
                            bool shouldShow = false;
                            DateTime dateCurrent, dateStart, dateEnd;
                            DateTime dateStart2, dateEnd2;
                            // Convert.ToDateTime throws on a malformed config string, and nothing
                            // here catches it. An empty slot-2 time means there is no second slot.
                            dateCurrent = Convert.ToDateTime(current);
                            dateStart = Convert.ToDateTime(timeStart);
                            dateEnd = Convert.ToDateTime(timeEnd);
                            dateStart2 = string.IsNullOrEmpty(timeStart2) ? DateTime.MinValue : Convert.ToDateTime(timeStart2);
                            dateEnd2 = string.IsNullOrEmpty(timeEnd2) ? DateTime.MinValue : Convert.ToDateTime(timeEnd2);
                            if (dateCurrent <= dateEnd)
                            {
                                TimeSpan timeRemainningLeTron = dateEnd - dateStart;
                                TimeSpan timeRemainningLeTo = dateEnd - dateCurrent;
                                // duration equals (end - current) - (end - start), which is start
                                // - current. For a class from 19:00 to 20:00: at 18:55 duration is
                                // 300, so the popup shows; at 19:30 it is -1800, with 1800 s left
                                // and 1800 < 3600, so it shows; at 19:59:30 only 30 s are left, so
                                // it does not.
                                double duration = timeRemainningLeTo.TotalSeconds - timeRemainningLeTron.TotalSeconds;
                                // Exact start time.
                                if (duration == 0)
                                {
                                    shouldShow = true;
                                }
                                // Up to ten minutes before the start.
                                if (duration > 0 && duration < 600)
                                {
                                    shouldShow = true;
                                }
                                // Class in progress, with more than a minute left.
                                if (duration < 0 && timeRemainningLeTo.TotalSeconds > 60 && Math.Abs(duration) < timeRemainningLeTron.TotalSeconds)
                                {
                                    shouldShow = true;
                                }
                            }

                            // The second slot is checked only once the first has ended, so at most
                            // one slot decides shouldShow.
                            if (dateCurrent > dateEnd && dateCurrent <= dateEnd2)
                            {
                                TimeSpan timeRemainningLeTron = dateEnd2 - dateStart2;
                                TimeSpan timeRemainningLeTo = dateEnd2 - dateCurrent;
                                double duration = timeRemainningLeTo.TotalSeconds - timeRemainningLeTron.TotalSeconds;
                                if (duration == 0)
                                {
                                    shouldShow = true;
                                }

                                if (duration > 0 && duration < 600)
                                {
                                    shouldShow = true;
                                }

                                if (duration < 0 && timeRemainningLeTo.TotalSeconds > 60 && Math.Abs(duration) < timeRemainningLeTron.TotalSeconds)
                                {
                                    shouldShow = true;
                                }
                            }

                            if (shouldShow)
                            {
                                Transform popup = Instantiate(popupJoinLiveClassNow, canvas2.transform).transform;
                                // Sibling index 0 draws the popup behind every other child of
                                // canvas2.
                                popup.SetSiblingIndex(0);
                            }
                        }
                    }
                }
            }
        }
    }

    public void ShowPopUpFull()
    {
        if (PanelPart.activeSelf == true)
        {
            return;
        }

        if (Define.isVietNamVersion())
        {
            GameObject gobject = Instantiate(PopUpFull, canvas2.transform);
            BtnLiveClass.SetActive(false);
            BtnCategory.SetActive(false);
            btnMath.SetActive(false);
        }

        StartCoroutine(APIRequest.instance.ApiSaveLogReport(
            DataManager.Instance.jalnenixKeyProfile.userId,
            DataManager.Instance.jalnenixKeyProfile.deviceId,
            DataManager.Instance.jalnenixKeyInt.idLesson.ToString()
        ));
    }
    
    public void ShowPopupForUserFreeThai()
    {
        if(Define.isThailanVersion())
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA);
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("Thai_freeUser/title"),
                LeanLocalization.GetTranslationText("Thai_freeUser/content"),
                "",
                LeanLocalization.GetTranslationText("Thai_freeUser/accept"),
                LeanLocalization.GetTranslationText("Thai_freeUser/notNow"),
                PopupManager.DialogType.YesNoDialog,
                null,
                () =>
                {
                    Application.OpenURL("https://th.kidsenglish.example/app");
                },
                () =>
                {
                    
                }, null);
        }else if (Define.isIndoVersion())
        {
            PopupManager.PopUpDialog("buka kunci paket",
                "Anak-anak hanya dapat mengikuti 2 pelajaran per hari. Harap berikan telepon kepada orang tua untuk membuka kunci pelajaran tanpa batas.",
                "OK",
                "",
                "",
                PopupManager.DialogType.OkDialog,
                null,
                () =>
                {

                },
                () =>
                {
                    
                }, null);
        }
    }

    public void ShowPopUpUserFree()
    {
        string nameTimeLock = "TimeUnlockPart" + DataManager.Instance.getIdLevel();
        if (PlayerPrefs.GetString(nameTimeLock, "") != "")
        {
            // The stored value is a date only, so kq.Days < 1 means the limit was set today.
            DateTime dateduaBaoNhieuTiengTruoc = Convert.ToDateTime(PlayerPrefs.GetString(nameTimeLock, ""));
            System.TimeSpan kq = DateTime.Now.Date - dateduaBaoNhieuTiengTruoc;

            if (kq.Days < 1)
            {
                // Fewer than two parts today: the popup also offers the free-try button.
                if ((PlayerPrefs.GetInt("IndexPartMax" + DataManager.Instance.getIdLevel(), 0) < 2))
                {
                    if (Define.isThailanVersion() || Define.isIndoVersion())
                    {
                        ShowPopupForUserFreeThai();
                        return;
                    }

                    GameObject popUpUserFree = Instantiate(PanelPopUpUserFree, canvas2.transform);
                    popUpUserFree.GetComponent<PanelPopUpUserFree>().isShowBtnHocThuMienPhi = true;

                }else
                {

                    if (Define.isThailanVersion() || Define.isIndoVersion())
                    {
                        ShowPopupForUserFreeThai();
                        return;
                    }

                    GameObject popUpUserFree = Instantiate(PanelPopUpUserFree, canvas2.transform);
                }
            }
            else
            {
                string nameIndex = "IndexPartMax" + DataManager.Instance.getIdLevel();
                // A new day clears the counter before showing the popup.
                PlayerPrefs.SetString(nameTimeLock, "");
                PlayerPrefs.SetInt(nameIndex, 0);
                if (Define.isThailanVersion() || Define.isIndoVersion())
                {
                    ShowPopupForUserFreeThai();
                    return;
                }

                 GameObject popUpUserFree = Instantiate(PanelPopUpUserFree, canvas2.transform);
                popUpUserFree.GetComponent<PanelPopUpUserFree>().isShowBtnHocThuMienPhi = true;
            }
        }else
        {
            if (Define.isThailanVersion() || Define.isIndoVersion())
            {
                ShowPopupForUserFreeThai();
                return;
            }

            DataManager.Instance.jalnenixRemoteConfig.stateUserFree = STATE_USER_FREE.ANOTHER;
            GameObject popUpUserFree = Instantiate(PanelPopUpUserFree, canvas2.transform);
            popUpUserFree.GetComponent<PanelPopUpUserFree>().isShowBtnHocThuMienPhi = true;
        }
    }
    #region CallAPI
    public void CallApiListLevel(Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListLevel(
           APIRequest.instance.userInfo.users[0].gender.ToString(),
           PlayerPrefs.GetString("Sub_UnSub", "0"),
           Application.platform.ToString(),
           callback
           ));
    }

    public void CallbackListLevel(bool callack)
    {
        if (callack)
        {
            Debug.Log("Get level Done");
        }
    }
    public void CallApiListStickerTopic(Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetStickerTopic(callback));
    }

    public void CallbackListStickerTopic(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.profileUser.data != null)
            {
                foreach (KeyValuePair<string, LevelInfo> pair in APIRequest.instance.profileUser.data.levelInfos)
                {
                    if (pair.Value.isFinishedLevel == false)
                    {
                        break;
                    }

                    int index = int.Parse(pair.Key);
                }
            }
        }
    }

    public void CallApiListUnitAndLesson(int idLevel, Action<bool, int> callback)
    {

        PanelUnit.SetActive(true);
        StartCoroutine(APIRequest.instance.ApiGetListUnitAndLesson(
            idLevel,
            APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"),
            Application.platform.ToString(),
            DataManager.Instance.jalnenixKeyProfile.deviceId,
            DataManager.Instance.jalnenixKeyProfile.userId,
            callback
            ));
    }

    public void CallbackListUnitAndLesson(bool callack, int idLevel)
    {
        if (callack)
        {
            int lessonFinish = 0;
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevel.ToString()))
                {
                    lessonFinish = APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Count;
                }
            }


            PanelUnit.SetActive(true);
            // listUnit collects the current children so ClearAllChild can destroy them; the list
            // itself is never emptied here. The lesson and activity lists drop the destroyed cards.
            CurrentListUnit();
            ClearAllChild();
            listLesson.Clear();
            listActivity.Clear();
            if(unitIndex != null)
            {
                // unitIndex is rebuilt from sibling indices of the new unit cards.
                unitIndex.Clear();
            }
            if (APIRequest.instance.dataUnit.data != null)
            {
                int indexLesson = 0;
                for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
                {
                    // Unit card prefab by lesson count: fewer than 4 uses slot 0, exactly 4 uses
                    // slot 1, more than 4 uses slot 2.
                    if (APIRequest.instance.dataUnit.data[i].lessons.Count < 4)
                    {
                        GameObject objUnit = Instantiate(listCarUnitPrefab[0], ListUnitParent.transform);
                        objUnit.transform.localScale = new Vector3(1, 1, 1);
                        InfoUnit info = APIRequest.instance.dataUnit.data[i].info;
                        
                        objUnit.GetComponent<Home_Unit>().InitData(3,
                             info.name.ToUpper(),
                             info.nameVi,
                             info.id.ToString(),
                             APIRequest.instance.dataUnit.data[i].lessons.Count);
                        unitIndex.Add(objUnit.transform.GetSiblingIndex());
                        Transform parent = objUnit.GetComponent<Home_Unit>().GetParent();
                        for (int j = 0; j < APIRequest.instance.dataUnit.data[i].lessons.Count; j++)
                        {
                            // Incremented before use, so lesson numbering is one-based across all
                            // units.
                            indexLesson++;
                            GameObject lesson = Instantiate(LessonPrefab, Vector3.zero, Quaternion.identity);
                            lesson.transform.SetParent(parent);
                            lesson.transform.localScale = new Vector3(1, 1, 1);
                            // The prefab keeps its Home_Lesson on child 2.
                            Home_Lesson home_Lesson = lesson.transform.GetChild(2).GetComponent<Home_Lesson>();
                            if (!Define.isVietNamVersion())
                            {
                                home_Lesson.nameLesson.gameObject.SetActive(false);
                            }
                            else
                            {
                                home_Lesson.nameLesson.text = APIRequest.instance.dataUnit.data[i].lessons[j].nameVi;
                            }

                            home_Lesson.DesLesson.text = APIRequest.instance.dataUnit.data[i].lessons[j].name;
                            home_Lesson.idLesson = APIRequest.instance.dataUnit.data[i].lessons[j].id;
                            home_Lesson.mTypeLesson = APIRequest.instance.dataUnit.data[i].lessons[j].type;
                            home_Lesson.idLevel = APIRequest.instance.dataUnit.data[i].info.levelId;
                            home_Lesson.idUnit = APIRequest.instance.dataUnit.data[i].info.id;
                            if (APIRequest.instance.dataUnit.data[i].lessons[j].sticker != null)
                            {
                                home_Lesson.urlSticker = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.filePath;
                                home_Lesson.idTopic = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.topicId;
                                home_Lesson.mStickerId = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.id;
                            }

                            home_Lesson.indexLesson = indexLesson;
                            home_Lesson.FillStar();

                            // The hint hand is created, hidden, for first-unit lessons only;
                            // unlocking shows it later.
                            if (i == 0)
                            {
                                GameObject gojBanTay = Instantiate(bantayHuongDan, lesson.transform.GetChild(2));
                                gojBanTay.transform.position = new Vector3(home_Lesson.transform.position.x + 0.8f, home_Lesson.transform.position.y - 1, 0);
                                home_Lesson.banTayHuongDan = gojBanTay;
                                home_Lesson.banTayHuongDan.SetActive(false);
                            }


                            listLesson.Add(lesson.transform.GetChild(2).gameObject);
                            LoadImageLesson(APIRequest.instance.dataUnit.data[i].lessons[j].imgLearned, lesson.transform.GetChild(2).gameObject);
                            indexLoaddingLessonTotal++;

                            // Reads listLesson[0] each pass; only the first lesson's completion is
                            // recorded.
                            DataManager.Instance.jalnenixKeyBool.isLession1Car1Complete = listLesson[0].GetComponent<Home_Lesson>().isLessonCompleted;
                        }

                        if (APIRequest.instance.dataUnit.data[i].activities != null)
                        {
                            // Every activity block uses slot 0 of the activity prefabs, whatever
                            // the unit size.
                            GameObject activity = Instantiate(listCarUniActivityPrefab[0], ListUnitParent.transform);
                            activity.GetComponent<Home_Unit>().typeOfCar = 2;
                            for (int j = 0; j < APIRequest.instance.dataUnit.data[i].activities.Count; j++)
                            {
                                GameObject activityItem = Instantiate(LessonActivityPrefab, activity.transform.GetChild(0).GetChild(2).position, Quaternion.identity);
                                activityItem.transform.SetParent(activity.transform.GetChild(0).GetChild(2).transform);
                                activityItem.transform.localScale = new Vector3(1, 1, 1);
                                Home_Lesson home_Lesson = activityItem.GetComponent<Home_Lesson>();
                                if (!Define.isVietNamVersion())
                                {
                                    home_Lesson.nameLesson.gameObject.SetActive(false);
                                }
                                else
                                {
                                    home_Lesson.nameLesson.text = APIRequest.instance.dataUnit.data[i].activities[j].nameVi;
                                }
                                home_Lesson.DesLesson.text = APIRequest.instance.dataUnit.data[i].activities[j].name;
                                home_Lesson.idLesson = APIRequest.instance.dataUnit.data[i].activities[j].id;
                                home_Lesson.idUnit = APIRequest.instance.dataUnit.data[i].activities[j].unitId;
                                home_Lesson.idLevel = APIRequest.instance.dataUnit.data[i].info.levelId;
                                home_Lesson.mTypeLesson = APIRequest.instance.dataUnit.data[i].activities[j].type;
                                home_Lesson.nameActivity = "Activity";
                                LoadImageLesson(APIRequest.instance.dataUnit.data[i].activities[j].imgLearned, activityItem.transform.gameObject);
                                indexLoaddingLessonTotal++;
                                listActivity.Add(activityItem);
                            }
                        }
                    }
                    else if (APIRequest.instance.dataUnit.data[i].lessons.Count == 4)
                    {
                        GameObject objUnit = Instantiate(listCarUnitPrefab[1], ListUnitParent.transform);
                        objUnit.transform.localScale = new Vector3(1, 1, 1);
                        InfoUnit info = APIRequest.instance.dataUnit.data[i].info;
                       
                        objUnit.GetComponent<Home_Unit>().InitData(3,
                             info.name.ToUpper(),
                             info.nameVi,
                             info.id.ToString(),
                             APIRequest.instance.dataUnit.data[i].lessons.Count);
                        
                        unitIndex.Add(objUnit.transform.GetSiblingIndex());
                        Transform parent = objUnit.GetComponent<Home_Unit>().GetParent();
                        for (int j = 0; j < APIRequest.instance.dataUnit.data[i].lessons.Count; j++)
                        {
                            indexLesson++;
                            GameObject lesson = Instantiate(LessonPrefab, Vector3.zero, Quaternion.identity);
                            lesson.transform.SetParent(parent);
                            lesson.transform.localScale = new Vector3(1, 1, 1);
                            Home_Lesson home_Lesson = lesson.transform.GetChild(2).GetComponent<Home_Lesson>();

                            if (!Define.isVietNamVersion())
                            {
                                home_Lesson.nameLesson.gameObject.SetActive(false);
                            }
                            else
                            {
                                home_Lesson.nameLesson.text = APIRequest.instance.dataUnit.data[i].lessons[j].nameVi;
                            }
                            
                            home_Lesson.DesLesson.text = APIRequest.instance.dataUnit.data[i].lessons[j].name;
                            home_Lesson.idLesson = APIRequest.instance.dataUnit.data[i].lessons[j].id;
                            home_Lesson.mTypeLesson = APIRequest.instance.dataUnit.data[i].lessons[j].type;
                            home_Lesson.idLevel = APIRequest.instance.dataUnit.data[i].info.levelId;
                            home_Lesson.idUnit = APIRequest.instance.dataUnit.data[i].info.id;
                            if (APIRequest.instance.dataUnit.data[i].lessons[j].sticker != null)
                            {
                                home_Lesson.urlSticker = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.filePath;
                                home_Lesson.idTopic = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.topicId;
                                home_Lesson.mStickerId = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.id;
                            }

                            home_Lesson.indexLesson = indexLesson;
                            home_Lesson.FillStar();
                            if (i == 0)
                            {
                                GameObject gojBanTay = Instantiate(bantayHuongDan, lesson.transform.GetChild(2));
                                gojBanTay.transform.position = new Vector3(home_Lesson.transform.position.x + 0.8f, home_Lesson.transform.position.y - 1, 0);
                                home_Lesson.banTayHuongDan = gojBanTay;
                                home_Lesson.banTayHuongDan.SetActive(false);
                            }

                            listLesson.Add(lesson.transform.GetChild(2).gameObject);
                            LoadImageLesson(APIRequest.instance.dataUnit.data[i].lessons[j].imgLearned, lesson.transform.GetChild(2).gameObject);
                            indexLoaddingLessonTotal++;
                        }

                        if (APIRequest.instance.dataUnit.data[i].activities != null)
                        {
                            GameObject activity = Instantiate(listCarUniActivityPrefab[0], ListUnitParent.transform);
                            activity.GetComponent<Home_Unit>().typeOfCar = 2;
                            for (int j = 0; j < APIRequest.instance.dataUnit.data[i].activities.Count; j++)
                            {
                                GameObject activityItem = Instantiate(LessonActivityPrefab, activity.transform.GetChild(0).GetChild(2).position, Quaternion.identity);
                                activityItem.transform.SetParent(activity.transform.GetChild(0).GetChild(2).transform);
                                activityItem.transform.localScale = new Vector3(1, 1, 1);
                                Home_Lesson home_Lesson = activityItem.GetComponent<Home_Lesson>();
                                if (!Define.isVietNamVersion())
                                {
                                    home_Lesson.nameLesson.gameObject.SetActive(false);
                                }
                                else
                                {
                                    home_Lesson.nameLesson.text = APIRequest.instance.dataUnit.data[i].activities[j].nameVi;
                                }
                                home_Lesson.DesLesson.text = APIRequest.instance.dataUnit.data[i].activities[j].name;
                                home_Lesson.idLesson = APIRequest.instance.dataUnit.data[i].activities[j].id;
                                home_Lesson.idUnit = APIRequest.instance.dataUnit.data[i].activities[j].unitId;
                                home_Lesson.idLevel = APIRequest.instance.dataUnit.data[i].info.levelId;
                                home_Lesson.mTypeLesson = APIRequest.instance.dataUnit.data[i].activities[j].type;
                                home_Lesson.nameActivity = "Activity";
                                LoadImageLesson(APIRequest.instance.dataUnit.data[i].activities[j].imgLearned, activityItem.transform.gameObject);
                                indexLoaddingLessonTotal++;
                                listActivity.Add(activityItem);
                            }
                        }
                    }
                    else
                    {
                        GameObject objUnit = Instantiate(listCarUnitPrefab[2], ListUnitParent.transform);
                        objUnit.transform.localScale = new Vector3(1, 1, 1);
                        InfoUnit info = APIRequest.instance.dataUnit.data[i].info;
                        
                        objUnit.GetComponent<Home_Unit>().InitData(3,
                             info.name.ToUpper(),
                             info.nameVi,
                             info.id.ToString(),
                             APIRequest.instance.dataUnit.data[i].lessons.Count);
                        
                        unitIndex.Add(objUnit.transform.GetSiblingIndex());
                        Transform parent = objUnit.GetComponent<Home_Unit>().GetParent();
                        for (int j = 0; j < APIRequest.instance.dataUnit.data[i].lessons.Count; j++)
                        {
                            indexLesson++;
                            GameObject lesson = Instantiate(LessonPrefab, Vector3.zero, Quaternion.identity);
                            lesson.transform.SetParent(parent);
                            lesson.transform.localScale = new Vector3(1, 1, 1);
                            Home_Lesson home_Lesson = lesson.transform.GetChild(2).GetComponent<Home_Lesson>();

                            if (!Define.isVietNamVersion())
                            {
                                home_Lesson.nameLesson.gameObject.SetActive(false);
                            } 
                            else
                            {
                                home_Lesson.nameLesson.text = APIRequest.instance.dataUnit.data[i].lessons[j].nameVi;
                            }
                            
                            home_Lesson.DesLesson.text = APIRequest.instance.dataUnit.data[i].lessons[j].name;
                            home_Lesson.idLesson = APIRequest.instance.dataUnit.data[i].lessons[j].id;
                            home_Lesson.mTypeLesson = APIRequest.instance.dataUnit.data[i].lessons[j].type;
                            home_Lesson.idLevel = APIRequest.instance.dataUnit.data[i].info.levelId;
                            home_Lesson.idUnit = APIRequest.instance.dataUnit.data[i].info.id;
                            if (APIRequest.instance.dataUnit.data[i].lessons[j].sticker != null)
                            {
                                home_Lesson.urlSticker = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.filePath;
                                home_Lesson.idTopic = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.topicId;
                                home_Lesson.mStickerId = APIRequest.instance.dataUnit.data[i].lessons[j].sticker.id;
                            }
                            home_Lesson.indexLesson = indexLesson;
                            home_Lesson.FillStar();
                            if (i == 0)
                            {
                                GameObject gojBanTay = Instantiate(bantayHuongDan, lesson.transform.GetChild(2));
                                gojBanTay.transform.position = new Vector3(home_Lesson.transform.position.x + 0.8f, home_Lesson.transform.position.y - 1, 0);
                                home_Lesson.banTayHuongDan = gojBanTay;
                                home_Lesson.banTayHuongDan.SetActive(false);
                            }

                            listLesson.Add(lesson.transform.GetChild(2).gameObject);
                            LoadImageLesson(APIRequest.instance.dataUnit.data[i].lessons[j].imgLearned, lesson.transform.GetChild(2).gameObject);
                            indexLoaddingLessonTotal++;
                        }

                        if (APIRequest.instance.dataUnit.data[i].activities != null)
                        {
                            GameObject activity = Instantiate(listCarUniActivityPrefab[0], ListUnitParent.transform);
                            activity.GetComponent<Home_Unit>().typeOfCar = 2;
                            for (int j = 0; j < APIRequest.instance.dataUnit.data[i].activities.Count; j++)
                            {
                                GameObject activityItem = Instantiate(LessonActivityPrefab, activity.transform.GetChild(0).GetChild(2).position, Quaternion.identity);
                                activityItem.transform.SetParent(activity.transform.GetChild(0).GetChild(2).transform);
                                activityItem.transform.localScale = new Vector3(1, 1, 1);
                                Home_Lesson home_Lesson = activityItem.GetComponent<Home_Lesson>();
                                if (!Define.isVietNamVersion())
                                {
                                    home_Lesson.nameLesson.gameObject.SetActive(false);
                                }
                                else
                                {
                                    home_Lesson.nameLesson.text = APIRequest.instance.dataUnit.data[i].activities[j].nameVi;
                                }
                                
                                home_Lesson.DesLesson.text = APIRequest.instance.dataUnit.data[i].activities[j].name;
                                home_Lesson.idLesson = APIRequest.instance.dataUnit.data[i].activities[j].id;
                                home_Lesson.idUnit = APIRequest.instance.dataUnit.data[i].activities[j].unitId;
                                home_Lesson.idLevel = APIRequest.instance.dataUnit.data[i].info.levelId;
                                home_Lesson.mTypeLesson = APIRequest.instance.dataUnit.data[i].activities[j].type;
                                home_Lesson.nameActivity = "Activity";
                                LoadImageLesson(APIRequest.instance.dataUnit.data[i].activities[j].imgLearned, activityItem.transform.gameObject);
                                indexLoaddingLessonTotal++;
                                listActivity.Add(activityItem);
                            }
                        }
                    }
                }
                // UnlockLesson waits 0.2 s before reading listLesson, after this loop has filled
                // it.
                StartCoroutine(UnlockLesson());
                OpenPartOfLession();
            }

            // Set even when the unit list is null; Update then fires LoaddingLesson with both
            // counters at zero.
            checkLoaddingLesson = true;
            VideoCallDownloadCtrl.Instance.TriggerPreDownloadData();
        }
        else
        {
            Debug.Log("call back false");
            // On a failed request, both panels are hidden and only the network message remains.
            Loadding2.SetActive(false);
            PanelUnit.SetActive(false);
            PanelPart.SetActive(false);
            GameObject gojPopUp = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
        // Runs on both success and failure.
        StartCoroutine(CheckLocalNotification());
    }

    public void CallApiListPart(int idLesson, Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListPart(
            idLesson,
            APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"),
            Application.platform.ToString(),
            DataManager.Instance.jalnenixKeyProfile.deviceId,
            DataManager.Instance.jalnenixKeyProfile.userId,
            callback
            ));
    }

    public void CallbackListPart(bool callack)
    {
        if (callack)
        {
            Debug.LogError("call back Part");
            BtnLiveClass.SetActive(false);
            BtnCategory.SetActive(false);
            btnMath.SetActive(false);
            PanelUnit.SetActive(false);
            PanelPart.SetActive(true);
            PanelPart.transform.localScale = Vector3.one;
            PanelPart.transform.localRotation = Quaternion.identity;
            Loadding1.SetActive(true);
            // Update starts LoaddingPart when the loaded-image count matches the total.
            checkLoaddingPart = true;
            listPart.Clear();
            DataManager.Instance.jalnenixKeyString.lesson_Code = APIRequest.instance.dataPart?.info?.lessonCode;
            if (APIRequest.instance.dataPart.parts != null)
            {
                for (int i = 0; i < APIRequest.instance.dataPart.parts.Count; i++)
                {
                    // Types 0, 1 and 2 keep scores from the profile; any other type shows no stars
                    // and is treated as fully scored (100).
                    if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0 || DataManager.Instance.jalnenixKeyInt.mTypeLesson == 2 || DataManager.Instance.jalnenixKeyInt.mTypeLesson == 1)
                    {
                        GameObject part = Instantiate(PartPrefab, ListLessonParent.transform);
                        Home_Part home_Part = part.GetComponent<Home_Part>();
                        home_Part.Name.text = APIRequest.instance.dataPart.parts[i].name;
                        home_Part.textNumber.text = (i + 1).ToString();
                        string urlUrl = APIRequest.instance.dataPart.parts[i].imgPart;
                        // Type 0-2 parts with no image URL skip LoadImagePart and are not counted in
                        // indexTotalLoaddingPart either, so the two counters still meet.
                        if (urlUrl != null && !("").Equals(urlUrl))
                        {
                            LoadImagePart(APIRequest.instance.dataPart.parts[i].imgPart, part);
                            indexTotalLoaddingPart++;
                        }
                        // bgColorPart has five entries, so a lesson with more than five parts
                        // throws here.
                        home_Part.BgPart.color = bgColorPart[i];

                        home_Part.idPart = APIRequest.instance.dataPart.parts[i].id;
                        home_Part.partCode = APIRequest.instance.dataPart.parts[i].partCode;

                        if (APIRequest.instance.profileUser.data != null)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
                            {
                                if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].partPoints.ContainsKey(APIRequest.instance.dataPart.parts[i].id.ToString()))
                                {
                                    home_Part.scorePart = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].partPoints[APIRequest.instance.dataPart.parts[i].id.ToString()];
                                }
                            }
                        }

                        listPart.Add(part);
                        // The first part is always open.
                        if (i == 0)
                        {
                            listPart[i].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
                            listPart[i].GetComponent<Home_Part>().PartVisible.SetActive(false);
                            listPart[i].GetComponent<Home_Part>().transform.GetChild(2).GetComponent<Button>().interactable = true;
                            DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;
                        }
                    }
                    else
                    {
                        GameObject part = Instantiate(PartPrefab, ListLessonParent.transform);
                        Home_Part home_Part = part.GetComponent<Home_Part>();
                        home_Part.Name.text = APIRequest.instance.dataPart.parts[i].name;
                        home_Part.textNumber.text = (i + 1).ToString();
                        LoadImagePart(APIRequest.instance.dataPart.parts[i].imgPart, part);
                        home_Part.BgPart.color = bgColorPart[i];

                        home_Part.idPart = APIRequest.instance.dataPart.parts[i].id;
                        home_Part.partCode = APIRequest.instance.dataPart.parts[i].partCode;
                        home_Part.Star.SetActive(false);
                        home_Part.BgStar.SetActive(false);
                        home_Part.btnPart.GetComponent<RectTransform>().sizeDelta = new Vector2(282, 260);
                        home_Part.scorePart = 100;
                        indexTotalLoaddingPart++;
                        listPart.Add(part);
                        if (i == 0)
                        {
                            listPart[i].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
                            listPart[i].GetComponent<Home_Part>().PartVisible.SetActive(false);
                            listPart[i].GetComponent<Home_Part>().transform.GetChild(2).GetComponent<Button>().interactable = true;
                            DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;
                            SoundManager.instance.PlayFxSound(SoundManager.instance.NHO_BM_QUAY_VIDEO);
                        }
                    }
                }

                // Only type 0 lessons get a report tile, numbered after the parts: four parts give
                // tile 5.
                if (DataManager.Instance.jalnenixKeyInt.mTypeLesson == 0)
                {
                    mPartReport = Instantiate(PartReportPrefab, ListLessonParent.transform);
                    mPartReport.GetComponent<PartReport>().textNumber.text = (APIRequest.instance.dataPart.parts.Count + 1).ToString();
                   
                    if(DataManager.Instance.jalnenixKeyBool.isClickReportFirst)
					{
                        mPartReport.GetComponent<PartReport>().OnclickPartReport();
                    }
                }
                else
                {
                    mPartReport = null;
                    // Without a report tile, the last part's connector and arrow are hidden.
                    listPart[listPart.Count - 1].GetComponent<Home_Part>().GachNgang.SetActive(false);
                    listPart[listPart.Count - 1].GetComponent<Home_Part>().MuiTen.SetActive(false);
                }

                NameLesson.text = APIRequest.instance.dataPart.info.name;

                if (Define.isVietNamVersion())
                {
                    DesLesson.text = APIRequest.instance.dataPart.info.description;
                }

                scrollRectPart.horizontalNormalizedPosition = 0;

                StartCoroutine(UnlockPart());
            }
        }
        else
        {
            OnClickBackPart(isShowWarrningKQHT);
            Loadding1.SetActive(false);
            GameObject gojPopUp = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            PanelPopUpThongBaoUnLock scrPanelPopUpThongBaoUnLock = gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>();
            scrPanelPopUpThongBaoUnLock.popUp1.SetActive(true);
            scrPanelPopUpThongBaoUnLock.textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }

    public async UniTaskVoid CallApiListGame(int idPart, Action<bool> callback)
    {
        var response = await APIRequest.instance.TaskGetListGame(idPart,
                       APIRequest.instance.userInfo.users[0].gender.ToString(),
                       PlayerPrefs.GetString("Sub_UnSub", "0"),
                       Application.platform.ToString(),
                       DataManager.Instance.jalnenixKeyProfile.deviceId,
                       DataManager.Instance.jalnenixKeyProfile.userId);
        callback(response);
    }


    public void CallbackListGame(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataListGame.games != null)
            {
                PanelHome.SetActive(false);
 
                LoadGame();
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
            }
            else
            {
                Debug.Log("KHONG CO DU LIEU LIST GAME");
            }
        }
        else
        {
            PanelHome.SetActive(true);
            Loadding1.SetActive(false);
            GameObject gojPopUp = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }

    void CallbackLessonReport(bool callback)
    {
        if (callback)
        {
            // Final-test lessons get their own report panel.
            if (checkIsCuoiky(DataManager.Instance.jalnenixKeyInt.idLesson))
            {
                Instantiate(PanelCuoikyReportPrefab, PanelPart.transform);
            }
            else
            {
                Debug.LogError("Instanie lesson report");
                // Prevents a second lesson report panel.
                if (!GameObject.Find("PanelLessonReport(Clone)"))
                {
                    Instantiate(PanelLessonReportPrefab, PanelPart.transform);
                }           
            }
           
        }
        else
        {
            Destroy(GameObject.FindGameObjectWithTag("PanelGamePlay"));
            PanelHome.SetActive(true);
            Loadding1.SetActive(false);
            GameObject gojPopUp = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }
    #endregion
    #region OnClick
    void CallBackGetCategoryAutomatic(bool callback)
    {

    }
    void CallbackGetListMainCategory(bool callback)
    {
        if (callback)
        {
            AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("Categories");
            asyncOperation.completed += LoadSceneCompleted;
        }
        else
        {
            Loadding1.SetActive(false);
            PanelUnit.SetActive(true);
            GameObject gojPopUp = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            gojPopUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }
    private void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
    }

    public void OnClickButtonLevel()
    {
        WaitingCycle.WaitingForResponse(canvas2.transform);
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KE_HOACH_HOC_TAP);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        TaskUtil.Delay(this, () =>
        {
            // The 0.5 s delay lets the tap sound play before the scene changes.
            Define.loadScene(Define.SCENE_HOME_LEVEL);
        }, 0.5f);
    }

    public void OnClickBackPart(bool isShowWarrning)
    {
        // Stops PanelPartCtrl coroutines before leaving.
        PanelPart.GetComponent<PanelPartCtrl>().CancelCoroutine();
        if (isShowWarrning)
        {
            DataManager.Instance.jalnenixKeyBool.isBackPart = true;
            Instantiate(PanelPopupWarrningKQHTPrefab, PanelPart.transform);
            SoundManager.instance.PlayFxSound(SoundManager.instance.CON_HOAN_THANH_3_BH);
        }
        else
        {
            WaitingCycle.WaitingForResponse(canvas2.transform);
            TaskUtil.Delay(this, () =>
            {
                DataManager.Instance.jalnenixKeyBool.isBackPart = true;
                SoundManager.instance.StopfxSource();
                foreach (Transform child in ListLessonParent.transform)
                {
                    Destroy(child.gameObject);
                }
                PanelPart.SetActive(false);
                PanelUnit.SetActive(true);
                DataManager.Instance.ResetDataPart();
                ShowOrHideAllButton(true);
                CheckShowPopupGiftCategory();
                WaitingCycle.HideCycle();
            }, 0.5f);
            // Runs after the 0.5 s teardown, so PanelUnit is active when CheckShowPopupFull tests
            // PanelPart.
            TaskUtil.Delay(this, () =>
            {
                CheckShowPopupFull();
            }, 0.8f);
        }
    }

    public void OnClickButtonSticker(bool isClickButtonSticker)
    {
        DataManager.Instance.jalnenixKeyBool.isClickButtonSticker = isClickButtonSticker;

        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_STICKER);
        }, 0.5f);
        
    }
    public void OnClickButtonMath()
    {
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = false;
        StopEventVFX();
        Define.SetJalnenixMath();
        LoaddingMath.SetActive(true);
        UsingFirebaseAnalytic.instance.TrackingOnClickIconMath(Define.isUserVip());

        TaskUtil.Delay(this, () =>
        {
            // One-second delay while the math loading screen shows.
            Define.loadScene(Define.SCENE_MATH);
        }, 1f);
        
    }
    public void OnclickBackSticker()
    {
        DataManager.Instance.ResetDataHome();
        Define.loadScene(Define.SCENE_HOME);
    }
    public void OnClickInfoParent(int indexShowChild)
    {
        panelBoMe = Instantiate(PanelParentLock, canvas2.transform);
        panelBoMe.GetComponent<PanelBoMe>().indexChild = indexShowChild;
    }

    public void OnClickBackInfoParent()
    {
        if (isBackHome == true)
        {
            StartCoroutine(delayOnClickBackInfoParent());
        }
        else
        {
            Define.loadScene(Define.SCENE_HOME);
        }
    }

    public void OnClickLessonReport()
    {
        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string idLesson = DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
        StartCoroutine(APIRequest.instance.ApiLessonReport(profileId, token, idLesson, new Action<bool>(CallbackLessonReport)));
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    public void OnClickBackLessonReport(GameObject lessonReport)
    {
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        if (DataManager.Instance.jalnenixKeyBool.isShowUnlockPart)
        {
            // Lesson id 243 triggers the rate-app popup once per install.
            if (DataManager.Instance.jalnenixKeyInt.idLesson == 243 && PlayerPrefs.GetInt("ShowPanelRate", 0) == 0)
            {
                Instantiate(PanelRateAppPrefab, canvas2.transform);
                UsingFirebaseAnalytic.instance.ShowPopUpRate();
                PlayerPrefs.SetInt("ShowPanelRate", 1);
            }
            else
            {
                ShowPanelAddSticker();
            }
        }
        else
        {
            SoundManager.instance.PauseIsPlayMusicBackGround(false);
            DestroyLessonReportPanel();
        }
    }

    public void OnClickLessonInLevelDetail(int indexMove)
    {
        // Selecting another completed level consumes the flag and skips this scroll.
        if (DataManager.Instance.jalnenixKeyBool.isLevelComplete && DataManager.Instance.jalnenixKeyBool.isSelectLevelDifferent)
        {
            DataManager.Instance.jalnenixKeyBool.isSelectLevelDifferent = false;
            return;
        }

        if (AppConfig.GetInstance().indexSessionSelected != -1)
        {
            // A stored session selection overrides the argument.
            indexMove = DataManager.Instance.jalnenixKeyInt.indexMoveBackPart;
        }

        unitIndex.Sort();
        RectTransform rectTransform = ListUnitParent.GetComponent<RectTransform>();
        // Keeps the index within the unit cards.
        indexMove = Mathf.Clamp(indexMove, 0, rectTransform.childCount - 1);
        int maxUnit = rectTransform.childCount;
        if (indexMove >= 0)
        {
            // Scroll time grows with distance: index 5 takes 0.6 s.
            float timeToMove = 0.1f + indexMove * 0.1f;
            float anchorPosToMove = -rectTransform.GetChild(indexMove).GetComponent<RectTransform>().anchoredPosition.x;
            DOTweenModuleUI.DOAnchorPosX(rectTransform, anchorPosToMove, timeToMove);
        }
    }

    #endregion

    #region OnclickButton

    IEnumerator delayOnClickBackInfoParent()
    {
        #region GetFormat
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        FullScreen.instance.ShowLandScapeLeft(Screen.orientation == ScreenOrientation.LandscapeLeft);
        BirdBg.SetActive(true);
        yield return null;
        Bird.SetActive(true);
        Bird.transform.position = PointCheckBot.position;
        Bird.transform.DOLocalRotate(Vector3.zero, 0);
        Bird.transform.DOLocalMove(Vector3.zero, 0.65f);
        yield return new WaitForSeconds(0.75f);
        Bird.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.2f).OnComplete(
            delegate
            {
                Bird.transform.DOLocalMove(PointCheckRight.localPosition, 0.35f);
            }
            );
        yield return new WaitForSeconds(0.5f);
        Bird.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        
#if UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
        ShowWindow(GetActiveWindow(), 3);
#endif
        if (mIsWin7_Build == true && checkInitSpeechPC == false)
        {
            StartCoroutine(InitSpeechPC());
            checkInitSpeechPC = true;
        }

        Debug.Log("DEBUG PLATFORM RUNTIME" + Application.platform);
       
        FullScreen.instance.ShowLandScapeLeft(true);
        yield return new WaitForSeconds(0.6f);
        BirdBg.SetActive(false);
        SoundManager.instance.PauseIsPlayMusicBackGround(false);

        GameObject lessonReportwait = GameObject.Find("PanelLessonReport(Clone)");
        GameObject stickerwait = GameObject.Find("PanelStickerNew");
        if (!lessonReportwait)
        {
            ShowOrHideAllButton(true);
            PanelUnit.SetActive(true);
        }

        if (stickerwait != null && stickerwait.activeSelf)
        {
            Debug.LogError("Linh sticker 2");
            PanelUnit.SetActive(false);
        }
        #endregion
    }

    public void OnclickButtonTestGame()
    {
        Define.loadScene(Define.SCENE_GAMEPLAY);
    }

    public IEnumerator delayOnClickInfoParent(int indexShowChild)
    {
        yield return new WaitForSeconds(0.0f);
        
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        SoundManager.instance.StopMusic();
        SoundManager.instance.StopfxSource();
        WaitingCycle.WaitingForResponse(canvas2.transform);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = indexShowChild;

        if(indexShowChild == 0)
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }

        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_ACCOUNT);
        }, 0.5f);
    }

    public void OnClickButtonKhuyenMai(bool is2Button)
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpClickKhuyenMai);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopUpClickButtonKhuyenMai;
        StartCoroutine(delayOnClickInfoParent(1));

        if (!is2Button)
        {
            APIRequest.source_banner = CHANNEL_INFO_PARENT.PopUpClickButtonKhuyenMai.ToString();
        }

    }

    public void BuyVipFromCategories()
    {
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Story;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Story);
        StartCoroutine(delayOnClickInfoParent(1));
    }

    public void OnClickButtonKhuyenMaiFromUserFree()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupLimit);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.PopUpClickButtonKhuyenMai;
        StartCoroutine(delayOnClickInfoParent(1));
    }

    public void OnClickUnlockVIPUser()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Liveclass);
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.LiveClass;
        StartCoroutine(delayOnClickInfoParent(1));
    }

    public void OnClickListInfoLiveClass(int type)
    {
        DataManager.Instance.jalnenixKeyInt.idTypeLiveClass = type;
        WaitingCycle.WaitingForResponse(canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_LIVE_CLASS);
        }, 0.5f);
        
    }

    public void OnClickBtnCategory()
    {
        Loadding1.SetActive(true);
        PanelUnit.SetActive(false);
        UsingFirebaseAnalytic.instance.JalnenixCategoryListDefault();
        DataManager.Instance.jalnenixKeyBool.isLearnFromCategory = false;
        CategoryTabRecentPlay.categoryType = -1;

        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_CATEGORIES);
        }, 0.5f);
    }


    public void GetCategoryAutomatic()
    {
        StartCoroutine(APIRequest.instance.ApiGetListMainCategory_V2(DataManager.Instance.getIdLevel().ToString(), APIRequest.instance.userInfo.users[0].id.ToString(), new Action<bool>(CallBackGetCategoryAutomatic)));
    }

    public void OnClickPauseGame()
    {
        GameObject panelGameplay = GameObject.FindGameObjectWithTag("PanelGamePlay");
        GameObject panelRatingPart = GameObject.FindGameObjectWithTag("PanelRatingPart");
        if (panelGameplay != null)
        {
            if (panelRatingPart == null)
            {
                if (panelGameplay.activeSelf == true && GameObject.FindGameObjectWithTag("PanelQuit") != null)
                {
                    Destroy(GameObject.FindGameObjectWithTag("PanelQuit").gameObject);

                    if (GameObject.FindGameObjectWithTag("Video") != null && GameObject.FindGameObjectWithTag("Video").activeSelf == true)
                    {
                        GameObject.FindGameObjectWithTag("Video").transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().Play();
                    }
                    Time.timeScale = 1;
                    SoundManager.instance.PlayFxAndMusic();
                }
                else
                {
                    Instantiate(panelQuit, canvas2.transform);

                    if (GameObject.FindGameObjectWithTag("Video") != null && GameObject.FindGameObjectWithTag("Video").activeSelf == true)
                    {
                        GameObject.FindGameObjectWithTag("Video").transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().Pause();
                    }
                    Time.timeScale = 0;
                    SoundManager.instance.PauseFxAndMusic();
                }
            }
        }
    }
    #endregion

    void OpenPartOfLession()
    {
        if(DataManager.Instance.jalnenixKeyInt.idPart == -1)
        {
            return;
        }

        if (DataManager.Instance.jalnenixKeyBool.isFromSceneGame == false && !DataManager.Instance.jalnenixKeyBool.isClickReportFirst)
        {
            CheckShowPopupGiftCategory();
        }
        else
        {
            // Coming back from a game or a first report reopens the saved lesson's parts.
            StartCoroutine(DelayOpenPartOfLession());
        }
    }

    IEnumerator DelayOpenPartOfLession()
    {
        yield return new WaitForSeconds(0f);
        Debug.LogError("open paert of lesson");
        // Looks in lessons first, then activities.
        GameObject go = listLesson.FirstOrDefault(x => x.GetComponent<Home_Lesson>().idLesson == DataManager.Instance.jalnenixKeyInt.idLesson);
        if(go != null)
        {
            go.GetComponent<Home_Lesson>().OnClickLesson();
        }
        else
        {
            GameObject go_a = listActivity.FirstOrDefault(x => x.GetComponent<Home_Lesson>().idLesson == DataManager.Instance.jalnenixKeyInt.idLesson);
            if (go_a != null)
            {
                go_a.GetComponent<Home_Lesson>().OnClickLesson();
            }
        }

        PanelUnit.SetActive(false);
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;

        //Với tình huống quay phần khi vào xong unit thì phải load xong rồi mới CalculatorPartAndLesson
        yield return new WaitForSeconds(1f);
        CalculatorPartAndLesson();
    }

    public IEnumerator LoaddingLesson()
    {
        yield return new WaitForSeconds(0.5f);

        // Opens the parent panel with index 10 only after a gated lesson has finished and no
        // free-user live popup is up.
        if (!DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive 
            && DataManager.Instance.jalnenixKeyBool.checkParentGate && DataManager.Instance.jalnenixKeyBool.checkParentGateDone)
        {
            OnClickInfoParent(10);
        }

        Loadding2.SetActive(false);
        OnClickLessonInLevelDetail(DataManager.Instance.jalnenixKeyInt.indexMoveBackPart);
        iconsController.ChangeSpriteInfoBtn(Define.isUserVip());
        // Reads dataConfig.data without a null check; dataConfig must be loaded before this runs.
        if (APIRequest.instance.dataConfig.data.themes != null)
        {
            LoadBgHome();
            StartCoroutine(LoadMusicHome(LocalPathUtils.domain + APIRequest.instance.dataConfig.data.themes.url + "home_music.mp3"));
        }
    }
    public IEnumerator LoaddingPart()
    {
        yield return new WaitForSeconds(1f);
        Loadding1.SetActive(false);
    }

    void LoadImagePart(string urlImg, GameObject pItemNotify)
    {
        string stringName = GetStringName(urlImg);
        Sprite imgPart = Resources.Load<Sprite>("image_part/" + stringName);
        if (imgPart == null)
        {
            int rand = RandomNum(1, 3);
            imgPart = Resources.Load<Sprite>("image_part/" + "study-" + rand);
        }
        pItemNotify.GetComponent<Home_Part>().imgPart.sprite = imgPart;
        indexLoadingPart++;
    }

    void LoadImageLesson(string urlImg, GameObject pItemNotify)
    {
        string stringName = GetStringName(urlImg);
        string path = "image_lesson/" + stringName;
        Sprite imgLesson = Resources.Load<Sprite>(path);
        if (imgLesson == null)
        {
            int rand = RandomNum(1, 3);
            if (rand == 1)
            {
                path = "image_lesson/" + "tiet-hoc-nghe-noi";
            }
            else
            {
                // With rand only 1 or 2, the fallback is "tiet-hoc-nghe-noi" or
                // "tiet-hoc-nghe-noi-2".
                path = "image_lesson/" + "tiet-hoc-nghe-noi-" + rand;
            }
            imgLesson = Resources.Load<Sprite>(path);
        }
        pItemNotify.GetComponent<Home_Lesson>().imgLesson.sprite = imgLesson;
        // Counts toward indexLoaddingLessonTotal; Update waits for the two to match.
        indexLoaddingLesson++;
    }

    public void LoadImage(string urlImg, GameObject pItemNotify)
    {
        string filepath = Application.persistentDataPath + urlImg;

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
        else
        {
                try
                {
                    // Split always yields at least one element; element 0 is the URL without its
                    // query.
                    string[] arayImg = urlImg.Split('?');
                    if (arayImg.Length > 0)
                    {
                        string domain = LocalPathUtils.domain;
                        if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
                        {
                            domain = LocalPathUtils.domainSollabex;
                        }
                        string localPath = arayImg[0];
                        // The domain is stripped, so the cache path mirrors the server path under
                        // persistentDataPath.
                        localPath = localPath.Replace(domain, "");
                        if (localPath.Contains("://"))
                        {
                            localPath = new Uri(localPath).AbsolutePath;
                        }
                        filepath = Application.persistentDataPath + localPath;

                    }
                }
                catch (Exception e) { }
        }

        // A cache miss downloads and saves the file; a hit decodes it from disk.
        if (!System.IO.File.Exists(filepath))
        {
            downloadImage(urlImg, filepath, pItemNotify);
        }
        else
        {
            if (pItemNotify != null)
            {
                var dataByte = File.ReadAllBytes(filepath);
                // The initial size is replaced by LoadImage.
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(dataByte, true);// Load texture
                Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1.0f);
                pItemNotify.GetComponent<Image>().sprite = sp;
            }
        }
    }
    public void downloadImage(string url, string pathToSaveImage, GameObject pItemNotify)
    {
        WWW www = new WWW(url);
        StartCoroutine(_downloadImage(www, pathToSaveImage, pItemNotify));
    }

    IEnumerator _downloadImage(WWW www, string savePath, GameObject pItemNotify)
    {
        yield return www;
        if (pItemNotify != null)
        {
            // The image stays hidden if the download fails.
            pItemNotify.GetComponent<Image>().enabled = false;
        }

        if (string.IsNullOrEmpty(www.error))
        {
            saveImage(savePath, www.bytes);
            if (pItemNotify != null)
            {
                var bytes = loadImage(savePath);
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);// Load texture
                // Downloaded sprites pivot at the centre, cached ones at the corner.
                var sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);
                pItemNotify.GetComponent<Image>().sprite = sp;
                pItemNotify.GetComponent<Image>().enabled = true;
            }
        }
        else
        {
            Debug.Log("Error: " + www.error);
        }
    }
    private void saveImage(string path, byte[] imageBytes)
    {
        //Create Directory if it does not exist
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

    private byte[] loadImage(string path)
    {
        byte[] dataByte = null;

        //Exit if Directory or File does not exist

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
            dataByte = File.ReadAllBytes(path);
            Debug.Log("Loaded Data from: " + path.Replace("/", "\\"));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Load Data from: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }

        return dataByte;
    }

    public void CheckParentGate(Home_Lesson home_Lesson)
    {
        lessionSelected = home_Lesson;

        if (home_Lesson.isLessonCompleted)
        {
            DataManager.Instance.jalnenixKeyBool.isShowUnlockPart = false;
        }

        // Lessons built in CallbackListUnitAndLesson start at 1, so 0 is reached only by items
        // never numbered there, such as activities.
        if (home_Lesson.indexLesson == 0)
        {
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
        }
        else
        {
            DataManager.Instance.jalnenixKeyString.keyShowReportCar = DataInfo.SHOW_REPORT_CAR + home_Lesson.idLesson;

            if (home_Lesson.gameObject.Equals(listLesson[0]))
            {
                DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
            }
            else
            {
                // indexLesson is assigned one-based while building, so index indexLesson - 1
                // addresses this lesson's own entry in listLesson.
                Home_Lesson home_LessonLast = listLesson[home_Lesson.indexLesson - 1].GetComponent<Home_Lesson>();

                DataManager.Instance.jalnenixKeyString.keyShowLimitLession = DataInfo.KEY_SHOW_LIMIT_LESSION + home_Lesson.idLesson;
                string keyDouble = PlayerPrefs.GetString(DataManager.Instance.jalnenixKeyString.keyShowLimitLession, "");

                if (!home_LessonLast.isLessonCompleted)
                {

                    if (Define.isThailanVersion())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                    else if (!DataManager.Instance.jalnenixKeyBool.checkParentGateClose)
                    {
                        // The gate is raised only if the per-lesson limit key is unset or "NO".
                        if (string.IsNullOrEmpty(keyDouble) || keyDouble.Equals(DataInfo.NO))
                        {
                            DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                        }
                    }
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;


                    // Later rules override the gate: a completed lesson or a VIP user never gets
                    // it.
                    if (home_Lesson.isLessonCompleted)
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }

                    if (Define.isUserVip())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                }
            }
        }

        DataManager.Instance.jalnenixConfigL1.isLessionFirst = (home_Lesson.gameObject.Equals(listLesson[0])) ? true : false;
        // Needs at least three lessons in listLesson, or the indexer throws.
        DataManager.Instance.jalnenixConfigL1.isLession123FreeTrial = (home_Lesson.gameObject.Equals(listLesson[0])
                                                                       || home_Lesson.gameObject.Equals(listLesson[1])
                                                                       || home_Lesson.gameObject.Equals(listLesson[2])
                                                                       ) ? true : false;

        // An item is either a car lesson or an activity; if it is in neither list, the type is
        // left unchanged.
        if (listLesson.Contains(home_Lesson.gameObject))
        {
            DataManager.Instance.setTypeLession(ENGLISH_JALNENIX.TYPE_LESSION.CAR);
        }

        if (listActivity.Contains(home_Lesson.gameObject))
        {
            DataManager.Instance.setTypeLession(ENGLISH_JALNENIX.TYPE_LESSION.ACTIVITIES);
        }
    }

    private void CalculatorPartAndLesson()
    {
        PanelHome.SetActive(true);
        pointAvg = 0;
        float totalScorePart = 0;
        for (int i = 0; i < listPart.Count; i++)
        {
            totalScorePart += listPart[i].GetComponent<Home_Part>().scorePart;
            // Child 1 of Star being active marks the part as scored; only the part matching
            // indexPart is acted on.
            if (listPart[i].GetComponent<Home_Part>().Star.transform.GetChild(1).gameObject.activeSelf == true)
            {
                if (DataManager.Instance.jalnenixKeyInt.indexPart == i)
                {
                    // The last part finishes the whole lesson.
                    if (i == listPart.Count - 1)
                    {
                        int levelId = DataManager.Instance.getIdLevel();
                        string nameKeyToalLeson = levelId.ToString() + "_" + DataManager.Instance.jalnenixKeyInt.idUnit.ToString() + "_" + DataManager.Instance.jalnenixKeyInt.idLesson.ToString();
                        // Lesson score is the mean over all parts. Three parts scoring 100, 80 and
                        // 60 give 80.
                        double totalPart = totalScorePart / listPart.Count;
                        UsingFirebaseAnalytic.instance.CompletedLesson(APIRequest.instance.dataPart.info.lessonCode, totalPart);
                        if (!DataManager.Instance.jalnenixDictionary.dicTotalLesson.ContainsKey(nameKeyToalLeson))
                        {
                            DataManager.Instance.jalnenixDictionary.dicTotalLesson.Add(nameKeyToalLeson, totalPart.ToString());
                        }
                        else
                        {
                            DataManager.Instance.jalnenixDictionary.dicTotalLesson[nameKeyToalLeson] = totalPart.ToString();
                        }

                        if (Define.isUserVip())
                        {
                            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                            for (int j = 0; j < listLesson.Count; j++)
                            {
                                if (listLesson[j].GetComponent<Home_Lesson>().idLesson == DataManager.Instance.jalnenixKeyInt.idLesson)
                                {
                                    if (j < listLesson.Count - 1)
                                    {
                                        // The unit counts as finished when this lesson sits in the
                                        // last slot of its unit and its lock overlay is off.
                                        if ((listLesson[j].transform.parent.GetSiblingIndex() == listLesson[j].transform.parent.parent.childCount - 1) && !listLesson[j].GetComponent<Home_Lesson>().LockAndStar.activeSelf)
                                        {
                                            string currentNameLesson = listLesson[j].transform.parent.parent.parent.GetChild(1).GetComponent<Text>().text;

                                            UsingFirebaseAnalytic.instance.CompletedUnit(currentNameLesson, DataManager.Instance.jalnenixKeyString.lesson_Code);
                                        }

                                        // listLesson[j + 1] is read only when j is not the last
                                        // lesson.
                                        Home_Lesson lesson = listLesson[j + 1].GetComponent<Home_Lesson>();
                                        if (!lesson.isLessonCompleted)
                                        {
                                            lesson.LockAndStar.SetActive(false);
                                            lesson.nameLesson.color = new Color32(53, 74, 84, 255);
                                            lesson.DesLesson.color = new Color32(53, 74, 84, 255);
                                            listLesson[j + 1].transform.parent.GetChild(1).gameObject.SetActive(true);

                                            // unit and lesosnIndex describe the lesson just
                                            // finished (j), not the newly opened one (j + 1).
                                            Unit unit = APIRequest.instance.dataUnit.data.Find(a => a.info.id == listLesson[j].GetComponent<Home_Lesson>().idUnit);
                                            int unitIndex = APIRequest.instance.dataUnit.data.FindIndex(a => a.info.id == listLesson[j].GetComponent<Home_Lesson>().idUnit);
                                            // Find returns null if no unit has this idUnit, and
                                            // unit.lessons would then throw.
                                            int lesosnIndex = unit.lessons.FindIndex(b => b.id == listLesson[j].GetComponent<Home_Lesson>().idLesson);

                                            string nameKeyEndUnLock = "TimeEndUnlock" + DataManager.Instance.getIdLevel();
                                            string nameKeyStartUnLock = "TimeStartUnlock" + DataManager.Instance.getIdLevel();

                                            if (DataManager.Instance.getLevel() > 1)
                                            {
                                                // Level 2 and up: the first lesson of an
                                                // even-indexed unit records the start date, and the
                                                // last lesson of an odd-indexed unit records the end
                                                // date, but only if a start already exists. Each key
                                                // is written once, until UnlockUnitHocTrongTuan
                                                // clears them.
                                                if (unitIndex % 2 == 1 && lesosnIndex == unit.lessons.Count - 1)
                                                {
                                                    if (PlayerPrefs.GetString(nameKeyEndUnLock, "") == "" && PlayerPrefs.GetString(nameKeyStartUnLock, "") != "")
                                                    {
                                                        System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                        DateTime datehientai = currenTime.Date;
                                                        // Only the date part is stored, so day differences
                                                        // computed from it later are whole days.
                                                        PlayerPrefs.SetString(nameKeyEndUnLock, datehientai.ToString());
                                                    }
                                                }
                                                else
                                                {
                                                    if (unitIndex % 2 == 0 && lesosnIndex == 0)
                                                    {
                                                        if (PlayerPrefs.GetString(nameKeyStartUnLock, "") == "")
                                                        {
                                                            System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                            DateTime datehientai = currenTime.Date;
                                                            PlayerPrefs.SetString(nameKeyStartUnLock, datehientai.ToString());
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Level 1 applies the same start/end pairing only
                                                // for units after index 5, so the first six units
                                                // never open a lock window.
                                                if (unitIndex % 2 == 1 && lesosnIndex == unit.lessons.Count - 1 && unitIndex > 5)
                                                {
                                                    if (PlayerPrefs.GetString(nameKeyEndUnLock, "") == "" && PlayerPrefs.GetString(nameKeyStartUnLock, "") != "")
                                                    {
                                                        System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                        DateTime datehientai = currenTime.Date;
                                                        PlayerPrefs.SetString(nameKeyEndUnLock, datehientai.ToString());
                                                    }
                                                }
                                                else
                                                {
                                                    if (unitIndex % 2 == 0 && lesosnIndex == 0 && unitIndex > 5)
                                                    {
                                                        if (PlayerPrefs.GetString(nameKeyStartUnLock, "") == "")
                                                        {
                                                            System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                            DateTime datehientai = currenTime.Date;
                                                            PlayerPrefs.SetString(nameKeyStartUnLock, datehientai.ToString());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        listLesson[j].transform.parent.GetChild(1).gameObject.SetActive(false);
                                        listLesson[j].transform.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
                                        // Four parents up from the lesson is the unit card under
                                        // ListUnitParent. Its sibling index is the scroll target
                                        // for OnClickLessonInLevelDetail.
                                        indexMove = listLesson[j + 1].transform.parent.parent.parent.parent.GetSiblingIndex();
                                        OnClickLessonInLevelDetail(indexMove);
                                    }
                                    else
                                    {
                                        UsingFirebaseAnalytic.instance.LevelUp(DataManager.Instance.getLevel().ToString(), (DataManager.Instance.getLevel() + 1).ToString());
                                    }
                                    listLesson[j].GetComponent<Home_Lesson>().FillStar();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Free users only: counts parts started today toward the daily limit
                            // that ShowPopUpUserFree checks. Level id 24 is skipped until
                            // "CompleteUnitTrial" is set.
                            if (DataManager.Instance.jalnenixKeyBool.isStartPartNew)
                            {
                                if ((PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1) || DataManager.Instance.getIdLevel() != 24)
                                {
                                    string nameIndex = "IndexPartMax" + DataManager.Instance.getIdLevel();
                                    int idx = PlayerPrefs.GetInt(nameIndex, 0);
                                    idx++;
                                    PlayerPrefs.SetInt(nameIndex, idx);
                                    System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                    DateTime datehientai = currenTime.Date;

                                    // Stamps today's date, so ShowPopUpUserFree can tell a new day
                                    // and reset the counter.
                                    PlayerPrefs.SetString("TimeUnlockPart" + DataManager.Instance.getIdLevel(), datehientai.ToString());
                                }
                            }

                            DataManager.Instance.jalnenixKeyBool.checkParentGateClose = false;
                            for (int j = 0; j < listLesson.Count; j++)
                            {
                                if (listLesson[j].GetComponent<Home_Lesson>().idLesson == DataManager.Instance.jalnenixKeyInt.idLesson)
                                {
                                    if ((listLesson[j].transform.parent.GetSiblingIndex() == listLesson[j].transform.parent.parent.childCount - 1) && !listLesson[j].GetComponent<Home_Lesson>().LockAndStar.activeSelf)
                                    {
                                        string currentNameLesson = listLesson[j].transform.parent.parent.parent.GetChild(1).GetComponent<Text>().text;

                                        UsingFirebaseAnalytic.instance.CompletedUnit(currentNameLesson, DataManager.Instance.jalnenixKeyString.lesson_Code);
                                    }

                                    if (j < listLesson.Count - 1 && !listLesson[j + 1].GetComponent<Home_Lesson>().isLessonCompleted)
                                    {
                                        Home_Lesson lesson = listLesson[j + 1].GetComponent<Home_Lesson>();
                                        lesson.LockAndStar.SetActive(false);
                                        lesson.nameLesson.color = new Color32(53, 74, 84, 255);
                                        lesson.DesLesson.color = new Color32(53, 74, 84, 255);
                                        listLesson[j + 1].transform.parent.GetChild(1).gameObject.SetActive(true);
                                        Unit unit = APIRequest.instance.dataUnit.data.Find(a => a.info.id == listLesson[j].GetComponent<Home_Lesson>().idUnit);
                                        int unitIndex = APIRequest.instance.dataUnit.data.FindIndex(a => a.info.id == listLesson[j].GetComponent<Home_Lesson>().idUnit);
                                        int lesosnIndex = unit.lessons.FindIndex(b => b.id == listLesson[j].GetComponent<Home_Lesson>().idLesson);

                                        // The hint hand is re-shown only for the second and third
                                        // lessons.
                                        if (j < 2)
                                        {
                                            if (listLesson[j + 1].GetComponent<Home_Lesson>().banTayHuongDan)
                                            {
                                                listLesson[j + 1].GetComponent<Home_Lesson>().banTayHuongDan.SetActive(true);
                                            }
                                        }

                                        if (Define.isThailanVersion())
                                        {
                                            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                                        }
                                        else
                                        {
                                            // Free users finishing a lesson outside Thailand raise
                                            // the parent gate; LoaddingLesson opens the parent
                                            // panel when checkParentGateDone is also set.
                                            DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                                        }
                                        DataManager.Instance.jalnenixKeyBool.checkParentGateDone = true;

                                        string nameKeyEndUnLock = "TimeEndUnlock" + DataManager.Instance.getIdLevel();
                                        string nameKeyStartUnLock = "TimeStartUnlock" + DataManager.Instance.getIdLevel();

                                        if (DataManager.Instance.getLevel() > 1)
                                        {
                                            if (unitIndex % 2 == 1 && lesosnIndex == unit.lessons.Count - 1)
                                            {
                                                if (PlayerPrefs.GetString(nameKeyEndUnLock, "") == "" && PlayerPrefs.GetString(nameKeyStartUnLock, "") != "")
                                                {
                                                    System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                    DateTime datehientai = currenTime.Date;
                                                    PlayerPrefs.SetString(nameKeyEndUnLock, datehientai.ToString());
                                                }
                                            }
                                            else
                                            {
                                                if (unitIndex % 2 == 0 && lesosnIndex == 0)
                                                {
                                                    if (PlayerPrefs.GetString(nameKeyStartUnLock, "") == "")
                                                    {
                                                        System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                        DateTime datehientai = currenTime.Date;
                                                        PlayerPrefs.SetString(nameKeyStartUnLock, datehientai.ToString());
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (unitIndex % 2 == 1 && lesosnIndex == unit.lessons.Count - 1 && unitIndex > 5)
                                            {
                                                if (PlayerPrefs.GetString(nameKeyEndUnLock, "") == "" && PlayerPrefs.GetString(nameKeyStartUnLock, "") != "")
                                                {
                                                    System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                    DateTime datehientai = currenTime.Date;
                                                    PlayerPrefs.SetString(nameKeyEndUnLock, datehientai.ToString());
                                                }
                                            }
                                            else
                                            {
                                                if (unitIndex % 2 == 0 && lesosnIndex == 0 && unitIndex > 5)
                                                {
                                                    if (PlayerPrefs.GetString(nameKeyStartUnLock, "") == "")
                                                    {
                                                        System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                                        DateTime datehientai = currenTime.Date;
                                                        PlayerPrefs.SetString(nameKeyStartUnLock, datehientai.ToString());
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    listLesson[j].transform.parent.GetChild(1).gameObject.SetActive(false);
                                    listLesson[j].transform.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
                                    if (j < listLesson.Count - 1)
                                    {
                                        indexMove = listLesson[j + 1].transform.parent.parent.parent.parent.GetSiblingIndex();
                                        OnClickLessonInLevelDetail(indexMove);
                                    }
                                    listLesson[j].GetComponent<Home_Lesson>().FillStar();
                                    break;
                                }
                            }
                        }

                        // Stops the pulsing scale tween on the finished part.
                        DOTween.Kill(listPart[i].transform.GetChild(1), false);
                        string key = PlayerPrefs.GetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.NO);
                        // The report tile is auto-opened only the first time this lesson's report
                        // key is seen; later finishes go straight to OnClickBackLessonReport,
                        // except for type 2 lessons.
                        if (mPartReport != null && key.Equals(DataInfo.NO))
                        {
                            PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.YES);
                            AutoNextPartReport(totalScorePart / listPart.Count);
                        }
                        else
                        {
                            if (DataManager.Instance.jalnenixKeyInt.mTypeLesson != 2)
                            {
                                OnClickBackLessonReport(null);
                            }
                        }

                        // Lessons without a report tile get the sticker panel instead, again only
                        // once per lesson key.
                        if (DataManager.Instance.isLessionCar() && mPartReport == null && key.Equals(DataInfo.NO))//Kiem tra neu la Lession car
                        {
                            PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowReportCar, DataInfo.YES);
                            ShowPanelAddSticker();
                        }
                    }
                    else
                    {
                        if (Define.isUserVip())
                        {
                            // listPart[i + 1] exists because this else runs only when i is not the
                            // last part.
                            if (!listPart[i + 1].GetComponent<Home_Part>().ImgComplete.activeSelf)
                            {
                                int statusEventTet = GetStatusEventTet();
                                // Auto-advance is suppressed only when the Tet event flag equals
                                // 1, it has not yet been shown ("EventTet" == 0), the lesson type
                                // is 0 or 1, the UI is Vietnamese, and a new part was started.
                                if (statusEventTet != 1 || PlayerPrefs.GetInt("EventTet", 0) != 0
                                       || DataManager.Instance.jalnenixKeyInt.mTypeLesson == 2 || DataManager.Instance.jalnenixKeyInt.mTypeLesson == 3
                                       || Lean.Localization.LeanLocalization.CurrentLanguage.Equals("Vietnamese") == false
                                       || DataManager.Instance.jalnenixKeyBool.isStartPartNew == false
                                    )
                                {
                                    AutoNextPart(i + 1);
                                }
                            }
                            else
                            {
                                StartCoroutine(UnlockPart());
                            }
                        }
                        else
                        {
                            if (DataManager.Instance.jalnenixKeyBool.isStartPartNew)
                            {
                                if ((PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1) || DataManager.Instance.getIdLevel() != 24)
                                {
                                    string nameIndex = "IndexPartMax" + DataManager.Instance.getIdLevel();
                                    int idx = PlayerPrefs.GetInt(nameIndex, 0);
                                    idx++;
                                    PlayerPrefs.SetInt(nameIndex, idx);
                                    System.DateTime currenTime = DateTime.Now;// lấy thời gian hiện tại
                                    DateTime datehientai = currenTime.Date;

                                    PlayerPrefs.SetString("TimeUnlockPart" + DataManager.Instance.getIdLevel(), datehientai.ToString());
                                }
                            }

                            if (!listPart[i + 1].GetComponent<Home_Part>().ImgComplete.activeSelf)
                            {
                                AutoNextPart(i + 1);
                            }
                            else
                            {
                                StartCoroutine(UnlockPart());
                            }
                        }
                        
                        // i >= 0 always holds here, so the warning depends only on whether the
                        // trial unit is complete.
                        if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial") == 0)
                        {
                            isShowWarrningKQHT = true;
                        }
                        else
                        {
                            isShowWarrningKQHT = false;
                        }

                    }
                }
            }
        }
    }

    private void CurrentListUnit()
    {
        for (int i = 0; i < ListUnitParent.transform.childCount; i++)
        {
            listUnit.Add(ListUnitParent.transform.GetChild(i).gameObject);
        }
    }

    public void StopEventVFX()
    {
        if (mEventVFXObj != null)
        {
            mEventVFXObj.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public void PlayEventVFX()
    {
        if (mEventVFXObj != null)
        {
            mEventVFXObj.Play();
        }
    }

     public void deleteSubFolerWithout(string url, int idLession)
    {
        try
        {
            DirectoryInfo info = new DirectoryInfo(url);
            if (info != null)
            {
                FileInfo[] files = info.GetFiles();
                if (files != null && files.Length > 0)
                {
                    foreach (FileInfo file in files)
                    {
                        file.Delete();
                    }
                }

                DirectoryInfo[] dirs = info.GetDirectories();
                if (dirs != null && dirs.Length > 0)
                {
                    foreach (DirectoryInfo dir in dirs)
                    {
                        // Keeps only the subfolder named after the lesson id; all loose files in
                        // the root are deleted.
                        if (!dir.Name.Equals("" + idLession))
                        {
                            Debug.Log("[download] Delete:" + dir.Name);
                            dir.Delete(true);

                            Debug.Log("[download] Delete Done:" + dir.Name);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }
    public void ClearAllDataGamesWithout(int idLession)
    {
        Debug.Log("[download] deleteSubFolerWithout2:" + idLession);
        LessonAndPartIdentity.partIdentity.Clear();
        Debug.Log("[download] deleteSubFolerWithout3:" + idLession);
        string audioPath = Application.persistentDataPath + "/AudioClip";
        deleteSubFolerWithout(audioPath, idLession);

        Debug.Log("[download] deleteSubFolerWithout4:" + idLession);
        string videoPath = Application.persistentDataPath + "/VideoGame";
        deleteSubFolerWithout(videoPath, idLession);

        Debug.Log("[download] deleteSubFolerWithout5:" + idLession);
        string miniGameDataPath = Application.persistentDataPath + "/GameData";
        Debug.Log("[download] deleteSubFolerWithout:" + idLession);
        Debug.Log("[download] miniGameData:" + miniGameDataPath);
        deleteSubFolerWithout(miniGameDataPath, idLession);

        DataManager.Instance.jalnenixPlayerPrefs.localDownloadPart.removeLessonInfo(idLession.ToString());
        if(GameDataPool.resources!=null)
        {
            GameDataPool.resources.Clear();
        }
        
        APIRequest.instance.dicData.Clear();

    }
    public void ClearResoucePart(string partID)
    {
        int iPartId = int.Parse(partID);
        // Find returns null for an unknown part id, and the loop then throws.
        PartResourcesStatus partNeedRemove = LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == iPartId);
        //remove file video
        for (int i = 0; i < partNeedRemove.listStepsId.Count; i++)
        {
            if (GameDataPool.resources.ContainsKey(partNeedRemove.listStepsId[i].ToString()))
            {
                ResourceGame resourceGame = GameDataPool.resources[partNeedRemove.listStepsId[i].ToString()];
                // These four step ids keep their video files; their audio and bundle are still
                // removed.
                if (partNeedRemove.listStepsId[i].ToString() != "516" && partNeedRemove.listStepsId[i].ToString() != "517" &&
                    partNeedRemove.listStepsId[i].ToString() != "518" && partNeedRemove.listStepsId[i].ToString() != "519")
                {
                    foreach (var item in resourceGame.allVideo)
                    {
                        foreach (var video in item.Value)
                        {
                            UnityEngine.Debug.Log("TUAN: remove video -- " + video.url_Video);
                            if (File.Exists(video.url_Video))
                            {
                                File.Delete(video.url_Video);
                            }
                        }
                    }
                }

                foreach (var item in resourceGame.allAudio)
                {
                    foreach (var audio in item.Value)
                    {
                        UnityEngine.Debug.Log("TUAN: remove Audio -- " + audio.url_Audio);
                        if (File.Exists(audio.url_Audio))
                        {
                            File.Delete(audio.url_Audio);
                        }
                    }
                }

                if (File.Exists(resourceGame.mBundleDataPath))
                {
                    File.Delete(resourceGame.mBundleDataPath);
                }

                // The pool entry and cached response are dropped together, so the next load
                // fetches both again.
                GameDataPool.resources.Remove(partNeedRemove.listStepsId[i].ToString());
                APIRequest.instance.dicData.Remove(partNeedRemove.listStepsId[i].ToString());
            }
        }

        // Resets the status flags so the part is downloaded again.
        partNeedRemove.statusDoneResources = false;
        partNeedRemove.statusDoneDataPart = false;

    }

    public void ClearDataPartGame()
    {
        int indexInLesson = LessonAndPartIdentity.partIdentity.FindIndex(x => x.partIdentity == DataManager.Instance.getIdPart());
        if (indexInLesson >= 0)
        {
            for (int j = 0; j < LessonAndPartIdentity.partIdentity[indexInLesson].listStepsId.Count; j++)
            {
                int itemcheckRemove = LessonAndPartIdentity.partIdentity[indexInLesson].listStepsId[j];

                // Indexing GameDataPool.resources throws if the step id is absent.
                if (GameDataPool.resources[itemcheckRemove.ToString()].allAudio.ContainsKey("audio") && GameDataPool.resources[itemcheckRemove.ToString()].allAudio["audio"].Count > 0)
                {
                    foreach (var item in GameDataPool.resources[itemcheckRemove.ToString()].allAudio["audio"])
                    {
                        if (!string.IsNullOrEmpty(item.url_Audio))
                        {
                            if (File.Exists(item.url_Audio))
                            {
                                File.Delete(item.url_Audio);
                            }
                        }
                    }
                }

                string pathlessionvideopartstepId = LocalPathUtils.GetVideoInGame(DataManager.Instance.jalnenixKeyInt.idLesson + "", itemcheckRemove.ToString());

                if (File.Exists(pathlessionvideopartstepId))
                {
                    File.Delete(pathlessionvideopartstepId);
                }
                GameDataPool.resources.Remove(itemcheckRemove.ToString());
                APIRequest.instance.dicData.Remove(itemcheckRemove.ToString());


                LessonAndPartIdentity.partIdentity[indexInLesson].statusDoneDataPart = false;
                LessonAndPartIdentity.partIdentity[indexInLesson].statusDoneResources = false;
            }
        }


    }


    private void ClearAllChild()
    {
        for (int i = 0; i < listUnit.Count; i++)
        {
            Destroy(listUnit[i]);
        }
    }

    public void DestroyLessonReportPanel()
    {
        Destroy(GameObject.FindGameObjectWithTag("LessonReport"));
    }

    public void DestroyGamePlay()
    {
        // Expects the gameplay panel at child 1 of HomeParent.
        Destroy(HomeParent.transform.GetChild(1).gameObject);
    }

    public void ShowPanelAddSticker()
    {
        DestroyLessonReportPanel();
        Instantiate(PanelAddStickerPrefab, HomeParent.transform);
    }

    public void AutoNextPartReport(float score)
    {
        StartCoroutine(AutoNextPartReport1(score));
    }

    IEnumerator AutoNextPartReport1(float score)
    {
        isShowWarrningKQHT = false;
        yield return new WaitForSeconds(0.5f);
        DataManager.Instance.jalnenixKeyBool.isShowUnlockPart = true;

        UnlockPartReport(score);
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        // The report tile pulses until it is tapped.
        mPartReport.transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);


        int statusEventTet = GetStatusEventTet();
        if (statusEventTet != 1 || PlayerPrefs.GetInt("EventTet", 0) != 0
               || DataManager.Instance.jalnenixKeyInt.mTypeLesson == 2 || DataManager.Instance.jalnenixKeyInt.mTypeLesson == 3
               || Define.isUserVip() == false
               || Lean.Localization.LeanLocalization.CurrentLanguage.Equals("Vietnamese") == false
           )
        {
            yield return new WaitForSeconds(1.5f);
            // Opens the report automatically after 1.5 s unless a tap happened first; the event
            // conditions match those for part auto-advance, plus non-VIP.
            if (DataManager.Instance.jalnenixKeyBool.isClickPartReport == false && DataManager.Instance.jalnenixKeyBool.isClickPart == false && mPartReport != null)
            {
                mPartReport.GetComponent<PartReport>().OnclickPartReport();
            }

        }


    }
    public void UnlockPart(int index)
    {
        DOTween.Kill(listPart[index - 1].transform.GetChild(1), false);
        listPart[index].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
        listPart[index].GetComponent<Home_Part>().PartVisible.SetActive(false);
        listPart[index].transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
    }
    public void AutoNextPart(int index)
    {
        StartCoroutine(AutoNextPart1(index));
    }

    IEnumerator AutoNextPart1(int index)
    {
        // Part buttons stay disabled for the 2.5 s animation.
        for (int i = 0; i < listPart.Count; i++)
        {
            listPart[i].GetComponent<Home_Part>().btnPart.enabled = false;
        }
        DOTween.Kill(listPart[index - 1].transform.GetChild(1), false);
        yield return new WaitForSeconds(0.5f);

        // Tells DataManager whether the opened part is the last one.
        DataManager.Instance.jalnenixKeyBool.isPartFinal = (index == listPart.Count - 1);

        listPart[index].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
        listPart[index].GetComponent<Home_Part>().PartVisible.SetActive(false);
        listPart[index].transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        DataManager.Instance.jalnenixKeyBool.isClickPart = false;
        DataManager.Instance.jalnenixKeyBool.isClickPartReport = false;
        yield return new WaitForSeconds(2f);
        // Auto-start is cancelled if the user went back or tapped a part or the report in the
        // meantime.
        if (DataManager.Instance.jalnenixKeyBool.isBackPart == false && DataManager.Instance.jalnenixKeyBool.isClickPart == false
            && DataManager.Instance.jalnenixKeyBool.isClickPartReport == false
            && DataManager.Instance.jalnenixKeyBool.isStartPartNew == true)
        {
            listPart[index].GetComponent<Home_Part>().AutoNextPart();
        }
        for (int i = 0; i < listPart.Count; i++)
        {
            listPart[i].GetComponent<Home_Part>().btnPart.enabled = true;
        }

    }

    IEnumerator UnlockLesson()
    {
        yield return new WaitForSeconds(0.2f);
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
            {
                for (int i = 0; i < APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Count; i++)
                {
                    for (int j = 0; j < listLesson.Count; j++)
                    {
                        Home_Lesson home_Lesson = listLesson[j].GetComponent<Home_Lesson>();
                        if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished[i] == home_Lesson.idLesson.ToString())
                        {
                            // A lesson counts as completed only if it is both in lessonFinished
                            // and has a points entry.
                            if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints.ContainsKey(home_Lesson.idLesson.ToString()))
                            {
                                home_Lesson.LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                                home_Lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                                home_Lesson.nameLesson.color = new Color32(53, 74, 84, 255);
                                home_Lesson.DesLesson.color = new Color32(53, 74, 84, 255);
                                listLesson[j].transform.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
                                // Stars from score: 30 or less gives 1, above 30 and below 80
                                // gives 2, 80 or more gives 3. For example, 75 gives two stars and
                                // 80 gives three.
                                if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()] <= 30.0f)
                                {
                                    home_Lesson.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                }
                                else if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()] > 30.0f && APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()] < 80f)
                                {
                                    home_Lesson.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                    home_Lesson.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                                }
                                else
                                {
                                    home_Lesson.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                    home_Lesson.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                                    home_Lesson.StarEnable.transform.GetChild(2).gameObject.SetActive(true);

                                }
                                home_Lesson.scoreLesson = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()];
                                home_Lesson.isLessonCompleted = true;

                            }
                        }
                    }
                }
            }
        }

        // Runs after completion flags are set, so the intro sees the real score of lesson one.
        ShowIntro(listLesson[0].GetComponent<Home_Lesson>().scoreLesson);
        for (int i = 0; i < listLesson.Count; i++)
        {
            // Debug switch: shows every lesson after the first as open, regardless of progress.
            if (UnlockAllLessonAndPart)
            {
                if (i < listLesson.Count - 1)
                {
                    Home_Lesson home_Lesson = listLesson[i + 1].GetComponent<Home_Lesson>();
                    home_Lesson.LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                    home_Lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                    Instantiate(TargetLessonPrefab, listLesson[i + 1].transform);
                }
            }
            else
            {
                if (listLesson[i].GetComponent<Home_Lesson>().isLessonCompleted)
                {
                    if (Define.isUserVip())
                    {
                        // Finishing a fourth-or-later lesson on level 1 marks the trial unit
                        // complete, which lifts the level-24 exemptions elsewhere.
                        if (i >= 3 && DataManager.Instance.getLevel() == 1)
                        {
                            PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                        }

                        if (i < listLesson.Count - 1)
                        {
                            Home_Lesson home_Lesson = listLesson[i + 1].GetComponent<Home_Lesson>();
                            home_Lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                            if (home_Lesson.isLessonCompleted == false)
                            {
                                home_Lesson.LockAndStar.SetActive(false);
                                listLesson[i + 1].transform.parent.GetChild(1).gameObject.SetActive(true);

                                if (home_Lesson.mTypeLesson == 4)
                                {
                                    home_Lesson.lockOrPhone.SetActive(true);
                                }
                                home_Lesson.nameLesson.color = new Color32(0, 160, 212, 255);
                                home_Lesson.DesLesson.color = new Color32(0, 160, 212, 255);

                                if (home_Lesson.banTayHuongDan != null)
                                {
                                    home_Lesson.banTayHuongDan.SetActive(true);
                                }

                                // Reopens the lesson the child last entered, once, unless a parent
                                // gate is pending.
                                if (LocalStickerProfile.Instance.mIsEnterLastLession && DataManager.Instance.jalnenixKeyBool.checkParentGate == false)
                                {
                                    LocalStickerProfile.Instance.mIsEnterLastLession = false;
                                    LocalStickerProfile.Instance.SaveProfile();
                                    home_Lesson.OnClickLesson();
                                }

                                indexMove = listLesson[i + 1].transform.parent.parent.parent.parent.GetSiblingIndex();
                                // Scroll position is taken from progress only when no lesson was
                                // chosen from the level screen.
                                if (string.IsNullOrEmpty(DataManager.Instance.jalnenixKeyString.nameLessonLevelSelected))
                                {
                                    DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = indexMove;
                                    AppConfig.GetInstance().indexSessionSelected = indexMove;
                                }
                                // Three lessons per sticker row: opening lesson index 5 (i = 4)
                                // gives row 1.
                                indexMoveSticker = (i + 1) / 3;

                            }
                        }
                        listLesson[i].transform.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    }
                    else
                    {
                        if (i >= 3 && DataManager.Instance.getLevel() == 1)
                        {
                            PlayerPrefs.SetInt("CompleteUnitTrial", 1);

                            // The free-user popup is shown once, guarded by the DataManager flag.
                            if (!DataManager.Instance.jalnenixKeyBool.checkEnablePanelPopUpUserFree)
                            {
                                DataManager.Instance.jalnenixRemoteConfig.stateUserFree = STATE_USER_FREE.COMPLETE_TRIAL;
                                ShowPopUpUserFree();
                                DataManager.Instance.jalnenixKeyBool.checkEnablePanelPopUpUserFree = true;
                            }
                        }

                        if (i < listLesson.Count - 1)
                        {
                            listLesson[i + 1].GetComponent<Home_Lesson>().LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                            Home_Lesson home_Lesson = listLesson[i + 1].GetComponent<Home_Lesson>();
                            if (home_Lesson.isLessonCompleted == false)
                            {
                                home_Lesson.LockAndStar.SetActive(false);
                                listLesson[i + 1].transform.parent.GetChild(1).gameObject.SetActive(true);
                                if (home_Lesson.mTypeLesson == 4)
                                {
                                    home_Lesson.lockOrPhone.SetActive(true);
                                }
                                home_Lesson.nameLesson.color = new Color32(0, 160, 212, 255);
                                home_Lesson.DesLesson.color = new Color32(0, 160, 212, 255);
                                if (home_Lesson.banTayHuongDan != null)
                                {
                                    home_Lesson.banTayHuongDan.SetActive(true);
                                }

                                if (LocalStickerProfile.Instance.mIsEnterLastLession && DataManager.Instance.jalnenixKeyBool.checkParentGate == false)
                                {
                                    LocalStickerProfile.Instance.mIsEnterLastLession = false;
                                    LocalStickerProfile.Instance.SaveProfile();
                                    home_Lesson.OnClickLesson();
                                } 
                                indexMove = listLesson[i + 1].transform.parent.parent.parent.parent.GetSiblingIndex();
                                indexMoveSticker = (i + 1) / 3;

                                if (string.IsNullOrEmpty(DataManager.Instance.jalnenixKeyString.nameLessonLevelSelected))
                                {
                                    DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = indexMove;
                                    AppConfig.GetInstance().indexSessionSelected = indexMove;
                                }
                            }

                        }
                        listLesson[i].transform.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    }
                }
            }

            // Checked on every iteration; while lesson one is unfinished, the scroll target stays
            // at the first unit.
            if (!listLesson[0].GetComponent<Home_Lesson>().isLessonCompleted)
            {
                if (string.IsNullOrEmpty(DataManager.Instance.jalnenixKeyString.nameLessonLevelSelected))
                {
                    DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = 0;
                    AppConfig.GetInstance().indexSessionSelected = 0;
                }
            }
        }
        int Levelindex = GetLeveIndexByID(DataManager.Instance.getIdLevel());
        // Lesson one is opened when the account's starting level reaches this level's index, or
        // when the saved "unlockLevel" covers the current level.
        if (APIRequest.instance.userInfo.users[0].starting_level >= Levelindex || PlayerPrefs.GetInt("unlockLevel", 1) >= DataManager.Instance.getLevel())
        {
            Home_Lesson home_Lesson = listLesson[0].GetComponent<Home_Lesson>();
            if (home_Lesson.isLessonCompleted == false)
            {
                // banTayHuongDan is created only for lessons of the first unit, which includes
                // listLesson[0].
                home_Lesson.banTayHuongDan.SetActive(true);
                listLesson[0].transform.parent.GetChild(1).gameObject.SetActive(true);
                home_Lesson.nameLesson.color = new Color32(0, 160, 212, 255);
                home_Lesson.DesLesson.color = new Color32(0, 160, 212, 255);
                home_Lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                if (LocalStickerProfile.Instance.mIsEnterLastLession && DataManager.Instance.jalnenixKeyBool.checkParentGate == false)
				{
                    LocalStickerProfile.Instance.mIsEnterLastLession = false;
                    LocalStickerProfile.Instance.SaveProfile();
                    home_Lesson.OnClickLesson();
                }
            }
            home_Lesson.LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
            home_Lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            Home_Lesson home_Lesson = listLesson[0].GetComponent<Home_Lesson>();
            home_Lesson.LockAndStar.transform.GetChild(0).gameObject.SetActive(false);
            home_Lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(true);
        }

        UnlockActivity();

        if (StickerManager.Instance.mIsUnlockStickerFromLorrorixCall)
        {
            StickerManager.Instance.mIsUnlockStickerFromLorrorixCall = false;
            if (DataManager.Instance.jalnenixKeyBool.checkParentGate == false)
            {
                ShowPanelAddSticker();
                BtnLiveClass.SetActive(false);
                BtnCategory.SetActive(false);
                btnMath.SetActive(false);
            }
        }

        // Cleared last, so the popup-full checks made during this pass still see the old values.
        DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull = false;
        DataManager.Instance.jalnenixKeyString.nameLessonLevelSelected = string.Empty;
    }

    public void UnlockActivity()
    {
        for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
        {
            if (APIRequest.instance.dataUnit.data[i].activities != null)
            {
                for (int j = 0; j < listLesson.Count; j++)
                {
                    // An activity block opens once the last lesson of its unit has a score above
                    // zero.
                    if (listLesson[j].GetComponent<Home_Lesson>().idLesson == APIRequest.instance.dataUnit.data[i].lessons[APIRequest.instance.dataUnit.data[i].lessons.Count - 1].id
                        && listLesson[j].GetComponent<Home_Lesson>().scoreLesson > 0)
                    {
                        for (int k = 0; k < listActivity.Count; k++)
                        {
                            for (int l = 0; l < APIRequest.instance.dataUnit.data[i].activities.Count; l++)
                            {
                                Home_Lesson home_Lesson = listActivity[k].GetComponent<Home_Lesson>();
                                if (home_Lesson.idLesson == APIRequest.instance.dataUnit.data[i].activities[l].id)
                                {
                                    home_Lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                                    home_Lesson.nameLesson.color = new Color32(53, 74, 84, 255);
                                    home_Lesson.DesLesson.color = new Color32(53, 74, 84, 255);
                                    if (home_Lesson.mTypeLesson == 2)
                                    {
                                        home_Lesson.LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                                        // Only type 2 activities show stars; the same score bands
                                        // as lessons apply.
                                        if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints.ContainsKey(home_Lesson.idLesson.ToString()))
                                        {
                                            if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()] <= 30.0f)
                                            {
                                                home_Lesson.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                            }
                                            else if (APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()] > 30.0f && APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()] < 80f)
                                            {
                                                home_Lesson.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                                home_Lesson.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                                            }
                                            else
                                            {
                                                home_Lesson.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                                home_Lesson.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                                                home_Lesson.StarEnable.transform.GetChild(2).gameObject.SetActive(true);

                                            }
                                            home_Lesson.scoreLesson = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonPoints[home_Lesson.idLesson.ToString()];
                                            home_Lesson.isLessonCompleted = true;
                                        }
                                    }
                                    else
                                    {
                                        home_Lesson.LockAndStar.transform.GetChild(0).gameObject.SetActive(false);
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        // Called at the end of unlocking, so the live-class check runs after the list is built.
        ShowPopupToLiveClassDetail();
    }

    IEnumerator UnlockPart()
    {
        yield return new WaitForSeconds(0.5f);
        float scorePartTotal = 0;
        bool checkShowScaleButtonPart = false;
        for (int i = 0; i < listPart.Count; i++)
        {
            if (UnlockAllLessonAndPart)
            {
                if (i < listPart.Count - 1)
                {
                    listPart[i + 1].GetComponent<Home_Part>().PartVisible.SetActive(false);
                }
            }
            else
            {
                // A part with score above zero opens the next one; the first unscored part gets
                // the pulse.
                if (listPart[i].GetComponent<Home_Part>().scorePart > 0)
                {
                    scorePartTotal += listPart[i].GetComponent<Home_Part>().scorePart;
                    if (i < listPart.Count - 1)
                    {
                        listPart[i + 1].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
                        listPart[i + 1].GetComponent<Home_Part>().PartVisible.SetActive(false);
                        DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = true;

                        
                        // The warning before leaving applies only on level id 24 before the trial
                        // is complete, when the next part is still unscored.
                        if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial") == 0 && listPart[i + 1].GetComponent<Home_Part>().scorePart == 0 && DataManager.Instance.getIdLevel() == 24)
                        {
                            isShowWarrningKQHT = true;
                        }
                        else
                        {
                            isShowWarrningKQHT = false;
                        }
                    }
                    else
                    {
                        DataManager.Instance.jalnenixKeyBool.isStartParUnlockNew = false;
                        if (mPartReport != null)
                            UnlockPartReport(scorePartTotal / listPart.Count);
                        else
                        {
                            Debug.Log("linh part report null 333333");
                        }
                    }
                }
                else
                {
                    if (checkShowScaleButtonPart == false)
                    {
                        // checkShowScaleButtonPart limits the pulse to the first unscored part.
                        listPart[i].transform.GetChild(1).DOScale(1.05f, 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad);
                        checkShowScaleButtonPart = true;
                    }
                    if (i < listPart.Count - 1)
                    {
                        if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial") == 0 && listPart[i + 1].GetComponent<Home_Part>().scorePart == 0 && DataManager.Instance.getIdLevel() == 24)
                        {
                            isShowWarrningKQHT = true;
                            if (i == 0)
                            {
                                PanelPart.GetComponent<PanelPartCtrl>().SetValueAutoShowWarningKQHT(true);
                            }
                        }
                        else
                        {
                            isShowWarrningKQHT = false;
                        }
                    }
                }
            }
        }

        // The listener reads isShowWarrningKQHT at click time. Each run of UnlockPart replaces the
        // listener that the last run added.
        btnBackPart.onClick.RemoveAllListeners();
        btnBackPart.onClick.AddListener(delegate
        {
            OnClickBackPart(isShowWarrningKQHT);
        });

        // The hint hand goes on the first part only when neither part one nor lesson one has any
        // score.
        if (listPart[0].GetComponent<Home_Part>().Star.transform.GetChild(1).gameObject.activeSelf == false && listLesson[0].GetComponent<Home_Lesson>().scoreLesson == 0)
        {
            GameObject gojBanTay = Instantiate(bantayHuongDan, listPart[0].GetComponent<Home_Part>().transform.GetChild(1));
            gojBanTay.transform.position = new Vector3(listPart[0].GetComponent<Home_Part>().transform.position.x + 3, listPart[0].GetComponent<Home_Part>().transform.position.y - 2, 0);
            listPart[0].GetComponent<Home_Part>().banTayHuongDan = gojBanTay;
        }
    }
    public void UnlockPartReport(float score)
    {
        PartReport partReport = mPartReport.GetComponent<PartReport>();
        partReport.btnVisible.SetActive(false);
        partReport.imgComplete.SetActive(true);

        if (score <= 30f)
        {
            partReport.Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            partReport.Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
            partReport.Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
        }
        else if (score > 30f && score < 80f)
        {
            partReport.Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            partReport.Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            partReport.Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            partReport.Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            partReport.Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            partReport.Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
        }
    }

    public void getUnlockSticker()
    {
        int idSTicker = -1;
        // A sticker is unlocked only on the last part's first completion (score not above zero
        // yet), and not for lesson types 2 or 3; otherwise idSticker is -1.
        if (DataManager.Instance.jalnenixKeyInt.indexPart == listPart.Count - 1
            && listPart[DataManager.Instance.jalnenixKeyInt.indexPart].GetComponent<Home_Part>().scorePart <= 0
            && DataManager.Instance.jalnenixKeyInt.mTypeLesson != 2 && DataManager.Instance.jalnenixKeyInt.mTypeLesson != 3)
        {
            LocalStickerProfile.Instance.DoUnlockSticker();
            idSTicker = LocalStickerProfile.Instance.mUnpinedSticker;
        }
        DataManager.Instance.jalnenixKeyInt.idSticker = idSTicker;
    }

    public void KetNoiGiaoVien()
    {
        UsingFirebaseAnalytic.instance.TeachersConnect();
        Application.OpenURL("https://zalo.me/1234567890123456789");
    }

    public void RateApp()
    {
    }

    public void PhoneCall()
    {
        Application.OpenURL("tel:" + "+84900000000");
    }

    public void OpenLearningOutcomeStatements()
    {
        if (Define.isVietNamVersion())
        {
            Application.OpenURL("https://app.kidsenglish.example/weeklyReport.html?profileid=" + APIRequest.instance.userInfo.users[0].id + "&lang=vi" + Define.EndPointJalnenixExist());
        }
        else
        {
            Application.OpenURL("https://app.kidsenglish.example/weeklyReport.html?profileid=" + APIRequest.instance.userInfo.users[0].id + "&lang=en" + Define.EndPointJalnenixExist());
        }
    }

    public void OpenPolicy()
    {
        if (Define.isVietNamVersion())
        {
            Application.OpenURL("https://www.kidsenglish.example/chinh-sach-bao-mat" + Define.EndPointJalnenixNew());
        }
        else
        {
            Application.OpenURL("https://www.kidsenglish.example/privacy-policy" + Define.EndPointJalnenixNew());
        }
    }

    public void UnlockUnitHocTrongTuan()
    {
        string nameKeyEndUnLock = "TimeEndUnlock" + DataManager.Instance.getIdLevel();
        string nameKeyStartUnLock = "TimeStartUnlock" + DataManager.Instance.getIdLevel();
        if (PlayerPrefs.GetString(nameKeyEndUnLock, "") != "" && PlayerPrefs.GetString(nameKeyStartUnLock) != "")
        {
            DateTime dateStart = Convert.ToDateTime(PlayerPrefs.GetString(nameKeyStartUnLock));
            DateTime dateEnd = Convert.ToDateTime(PlayerPrefs.GetString(nameKeyEndUnLock));
            Debug.Log("StartTime" + dateStart);
            Debug.Log("EndTime" + dateEnd);
            TimeSpan kq = dateEnd - dateStart;
            int soNgay = kq.Days;

            Debug.Log("Tong So Ngay" + soNgay);
            string nameSoNgay = "TongSoNgayUnLock" + DataManager.Instance.getIdLevel();
            PlayerPrefs.SetInt(nameSoNgay, soNgay);

            int umber = -1;
            DateTime hienTai = DateTime.Now.Date;
            if (PlayerPrefs.GetString("Monday") != "")
            {
                DateTime dateMonday = Convert.ToDateTime(PlayerPrefs.GetString("Monday"));
                umber = (hienTai - dateMonday).Days;
            }
            Debug.Log("TONG SO NGAY MONDAY" + umber);
            // The weekly lock is cleared when the start-to-end span is five days or more, when the
            // dates are reversed, or when the stored Monday has been reached (umber >= 0). umber
            // stays -1 when no Monday is stored.
            if (soNgay >= 5 || soNgay < 0 || umber >= 0)
            {
                PlayerPrefs.SetString(nameKeyEndUnLock, "");
                PlayerPrefs.SetString(nameKeyStartUnLock, "");
                // 100 is the value this class writes whenever no lock span is active (see also the
                // else branch below).
                PlayerPrefs.SetInt(nameSoNgay, 100);
                PlayerPrefs.SetString("Monday", "");
                PlayerPrefs.DeleteKey(DataInfo.SHOW_CATEGORY_NEXT_LESSON);
            }
            else
            {
                if (PlayerPrefs.GetString("Monday", "") == "")
                {

                    int euroday = 7;
                    if (DateTime.Today.DayOfWeek != DayOfWeek.Monday)
                    {
                        // Days from today forward to the next Monday. Wednesday (3) gives (-3 + 1
                        // + 7) % 7 = 5; Sunday (0) gives 1. On a Monday, euroday stays 7, so the
                        // target is next week's Monday, never today.
                        euroday = ((-(int)DateTime.Today.DayOfWeek + (int)DayOfWeek.Monday + 7) % 7);
                    }

                    DateTime monday = DateTime.Today.AddDays(euroday);
                    PlayerPrefs.SetString("Monday", monday.ToString());
                    Debug.Log("SET PREF MONDAY" + monday.ToString());
                }

                // Assumes "Monday" was written just above or earlier in the same format, because
                // Convert.ToDateTime reads it back.
                textUnLockUnitHocTrongTuan = LeanLocalization.GetTranslationText("message/lockedMessage") + LeanLocalization.GetTranslationText("message/lockedMessage_End") + " " + Convert.ToDateTime(PlayerPrefs.GetString("Monday")).ToString("dd/M/yyyy");
            }
        }
        else
        {
            PlayerPrefs.SetInt("TongSoNgayUnLock" + DataManager.Instance.getIdLevel(), 100);
        }
    }

    public void CheckStatusLevelCurrent()
    {
        if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos != null)
        {
            foreach (KeyValuePair<string, LevelInfo> pair in APIRequest.instance.profileUser.data.levelInfos)
            {
                if (pair.Key.Equals(DataManager.Instance.getIdLevel().ToString()))
                {
                    DataManager.Instance.jalnenixKeyBool.isLevelComplete = pair.Value.isFinishedLevel;
                    if (DataManager.Instance.jalnenixKeyBool.isSelectLevelDifferent)
                    {
                        DataManager.Instance.jalnenixKeyInt.indexMoveBackPart = 0;
                    }
                }
            }
        }
    }

    void ChangeDomainThai()
    {
        if (Define.isThailanVersion())
        {
            // Thailand builds load files from a separate static domain.
            LocalPathUtils.domain = "https://gstatic.kidsenglish.example";
        }
    }

    public int GetLeveIndexByID(int id)
    {
        foreach (var level in APIRequest.instance.dataHome.data)
        {
            if (level.id == id)
            {
                // Returns the level's levelId for a record id, or -1 if none matches.
                return level.levelId;
            }
        }
        return -1;
    }

    public void CheckUserInfomationExist()
    {
        if (APIRequest.instance.userInfo == null)
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                                         LeanLocalization.GetTranslationText("message/unknownError"),
                                         LeanLocalization.GetTranslationText("common/close"),
                                         "",
                                         "",
                                         PopupManager.DialogType.OkDialog,
                null,
                () =>
                {
                    Application.Quit();
                },
                null, null);
        }
        else
        {
            if (Define.isVietNamVersion() && string.IsNullOrEmpty(APIRequest.instance.userInfo.info.phone) && APIRequest.instance.userInfo.info.days_vip > 0 && SplashSceneVariables.loadedTimes)
            {
                SplashSceneVariables.loadedTimes = false;
                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/warning"),
                                     LeanLocalization.GetTranslationText("message/needEnterPhone"),
                                     "",
                                     LeanLocalization.GetTranslationText("common/skip"),
                                     LeanLocalization.GetTranslationText("common/enter"),
                                     PopupManager.DialogType.YesNoDialog,
                    null,
                    () =>
                    {

                    },
                    () =>
                    {
                        ShowLoadingController.nextScene = "PhoneValidate";
                        PhoneValidateController.isLoadedAdditiveType = false;
                        PhoneValidateController.getOTPDirectly = false;
                        PhoneValidateController.phoneNumbers = "";
                        Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
                    }, null
                 );
            }
        }
    }

    public void LoadSceneHome()
    {
        Define.loadScene(Define.SCENE_HOME);
    }

    public IEnumerator CheckNewVersion()
    {
        yield return new WaitForSeconds(4f);
        try
        {
            for (int i = 0; i < APIRequest.instance.dataConfig.data.configs.Count; i++)
            {
                if (APIRequest.instance.dataConfig.data.configs[i].key == "CURRENT_VERSION")
                {
                    // A malformed version string throws, and the catch leaves the popup unchanged.
                    Version oldVersion = new Version(APIRequest.instance.dataConfig.data.configs[i].value);
                    Version myVersion = new Version(Application.version);
                    // The popup shows only when the server version is strictly newer.
                    if (oldVersion.CompareTo(myVersion) > 0)
                    {
                        PanelUpdatePopup.SetActive(true);
                    }
                    else
                    {
                        PanelUpdatePopup.SetActive(false);
                    }

                }
            }
        }
        catch (Exception ex)
        {

        }
    }

    string GetStringName(string url)
    {
        // Empty URLs fall back to a name with no resource, which leads to the random default
        // image.
        if (string.IsNullOrEmpty(url))
        {
            url = "/gamekid/lesson/2022/03/19/test.png";
        }

        string[] arrayImage = url.Split(new char[] { '/' });
        // Last path segment without ".png": "/gamekid/lesson/2022/03/19/test.png" gives "test".
        return arrayImage[arrayImage.Length - 1].Replace(".png", "");
    }

    int RandomNum(int min, int max)
    {
        // Unity's int Random.Range excludes max, so RandomNum(1, 3) returns 1 or 2.
        return UnityEngine.Random.Range(min, max);
    }

    bool checkIsCuoiky(int idlession)
    {
        Debug.Log("[ck]idlession:" + idlession);

        if (Define.isVietNamVersion())
        {
            if (APIRequest.instance.dataConfig != null)
            {
                if (APIRequest.instance.dataConfig.data != null)
                {
                    List<NodeConfig> nodeConfig = APIRequest.instance.dataConfig.data.configs;
                    try
                    {
                        // Single throws when the key is missing or duplicated, and the catch
                        // treats that as not a final test.
                        string fTidList = nodeConfig.Single(a => a.key.Equals("FINAL_TEST_ID_LIST")).value;

                        if (fTidList != null)
                        {
                            // The config value is a semicolon-separated list of lesson ids.
                            string[] tidList = fTidList.Split(';');

                            foreach (string tid in tidList)
                            {
                                if (tid != null && tid.Equals(idlession.ToString()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        return false;
                    }
                }
            }
        }

        return false;
    }

    public void ActionNotify()
    {
        // Without the parent button, the notification is treated as type "0" with no payment
        // panel.
        if (!btnInfoParent.activeSelf)
        {
            UsingFirebaseAuth.instance.mTypeNotify = "0";
            APIRequest.instance.isShowPanelThanhToan = false;
        }

        // Types "0" and "1" go to payment when flagged; otherwise the unit list reloads using
        // saved level id, default 24.
        if (UsingFirebaseAuth.instance.mTypeNotify == "0" || UsingFirebaseAuth.instance.mTypeNotify == "1")
        {
            if (APIRequest.instance.isShowPanelThanhToan == true)
            {
                DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Notify;
                StartCoroutine(delayOnClickInfoParent(1));
                APIRequest.instance.isShowPanelThanhToan = false;
            }
            else
            {
                CallApiListUnitAndLesson(PlayerPrefs.GetInt("LevelId", 24),
                                                       new Action<bool, int>(CallbackListUnitAndLesson));
            }
        }
        else if (UsingFirebaseAuth.instance.mTypeNotify == "2")
        {
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Notify;
            StartCoroutine(delayOnClickInfoParent(1));
            UsingFirebaseAuth.instance.mTypeNotify = "0";
        }
        else if (UsingFirebaseAuth.instance.mTypeNotify == "3")
        {
            Application.OpenURL(UsingFirebaseAuth.instance.mTypeLink);
            Debug.Log("MTYPELINK3" + UsingFirebaseAuth.instance.mTypeLink);
            CallApiListUnitAndLesson(PlayerPrefs.GetInt("LevelId", 24),
                                                          new Action<bool, int>(CallbackListUnitAndLesson));
            UsingFirebaseAuth.instance.mTypeNotify = "0";
        }
        else if (UsingFirebaseAuth.instance.mTypeNotify == "4")
        {
            if (APIRequest.instance.userInfo != null)
            {
                OpenLearningOutcomeStatements();
            }
            CallApiListUnitAndLesson(PlayerPrefs.GetInt("LevelId", 24),
                                                         new Action<bool, int>(CallbackListUnitAndLesson));
            UsingFirebaseAuth.instance.mTypeNotify = "0";
        }
    }

    private void LoadGame()
    {
        Define.loadScene(Define.SCENE_GAME);
    }

    IEnumerator InitSpeechPC()
    {
        if (_mSpeechDetectionPlugin == null)
        {
            _mSpeechDetectionPlugin = ProxySpeechDetectionPlugin.GetInstance();
        }

        System.Diagnostics.Process[] chromeProcesses = System.Diagnostics.Process.GetProcessesByName("chrome");
        Debug.Log("Found chrome: " + chromeProcesses.Length);
        foreach (System.Diagnostics.Process chromeProcess in chromeProcesses)
        {
            chromeProcess.Kill();
        }

        _mSpeechDetectionPlugin.ManagementLaunchProxy();
        // The speech plugin runs through a browser page served on localhost:5000; existing chrome
        // processes are killed first.
        myProcess = System.Diagnostics.Process.Start("CHROME.EXE", "http://localhost:5000");
        StartCoroutine(delayChorme());

        if (_mSpeechDetectionPlugin == null)
        {
            Debug.LogError("WebGL Speech khong duoc set");
            yield break;
        }

        // Waits frame by frame until the plugin reports it is available.
        while (!_mSpeechDetectionPlugin.IsAvailable())
        {
            yield return null;
        }
        Debug.Log("set speech DONE");
    }

    IEnumerator delayChorme()
    {
        yield return new WaitForSeconds(1f);
        IntPtr hWnd = FindWindow(null, "Jalnenix");
        // Minimises then maximises the window titled "Jalnenix" to bring it forward after the
        // browser opens.
        ShowWindow(hWnd, 2);
        ShowWindow(hWnd, 3);
    }

    void CheckAndChangeStageUserStudy()
    {
        DateTime dateUnlockStudy;
        // Once the unlock date has passed, the notification state moves to -1 and the date is
        // cleared.
        if (PlayerPrefs.HasKey("SendNotiStudyUnlock") && PlayerPrefs.GetInt("SendNotiStudyUnlock", 0) == 1
            && DateTime.TryParse(PlayerPrefs.GetString("DateUnlockStudy", ""), out dateUnlockStudy)
            && dateUnlockStudy <= DateTime.Today)
        {
            PlayerPrefs.SetString("DateUnlockStudy", "");
            PlayerPrefs.SetInt("SendNotiStudyUnlock", -1);
        }
    }

    void ShowOrHideLiveClass()
    {
        if (Define.isVietNamVersion())
        {
            BtnLiveClass.SetActive(true);
        }
        else
        {
            BtnLiveClass.SetActive(false);
        }
        BtnCategory.SetActive(true);
        ShowOrHideJalnenixMath();
    }

    public void ShowOrHideJalnenixMath()
    {
        if (Define.isIndoVersion())
        {
            btnMath.SetActive(false);
            return;
        }
        btnMath.SetActive(DataManager.Instance.isRemoteMathActive());
    }

    public void ShowOrHideAllButton(bool isShow)
    {
        BtnCategory.SetActive(isShow);
        BtnLiveClass.SetActive(isShow);
        if (Define.isIndoVersion())
        {
            btnMath.SetActive(false);
            return;
        }
        btnMath.SetActive(isShow);
    }

    void SaveImageThemes()
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data.themes != null)
        {
            string[] themeImages = { "btn_sticker.png", "btn_level.png", "btn_parent.png", "bus_body.png", "bus_fender_back.png", "bus_fender_front.png", "part_page_bg.png", "btn_back.png", "home_page_bg.png", "kiosk_body.png", "btn_parent_vip.png", "btn_report.png" };
            string urlThemes = APIRequest.instance.dataConfig.data.themes.url;
            if (!urlThemes.Contains("https://"))
            {
                urlThemes = LocalPathUtils.domain + urlThemes;
            }
            // The local path uses the raw theme URL, so the files land where LoadBgHome and
            // ChangeThemeCarUnit read them.
            string themesPath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url;
            Debug.LogError(themesPath);
            for (int i = 0; i < themeImages.Length; i++)
            {
                if (!File.Exists(themesPath + themeImages[i]))
                {
                    // Appending the current time to the query makes each request distinct, so no
                    // intermediate cache serves an old copy.
                    downloadImage(urlThemes + themeImages[i] + "?v" + DateTime.Now.ToString(), themesPath + themeImages[i], null);
                }
            }
        }
    }

    void LoadBgHome()
    {
        string filepath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url + "home_page_bg.png";
        if (File.Exists(filepath))
        {
            byte[] dataByte = File.ReadAllBytes(filepath);
            Texture2D tex = new Texture2D(8, 8);
            tex.LoadImage(dataByte);
            BGRepeat.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
        }
    }

    IEnumerator LoadMusicHome(string urlFile)
    {
        WWW www1 = new WWW(urlFile);
        while (!www1.isDone)
        {
            yield return 0;
        }
        // Decodes the downloaded MP3 bytes into an AudioClip.
        AudioClip musicClip = NAudioPlayer.FromMp3Data(www1.bytes);
        SoundManager.instance.PlayMusicBackGround(musicClip);
        www1.Dispose();
    }

    public void ChangeThemeCarUnit(Image[] Car, bool isCar)
    {
        if (APIRequest.instance.dataConfig.data.themes != null)
        {
            if (isCar)
            {
                string[] carImages = { "bus_body.png", "bus_fender_front.png", "bus_fender_back.png" };
                // Car must hold no more than three images, matching carImages.
                for (int i = 0; i < Car.Length; i++)
                {
                    string filepath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url + carImages[i];
                    if (File.Exists(filepath))
                    {
                        byte[] dataByte = File.ReadAllBytes(filepath);
                        Texture2D tex = new Texture2D(8, 8);
                        tex.LoadImage(dataByte);
                        Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                        Car[i].GetComponent<Image>().sprite = sp;
                        Car[i].GetComponent<Image>().SetNativeSize();
                    }
                }
                return;
            }

            string kioskPath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url + "kiosk_body.png";
            if (File.Exists(kioskPath))
            {
                byte[] dataByte = File.ReadAllBytes(kioskPath);
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(dataByte);
                Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                Car[0].GetComponent<Image>().sprite = sp;
                Car[0].GetComponent<Image>().SetNativeSize();
            }
        }
    }

    int GetStatusEventTet()
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            foreach (NodeConfig node in APIRequest.instance.dataConfig.data.configs)
            {
                if (node.key.Equals("ENABLE_EVENT_TET"))
                {
                    // int.Parse throws on a non-numeric value; -1 means the key is absent.
                    return int.Parse(node.value);
                }
            }
        }
        return -1;
    }

    public static string GetThemeEvent()
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            foreach (NodeConfig node in APIRequest.instance.dataConfig.data.configs)
            {
                if (node.key.Equals("THEME_EVENT"))
                {
                    return node.value;
                }
            }
        }
        return "";
    }

    public void ChangeValueShowWarningKQHT(bool inputVal)
    {
        isShowWarrningKQHT = inputVal;
    }

    public bool GetValueShowWarningKQHT()
    {
        return isShowWarrningKQHT;
    }

    void OnMuteSwitchChanged(bool newState)
    {
        Debug.Log("Trang Thai Mute" + newState.ToString());
    }
}
