using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MATH_JALNENIX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using KKSpeech;

public class MathManager : MonoBehaviour
{
    public static Action<Vector2> actionMoveContent;
    public static Action<int, string, int, bool, bool, int> actionOnClickLesson;

    public static Action<int, int, bool> actionOnClickLevel;
    public static Action<int, string, bool, bool, bool, int> actionOnClickPart;
    public static Action<bool> actionObServerRegister;

    [Header("UI for loading")]
    public bool isTestQuayManHinh = false;

    public Transform canvasPopup;


    [Header("Panel Scene")]
    [SerializeField] GameObject animStar;
    [SerializeField] GameObject Canvas2;
[Header("Lesson")]
    public List<MathLesson> mathLessons;
    public List<RectTransform> mathLessonRectTransform;
    public RectTransform mathLessonContent;
    public GameObject lessonPrefab;
    public GameObject reviewPrefab;
[Header("Part")]
    public List<MathPart> mathParts;
    public RectTransform mathPartRectTransform;
    public RectTransform rectPart;
    public GameObject partPrefab;
public GameObject PopupMuteIOS;

    public GameObject popupQuyenTruyCapMicro;

    public Sprite spLevelSelected, spLevelUnSelected;
    public Color32 colorSelected, colorUnSelected;

[Header("Level")]
    public List<MathLevel> mathLevels;
    public List<Image> points;

    [SerializeField] Text txtTitleLesson;

    public Sprite spPointSelected, spPointUnSelected;
    public MathListScrollView gameListScrollView;
    public ScrollHorizontalSnap horizontalSnap;

    int totalDayMonday;
    int distanceLevelUnlock;
    int currentLessonActive;
    int currentPartActive;
    bool isOpenPartLesson;
    bool isCompleteLevel1;


    public GameObject objPopup;
    MathPart mathPartNext;
    public MuteSwitchDetector detector;
    public OpenAppSettingController openAppSettingController;

    public static MathManager instance;
    [SerializeField] int timeAutoNextPart;

    public Text txtLog;
    public Text txtLog2;

    [DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    static extern IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);


    private void Awake()
    {
        // The first instance stays registered; a later one does not replace it.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        // ConfigMath runs only when MathUIManager reports that initialisation is done.
        FindObjectOfType<MathUIManager>().RegisterActionInit(ConfigMath);
    }

    private void OnDestroy()
    {
        for (int i = 0; i < mathLevels.Count; i++)
        {
            mathLevels[i] = null;
        }

        mathLevels.Clear();
        partPrefab = null;

        // Cleared so the manager in the next loaded scene can register itself in Awake.
        instance = null;
    }

    void ConfigMath(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        ScreenRotate();
        SoundManager.instance.ChangeMusicEn();
        txtLog.text = "Tester dep trai 1:";
#if UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
        Debug.Log("Tester get window: " + GetActiveWindow().ToString());
        ShowWindow(GetActiveWindow(), 3);
#endif
        txtLog2.text = "Tester dep trai:";
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.vSyncCount = 2;
        Application.targetFrameRate = 100;

        // int.Parse throws if the server sends a non-numeric value for these keys.
        foreach (var key in APIRequest.instance.dataConfig.data.configs)
        {
            if (key.key.Equals("MATH_LESSON_PER_WEEK"))
            {
                DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMath =
                    int.Parse(key.value);
            }

            if (key.key.Equals("MATH_LEVEL_ACTIVE"))
            {
                DataManager.Instance.jalnenixMathConfig.maxLevelActiveMath =
                    int.Parse(key.value);
            }

            if (key.key.Equals("API_LESSON_LIMIT_MATH"))
            {
                DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMath =
                    int.Parse(key.value);
            }
        }

        // Returning into an unfinished lesson shows the maths loader; otherwise the snow loader is
        // shown.
        if (DataManager.Instance.getIdLesson() != 0 &&
            !DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath)
        {
            PostEventShowLoadingMath(true);
            PostEventShowLoaddingSnow(false);
        }
        else
        {
            Debug.Log("Post Event Loadding Snow");
            PostEventShowLoaddingSnow(true);
        }

        // Read before InitLesson resets isPartFinalyOfLessonMath, so CallbackListPart sees the
        // state the map was entered with.
        isOpenPartLesson = isOpenPart();
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;

        DataManager.Instance.GetNumGameFreeUser();
        Define.checkNewDay();

    }
    void CheckStatusLessonPerWeek()
    {
        if (PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH) != "")
        {
            //kiểm tra đã quá thứ 2 hay chưa
            DateTime to = System.DateTime.Now.Date;
            DateTime from = Convert.ToDateTime(PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH));
            TimeSpan ts = to - from;
            totalDayMonday = ts.Days;

            // The stored Monday has been reached or passed, so the week is over. Clearing both
            // keys lets the next finished lesson record a fresh start point for the new week.
            if (totalDayMonday >= 0)
            {
                PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, "");
                PlayerPrefs.DeleteKey(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH);
            }
            else if (PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH, "") == "")
            {
                //set thời gian thử 2 hiện tại
                int distance = 7;
                if (DateTime.Today.DayOfWeek != DayOfWeek.Monday)
                {
                    // Days until the next Monday. On Wednesday (3): (-3 + 1 + 7) % 7 = 5. On
                    // Sunday (0): (0 + 1 + 7) % 7 = 1. On Monday the formula would give 0, so
                    // distance stays 7. The stored date is therefore always a Monday 1 to 7 days
                    // ahead, never today.
                    distance = ((-(int)DateTime.Today.DayOfWeek + (int)DayOfWeek.Monday) + 7) % 7;
                }

                DateTime someMonday = DateTime.Today.AddDays(distance);
                PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, someMonday.ToString());
                Debug.Log("SET PREF MONDAY MATH" + someMonday.ToString());
            }
        }
        else if (PlayerPrefs.GetString(DataInfo.KEY_MONDAY_MATH, "") == "")
        {
            //set thời gian thử 2 hiện tại
            int distance = 7;
            if (DateTime.Today.DayOfWeek != DayOfWeek.Monday)
            {
                distance = ((-(int)DateTime.Today.DayOfWeek + (int)DayOfWeek.Monday) + 7) % 7;
            }
            DateTime someMonday = DateTime.Today.AddDays(distance);
            PlayerPrefs.SetString(DataInfo.KEY_MONDAY_MATH, someMonday.ToString());
            Debug.Log("SET PREF MONDAY MATH" + someMonday.ToString());
        }
    }
    bool isLimitLessonPerWeek(int _idLessonCurrent)
    {
        // With no start point saved, the default of 100 makes the difference negative for any
        // realistic lesson position, so nothing is limited until a week start is recorded.
        int idLessonNext = PlayerPrefs.GetInt(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH, 100);
        Debug.Log("lesson click: " + _idLessonCurrent + " " + idLessonNext);
        // Kept in a field so DoActionLesson can choose which lock message to show. Example: start
        // 2, limit 3, clicked position 5 gives 5 - 2 = 3, which is at or above the limit, so the
        // lesson is locked.
        distanceLevelUnlock = _idLessonCurrent - idLessonNext;
        if (_idLessonCurrent - idLessonNext >= DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMath)
        {
            return true;
        }

        return false;
    }
    bool isOpenPart()
    {
        if (DataManager.Instance.getIdLesson() != 0 && !DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath &&
            !DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath)
        {
            return true;
        }

        return false;
    }
    void ScreenRotate()
    {
        StartCoroutine(screenRotation());
    }
    IEnumerator screenRotation()
    {
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            FullScreen.instance.scalers[0].referenceResolution = new Vector2(750f, 1334f);
            FullScreen.instance.scalers[0].matchWidthOrHeight = 0f;
        }
        
        FullScreen.instance.ShowLandScapeLeft(true);
        
        if (!isTestQuayManHinh)
        {
            // Waits for the device to actually turn landscape unless isTestQuayManHinh is set. The
            // lessons then load after a further 0.5 s.
            yield return new WaitUntil(() => Screen.orientation == ScreenOrientation.LandscapeLeft);
        }

        yield return new WaitForSeconds(0.5f);

        OpenPanelLesson();
    }


    void InitLesson()
    {
        // Only the first unit returned for the level is used.
        DataManager.Instance.jalnenixMathConfig.idLevelMath = APIRequest.instance.dataUnitMath.data[0].info.levelId;

        int length = APIRequest.instance.dataUnitMath.data[0].lessons.Count;
        int countLessonComplete = 0;

        // Only as many lessons as there are slot transforms are built; extra lessons from the
        // server are dropped.
        length = length > mathLessonRectTransform.Count ? mathLessonRectTransform.Count : length;
        Debug.Log("length math: " + length + " " + APIRequest.instance.dataUnitMath.data[0].lessons.Count);

        for (int i = 0; i < length; i++)
        {
            GameObject gameobj = Instantiate(lessonPrefab, mathLessonRectTransform[i]);
            lessonPrefab.transform.localRotation = Quaternion.identity;
            MathLesson mathLesson = gameobj.GetComponent<MathLesson>();
            mathLessons.Add(mathLesson);
            mathLesson.RegisterAction(DoActionLesson);
            mathLesson.transform.localScale = Vector3.one;

            int unitId = APIRequest.instance.dataUnitMath.data[0].info.id;
            int lessonId = APIRequest.instance.dataUnitMath.data[0].lessons[i].id;
            int point = 0;
            mathLesson.ShowName(APIRequest.instance.dataUnitMath.data[0].lessons[i].name);
            mathLesson.ShowAvatar(APIRequest.instance.dataUnitMath.data[0].lessons[i].imgLearned);
            mathLesson.SetLessonId(lessonId, i + 1);
            mathLesson.SetUnitId(unitId);
            mathLesson.SetFinal(false);
            // The final flag is compared against the full server lesson count, not the clamped
            // length, so it is set only when every lesson fits in the slots.
            if (i == APIRequest.instance.dataUnitMath.data[0].lessons.Count - 1) mathLesson.SetFinal(true);

            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                {
                    // The dictionary indexer throws if the profile has no entry for the current
                    // level id.
                    bool isCompleteLessonCurrent = APIRequest.instance.profileUser.data
                        .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                        .lessonFinished.Exists(x => x.Equals(lessonId.ToString()));
                    Debug.Log("lesson compete: " + isCompleteLessonCurrent.ToString() + " " + lessonId);
                    if (isCompleteLessonCurrent) countLessonComplete++;
                    Debug.Log("current level complete: " + countLessonComplete);

                    // Compared against the clamped length, so the level is marked complete once
                    // every displayed lesson is finished.
                    if (countLessonComplete == length)
                    {
                        Debug.Log("All lesson of lv1 complete:");
                        DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath = true;
                    }

                    if (isCompleteLessonCurrent)
                    {
                        point = Mathf.RoundToInt(APIRequest.instance.profileUser.data
                            .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                            .lessonPoints[lessonId.ToString()]);
                    }

                    if (i == 0)
                    {
                        mathLesson.SetLessonFirst(isCompleteLessonCurrent);
                        if (!isCompleteLessonCurrent)
                        {
                            mathLesson.ShowAnimStar(animStar);
                        }
                    }
                    else
                    {
                        mathLesson.ShowLock(!isCompleteLessonCurrent);
                        mathLesson.SetCurrentActive(isCompleteLessonCurrent);
                        mathLesson.SetComplete(isCompleteLessonCurrent);
                        mathLesson.ShowStar(Define.getStarByPoint(point));
                    }

                    // Runs for every lesson, so the first lesson also gets its stars, and the
                    // other lessons get the same value set twice.
                    mathLesson.ShowStar(Define.getStarByPoint(point));
                }
                else
                {
                    if (i == 0)
                    {
                        mathLesson.SetLessonFirst(false);
                    }
                }
            }
            else
            {
                if (i == 0)
                {
                    mathLesson.SetLessonFirst(false);
                    mathLesson.ShowAnimStar(animStar);
                }
                else
                {
                    mathLesson.ShowLock(true);
                    mathLesson.ShowStar(0);
                }
            }
        }

        if (APIRequest.instance.profileUser.data != null)
        {
            // Each finished lesson followed by an unfinished one unlocks that next lesson.
            // currentLessonActive ends at the last such gap and is the target for scroll snapping.
            for (int i = 0; i < length - 1; i++)
            {
                int idLessonCurrent = APIRequest.instance.dataUnitMath.data[0].lessons[i].id;
                int idLessonNext = APIRequest.instance.dataUnitMath.data[0].lessons[i + 1].id;

                if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                {
                    bool currentLesson = APIRequest.instance.profileUser.data
                        .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                        .lessonFinished.Exists(x => x.Equals(idLessonCurrent.ToString()));
                    bool nextLesson = APIRequest.instance.profileUser.data
                        .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                        .lessonFinished.Exists(x => x.Equals(idLessonNext.ToString()));

                    if (currentLesson && !nextLesson)
                    {
                        mathLessons[i + 1].ShowLock(false);
                        mathLessons[i + 1].SetCurrentActive(true);
                        mathLessons[i + 1].ShowAnimStar(animStar);
                        currentLessonActive = i + 1;
                    }
                }
            }
        }

        // The game just finished the final part of a lesson that was not complete before. This is
        // the moment a lesson counts as newly completed.
        if (!DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath &&
            DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath)
        {
            MathLesson mathLesson =
                mathLessons.Find(x => x.idLesson.Equals(DataManager.Instance.getIdLesson()));
            // idInList is 1-based, so equality with the lesson count means the last lesson of the
            // level was just completed, which triggers the congratulation.
            if (mathLesson.idInList == APIRequest.instance.dataUnitMath.data[0].lessons.Count)
            {
                isCompleteLevel1 = true;
            }

            // The start point is written only once per week. CheckStatusLessonPerWeek deletes it
            // when the saved Monday passes.
            if (!PlayerPrefs.HasKey(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH))
            {
                Debug.Log("save start: " + mathLesson.idInList);
                PlayerPrefs.SetInt(DataInfo.KEY_ID_LEVEL_START_WEEK_MATH, mathLesson.idInList);
            }
        }

        gameListScrollView.setUp();
        // Runs after the start point may have been saved, so a new week's Monday is set alongside
        // it.
        CheckStatusLessonPerWeek();
        OpenPartAuto();
        // Reset only after OpenPartAuto, because both it and the block above read this flag.
        DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath = false;
    }

    void OpenPartAuto()
    {
        // Reopen the lesson automatically when returning from a completed game that was not its
        // final part, or from any quit game.
        bool condition1 = DataManager.Instance.getIdLesson() != 0 &&
                          !DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath &&
                          (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.COMPLETED);
        bool condition2 = (DataManager.Instance.jalnenixState.stateGame == STATE_GAME.QUIT);

        if (condition1 || condition2)
        {
            if (!DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath)
            {
                // Snaps the part list to the active part when returning into an incomplete lesson.
                horizontalSnap.SetValue(currentPartActive, mathParts.Count);
                horizontalSnap.enabled = true;
            }

            Debug.LogError("ghhghghghg");
            PostEventShowLoaddingSnow(false);
            DoActionLesson(DataManager.Instance.getIdLesson(), DataManager.Instance.getTitleLesson(),
                DataManager.Instance.getIdUnit(), true, false, 0);
        }
        else
        {
            // The 1 s delay gives the scroll view time after setUp before snapping to the active
            // lesson.
            TaskUtil.Delay(this, () =>
            {
                if (!DataManager.Instance.jalnenixMathConfig.isLevelCurrentCompleteMath)
                {
                    DoActionClickScrollToLevel();
                }

                PostEventShowIntroSnow();
            }, 1f);
        }

        TaskUtil.Delay(this, () =>
        {
            if (isCompleteLevel1)
            {
                PostEventCongratulationL1();
            }
        }, 1);
    }
    void InitPart()
    {
        for (int i = 0; i < APIRequest.instance.dataPartMath.parts.Count; i++)
        {
            GameObject gameobj = Instantiate(partPrefab, mathPartRectTransform);
            gameobj.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            gameobj.transform.localScale = Vector3.one;
            gameobj.transform.localRotation = Quaternion.identity;

            int idpart = APIRequest.instance.dataPartMath.parts[i].id;
            int point = 0;
            MathPart mathPart = gameobj.GetComponent<MathPart>();
            mathParts.Add(mathPart);
            mathPart.RegisterAction(DoActionPart);

            // The final flag decides whether finishing this part ends the lesson, through
            // isPartFinalyOfLessonMath.
            mathPart.SetFinal(i == APIRequest.instance.dataPartMath.parts.Count - 1);
            mathPart.SetId(idpart);
            mathPart.SetIdInlist(i);
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                {
                    bool isComplete = APIRequest.instance.profileUser.data
                        .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                        .partPoints.ContainsKey(idpart.ToString());

                    if (isComplete)
                    {
                        point = Mathf.RoundToInt(APIRequest.instance.profileUser.data
                            .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                            .partPoints[idpart.ToString()]);
                        mathPart.SetComplete(isComplete);
                    }

                    if (i == 0)
                    {
                        mathPart.ShowPartFirst();
                    }
                    else
                    {
                        // Parts after the first are locked until they have a recorded score; the
                        // loop below unlocks the next playable one.
                        mathPart.ShowLock(!isComplete);
                        //chekc Hoàn Thành Part Chưa
                        mathPart.SetComplete(isComplete);
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        mathPart.ShowPartFirst();
                    }
                    else
                    {
                        mathPart.ShowLock(true);
                    }
                }
            }
            else
            {
                if (i == 0)
                {
                    mathPart.ShowPartFirst();
                    point = 0;
                }
                else
                {
                    mathPart.ShowLock(true);
                }
            }

            mathPart.ShowStar(Define.getStarByPoint(point));
            mathPart.ShowName(APIRequest.instance.dataPartMath.parts[i].name);
            mathPart.ShowBackground(APIRequest.instance.dataPartMath.parts[i].imgPart);
        }

        if (APIRequest.instance.profileUser.data != null)
        {
            for (int i = 0; i < mathParts.Count - 1; i++)
            {
                int idpartCurrent = APIRequest.instance.dataPartMath.parts[i].id;

                // The final part has no successor to unlock.
                if (!mathParts[i].isFinal)
                {
                    int idpartNext = APIRequest.instance.dataPartMath.parts[i + 1].id;

                    if (APIRequest.instance.profileUser.data.levelInfosMath != null)
                    {
                        bool partCurrentComplete = APIRequest.instance.profileUser.data
                            .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                            .partPoints.ContainsKey(idpartCurrent.ToString());
                        bool partNextComplete = APIRequest.instance.profileUser.data
                            .levelInfosMath[DataManager.Instance.getIdLevel().ToString()]
                            .partPoints.ContainsKey(idpartNext.ToString());

                        if (partCurrentComplete && !partNextComplete)
                        {
                            currentPartActive = i + 1;
                            mathParts[i + 1].ShowLock(false);
                            mathParts[i + 1].SetComplete(false);
                            mathParts[i + 1].SetCurrentActive(true);
                            mathPartNext = mathParts[i + 1];
                            Debug.Log("part unlock: " + i + " next: " + (i + 1));
                            // Scheduled once for the part after the last finished one. It fires
                            // after timeAutoNextPart seconds unless a part click cancels it first.
                            Invoke("AutoNextPart", timeAutoNextPart);
                        }
                    }
                }
            }
        }
    }
    void AutoNextPart()
    {
        // GoPart sets this flag and clears it only when a game is actually opened. If the flag is
        // still set, the child tapped a part, so the automatic open is abandoned.
        if (DataManager.Instance.jalnenixMathConfig.isClickPartMath)
        {
            Debug.Log("Cancel invoke mart");
            CancelInvoke("AutoNextPart");
            return;
        }

        // Also used when no next part was found, so the daily-limit panel is shown rather than
        // opening nothing.
        if (DataManager.Instance.isOutOfDateFreeUser() || mathPartNext == null)
        {
            PostEventLockGamePerDay();
            Debug.Log("Show panel lock");
            return;
        }

        // A replayed, already completed lesson never auto-advances.
        if (DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath) return;

        DoActionPart(mathPartNext.idPart, mathPartNext.namePart, mathPartNext.isFinal, mathPartNext.isCurrentActive,
            mathPartNext.isComplete, mathPartNext.idPartInList);
    }
    void InitLevel()
    {
        WaitingCycle.HideCycle();
        for (int i = 0; i < mathLevels.Count; i++)
        {
            Debug.Log("level math id: " + APIRequest.instance.dataLevelMath.data[i].id);
            // Assumes the server returns at least as many levels as there are level objects in the
            // scene; otherwise indexing throws.
            mathLevels[i].SetId(APIRequest.instance.dataLevelMath.data[i].id);
            mathLevels[i].RegisterAction(DoActionLevel);
            mathLevels[i].ShowSelected();
        }
    }
    void DoActionLesson(int id, string title, int idUnit, bool isCurrentActive, bool isLessonCurrentComplete,
        int idInList)
    {
        SoundManager.instance.OnPlayRoadMap();
        // khoá chưa lesson chưa hoàn thành
        if (idInList != 0 && !isLessonCurrentComplete)
        {
            Debug.Log("idddd: " + idInList + "   " + isLessonCurrentComplete.ToString());

            if (isLimitLessonPerWeek(idInList))
            {
                MathLesson previous = mathLessons.Find(x => x.idInList.Equals(idInList - 1));
                Debug.Log("distance: " + distanceLevelUnlock);
                // The weekly-limit message is shown only when the clicked lesson is exactly the
                // first one past the allowance and the lesson before it is done. Any lesson
                // further ahead gets the generic "finish previous" lock instead.
                if (distanceLevelUnlock == DataManager.Instance.jalnenixMathConfig.maxLessonPerWeekMath &&
                    previous.isComplete)
                {
                    PostEventLockLessonPerWeek();
                }
                else
                {
                    PostEventLockLesson();
                }

                return;
            }


            if (!isCurrentActive)
            {
                PostEventLockLesson();
                return;
            }
            else
            {
                // The lesson whose position equals API_LESSON_LIMIT_MATH is blocked even when it
                // is the active one.
                if (isCurrentActive && idInList == DataManager.Instance.jalnenixMathConfig.maxLessonContentProductMath)
                {
                    PostEventLimitLessonNotEnoughProduct();
                    return;
                }
            }
        }

        WaitingCycle.WaitingForResponse(null);
        Debug.Log("has click lesson: " + id + ' ' + title);
        // An empty title falls back to the last stored lesson title, which matters when
        // OpenPartAuto passes the stored title back in.
        txtTitleLesson.text =
            string.IsNullOrEmpty(title) ? DataManager.Instance.jalnenixMathConfig.titleLessonMath : title;
        DataManager.Instance.jalnenixMathConfig.idLessonMath = id;
        DataManager.Instance.jalnenixMathConfig.idUnitMath = idUnit;
        DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = isLessonCurrentComplete;
        DataManager.Instance.jalnenixMathConfig.titleLessonMath = txtTitleLesson.text;
        UsingFirebaseAnalytic.instance.TrackingOnClickLessonMath();

        // Same 0.5 s delay before the part list request, after the lesson state is stored.
        TaskUtil.Delay(this, () => { CallApiListPart(id, CallbackListPart); }, 0.5f);
    }
    void DoActionPart(int id, string title, bool isFinal, bool isCurrentActive, bool isPartCurrentComplete, int idInlist)
    {
        if (KKSpeech.SpeechRecognizer.GetAuthorizationStatus() == KKSpeech.AuthorizationStatus.Denied)
        {
            // When permission is denied, the popup appears only if the stored value is 2. In every
            // other case the tap does nothing.
            if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
            {
                SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);
                GameObject _popup = Instantiate(popupQuyenTruyCapMicro, Canvas2.transform);
                // Child 2 of the first child continues into the part anyway; child 3 only closes
                // the popup. Old listeners are removed so each button acts once.
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                    GoPart(id, title, isFinal, isCurrentActive, isPartCurrentComplete, idInlist);
                    Destroy(_popup);
                });

                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);
                });
            }
            return;
        }

        GoPart(id, title, isFinal, isCurrentActive, isPartCurrentComplete, idInlist);
    }

    void GoPart(int id, string title, bool isFinal, bool isCurrentActive, bool isPartCurrentComplete, int idInlist)
    {
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = true;
        SoundManager.instance.OnPlayRoadMap();

        // Already completed parts can always be replayed. They are never counted against the free
        // daily limit or the previous-part lock.
        if (!isPartCurrentComplete)
        {
            if (isCurrentActive)
            {
                if (DataManager.Instance.isOutOfDateFreeUser())
                {
                    PostEventLockGamePerDay();
                    return;
                }
            }
            else
            {
                PostEventLockGame();
                return;
            }
        }

        Debug.Log("has click part: " + id + ' ' + title);
        DataManager.Instance.jalnenixMathConfig.idPartMath = id;
        DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath = isFinal;
        DataManager.Instance.jalnenixMathConfig.isPartCurrentCompleteMath = isPartCurrentComplete;
        // Cleared before loading so that AutoNextPart is not cancelled on the next visit to the
        // map.
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = false;

        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;
        UsingFirebaseAnalytic.instance.TrackingOnClickGameMath();
        WaitingCycle.WaitingForResponse(null);
        // The request is made after 0.5 s so the waiting indicator and click sound can start
        // first.
        TaskUtil.Delay(this, () => { CallApiListGame(id, CallbackListGame).Forget(); }, 0.5f);
    }
    void DoActionLevel(int id, int level, bool isActive)
    {
        if (!isActive)
        {
            PostEventLockLevel();
            return;
        }

        SoundManager.instance.OnPlayRoadMap();
        Debug.Log("has click level: " + id);

        // Zero marks "no lesson selected", so the reloaded scene shows the lesson map instead of
        // reopening a part.
        DataManager.Instance.jalnenixMathConfig.idLessonMath = 0;
        DataManager.Instance.jalnenixMathConfig.idLevelMath = id;
        DataManager.Instance.jalnenixMathConfig.levelMath = level;

        PlayerPrefs.SetInt(DataInfo.ID_LEVEL_MATH, id);
        PlayerPrefs.SetInt(DataInfo.LEVEL_MATH, level);

        Define.loadScene(Define.SCENE_MATH);
    }
    public void DoActionClickScrollToLevel()
    {
        Debug.Log("is scroll press");
        gameListScrollView.SnapToPoint(currentLessonActive);
    }
#region ACTION CLICK BUTTON

    public void OnClickBackToEnglish()
    {
        if (Define.isNetworkError())
        {
            PostEventNetworkError();
            return;
        }

        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;

        ResetData();
        Define.loadScene(Define.SCENE_HOME);
    }

    void ResetData()
    {
        DataManager.Instance.jalnenixMathConfig.idPartMath = 0;
        DataManager.Instance.jalnenixMathConfig.idLessonMath = 0;
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = false;
        DataManager.Instance.jalnenixMathConfig.isPartFinalyOfLessonMath = false;
        DataManager.Instance.jalnenixMathConfig.isLessonCurrentCompleteMath = false;
    }

    public void OpenPanelLesson()
    {
        PostEventOpenPanelLesson();
        CallApiListLesson(DataManager.Instance.getIdLevel().ToString(), CallBackListLesson);
    }

    public void OnClickToLevel()
    {
        PostEventOpenPanelLevel();
        // The level count is sent to the API as a string.
        CallApiListLevel("4");
    }

    public void OnClickBackToLesson()
    {
        PostEventOpenPanelLesson();
        CancelInvoke("AutoNextPart");
        gameListScrollView.SnapToPoint(currentLessonActive);
        for (int i = 0; i < mathParts.Count; i++)
        {
            // Parts are rebuilt by InitPart each time a lesson opens, so the old ones must be
            // destroyed to avoid duplicates.
            Destroy(mathParts[i].gameObject);
        }

        mathParts.Clear();
    }

    public void OnClickToReport()
    {
        PostEventOpenPanelReport();
    }

    public void OnClickToPart()
    {
        PostEventOpenPanelGame();
        InitPart();
        horizontalSnap.SetValue(currentPartActive, mathParts.Count);
        horizontalSnap.enabled = true;
        WaitingCycle.HideCycle();
    }

#endregion

    public async UniTaskVoid CallApiListGame(int idPart, Action<bool> callback)
    {
        bool isDone = await APIRequest.instance.TaskGetListGame(idPart,
            APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
            DataManager.Instance.jalnenixKeyProfile.deviceId,
            DataManager.Instance.jalnenixKeyProfile.userId);

        callback.Invoke(isDone);
    }

    public void CallbackListGame(bool callback)
    {
        if (callback)
        {
            // A successful response with no game list is treated as a network error.
            if (APIRequest.instance.dataListGame.games != null)
            {
                LoadGame();
                CheckPopupAlive();
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
            }
            else
            {
                Debug.Log("KHONG CO DU LIEU LIST GAME");
                PostEventNetworkError();
            }
        }
        else
        {
            PostEventNetworkError();
        }
    }

    void LoadGame()
    {
        Define.loadScene(Define.SCENE_GAME);
    }

    public void CallApiListPart(int idLesson, Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListPart_MATH(idLesson,
            APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
            DataManager.Instance.jalnenixKeyProfile.deviceId,
            DataManager.Instance.jalnenixKeyProfile.userId, callback));
    }

    public void CallbackListPart(bool callack)
    {
        PostEventShowLoadingMath(false);

        if (callack)
        {
            Debug.Log("Call back list Part success");

            // The intro is shown only when the map was entered to continue an unfinished lesson.
            if (isOpenPartLesson)
            {
                Debug.Log("is open part");
                PostEventShowIntroSnow();
            }

            OnClickToPart();
            CheckPopupAlive();
        }
        else
        {
            PostEventNetworkError();
        }
    }

    public void CallApiListLesson(string idLevel, Action<bool,string> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListUnitAndLesson_MATH(idLevel,
            APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
            DataManager.Instance.jalnenixKeyProfile.deviceId,
            DataManager.Instance.jalnenixKeyProfile.userId, callback));
    }

    public void CallBackListLesson(bool callack, string idLevel)
    {
        Debug.Log("callback unit and lession: " + APIRequest.instance.dataUnitMath.data.Count);

        if (callack)
        {
            InitLesson();
            CheckPopupAlive();
        }
        else
        {
            PostEventNetworkError();
        }
    }

    public void CallApiListLevel(string levelCount)
    {
        WaitingCycle.WaitingForResponse(null);
        StartCoroutine(APIRequest.instance.ApiGetListLevel_MATH(levelCount, CallBackApiListLevel));
    }

    public void CallBackApiListLevel(bool _isDone)
    {
        if (_isDone)
        {
            Debug.Log("Request level done");
            InitLevel();
            CheckPopupAlive();
        }
        else
        {
            PostEventNetworkError();
        }
    }

    void CheckPopupAlive()
    {
        if (objPopup)
        {
            Destroy(objPopup);
        }
    }

    void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        using (AndroidJavaClass cls_UnityPlayer =
            new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity =
                cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The package name identifies this app's own settings page.
                string appName = currentActivity.Call<string>("getPackageName");

                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                {
                    using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>(
                       "fromParts", "package", appName, null))
                    {
                        using (AndroidJavaObject intentObject = new AndroidJavaObject(
                            "android.content.Intent",
                           "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                        {
                            intentObject.Call<AndroidJavaObject>("addCategory",
                                "android.intent.category.DEFAULT");
                            // FLAG_ACTIVITY_NEW_TASK, so the settings screen opens as its own
                            // task.
                            intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
                            currentActivity.Call("startActivity", intentObject);
                        }
                    }
                }
            }
        }
    }

    private void PostEventLockLessonPerWeek()
    {
        this.PostEvent(EventID.LIMIT_LESSON_PER_WEEK);
    }

    private void PostEventLockGamePerDay()
    {
        this.PostEvent(EventID.LIMIT_PART_FREE_PER_DAY);
    }

    private void PostEventLockLesson()
    {
        this.PostEvent(EventID.LIMIT_LESSON_COMPLETE_PREVIOUS);
    }

    private void PostEventLockGame()
    {
        this.PostEvent(EventID.LIMIT_PART_COMPLETE_PREVIOUS);
    }
    private void PostEventLockLevel()
    {
        this.PostEvent(EventID.LIMIT_LEVEL_COMING_SOON);
    }

    private void PostEventCongratulationL1()
    {
        this.PostEvent(EventID.CONGRATULATION_COMPLETE_L1);
    }

    private void PostEventShowLoadingMath(bool isShow)
    {
        this.PostEvent(EventID.SHOW_LOADDING_MATH, isShow);
    }

    private void PostEventShowLoaddingSnow(bool isShow)
    {
        this.PostEvent(EventID.SHOW_LOADING_SNOW, isShow);
    }

    private void PostEventShowIntroSnow()
    {
        this.PostEvent(EventID.SHOW_INTRO_SNOW);
    }

    private void PostEventNetworkError()
    {
        this.PostEvent(EventID.NETWORK_ERROR);
    }

    private void PostEventOpenPanelLesson()
    {
        this.PostEvent(EventID.OPEN_PANEL_LESSON);
    }

    private void PostEventOpenPanelGame()
    {
        this.PostEvent(EventID.OPEN_PANEL_GAME);
    }
    private void PostEventOpenPanelLevel()
    {
        this.PostEvent(EventID.OPEN_PANEL_LEVEL);
    }

    private void PostEventOpenPanelReport()
    {
        this.PostEvent(EventID.OPEN_PANEL_REPORT);
    }

    private void PostEventLimitLessonNotEnoughProduct()
    {
        this.PostEvent(EventID.LIMIT_LESSON_NOT_ENOUGH_PRODUCT);
    }
}
