/*
 * Drives one lesson-part button on the home roadmap: on start and on enable it reads saved part
 * scores, from the server profile and from a local dictionary, to show a completed badge and one
 * to three stars. A tap runs OnclickPart, which records first/last-part and first-lesson progress,
 * then LoadBaiHoc applies the free-user limit and hands off to Go. Go checks microphone permission
 * unless the part is the one exempt part code, writes the chosen part into DataManager and asks
 * HomeManager to fetch the part's game list. State is shared through DataManager, HomeManager and
 * PlayerPrefs.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Spine;
using Spine.Unity;
using KKSpeech;
using Random = UnityEngine.Random;

public class Home_Part : MonoBehaviour
{
    public Text Name;
    public Text textNumber;
    public Image imgPart;
    public Image BgPart;
    public Image imgLevel;
    /// <summary>
    /// Identifies this part. It is the last piece of the local score key, the argument to the
    /// game-list request, and the value compared against LessonAndPartIdentity entries.
    /// </summary>
    public int idPart;
    public GameObject PanelPopUpPanelThongBao;
    public GameObject GachNgang;

    /// <summary>
    /// Child 1 of Star holds the star group, whose children 0, 1 and 2 are the first, second and
    /// third star.
    /// </summary>
    public GameObject Star;

    public GameObject PartVisible;
    public GameObject BgStar;

    /// <summary>
    /// Holds the parsed local score. It stays 0 when the local dictionary has no entry for this
    /// part.
    /// </summary>
    public float scorePart;

    private string keyPart;

    /// <summary>
    /// Its active state doubles as the completion flag: LoadBaiHoc reads activeSelf to decide
    /// whether the part counts as new and whether the free-user limit applies.
    /// </summary>
    public GameObject ImgComplete;
    /// <summary>
    /// Tutorial hand. It is destroyed when the part is started and null-checked, since an earlier
    /// start may already have removed it.
    /// </summary>
    public GameObject banTayHuongDan;
    /// <summary>
    /// Compared with the code of the last started part to flag a replay, and with one fixed code
    /// that skips the microphone check in Go.
    /// </summary>
    public string partCode;

    public GameObject MuiTen;

    public Button btnPart;

    public int mTypeLesson;


    /// <summary>
    /// Shows completion from the server profile first, then from the local dictionary. The local
    /// branch runs second and sets all three stars explicitly, so it decides the display when both
    /// sources have a score. Both branches use the same rule: up to 30 gives one star, above 30 and
    /// below 80 gives two, and 80 or more gives three. For example, 55 lights stars 0 and 1.
    /// </summary>
    private void Start()
    {
        // Server scores are keyed by level id, then by part id, both as strings. A missing level
        // or part leaves the badge off. This branch only turns stars on, never off.
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey((DataManager.Instance.getIdLevel()).ToString()))
            {
                if (APIRequest.instance.profileUser.data.levelInfos[(DataManager.Instance.getIdLevel()).ToString()].partPoints.ContainsKey(idPart.ToString()))
                {
                    ImgComplete.SetActive(true);
                    Star.transform.GetChild(1).gameObject.SetActive(true);
                    PartVisible.SetActive(false);
                    // Child 2 of this object carries the button that is made interactable for a
                    // completed part.
                    this.transform.GetChild(2).GetComponent<Button>().interactable = true;

                    if (APIRequest.instance.profileUser.data.levelInfos[(DataManager.Instance.getIdLevel()).ToString()].partPoints[idPart.ToString()] <= 30)
                    {
                        Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                    }
                    else if (APIRequest.instance.profileUser.data.levelInfos[(DataManager.Instance.getIdLevel()).ToString()].partPoints[idPart.ToString()] > 30 && APIRequest.instance.profileUser.data.levelInfos[(DataManager.Instance.getIdLevel()).ToString()].partPoints[idPart.ToString()] < 80)
                    {
                        Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                        Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                    }
                    else
                    {
                        Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                        Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                        Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
                    }
                }
            }
        }

        // Concatenates level, unit, lesson and part ids with no separator. For example, level 1,
        // unit 2, lesson 3 and part 4 give "1234". The key must match how entries in dicTotalPart
        // are written.
        keyPart = DataManager.Instance.getIdLevel().ToString() + DataManager.Instance.jalnenixKeyInt.idUnit.ToString() + DataManager.Instance.jalnenixKeyInt.idLesson.ToString() + idPart.ToString();

        if(DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(keyPart))
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);
            this.transform.GetChild(2).GetComponent<Button>().interactable = true;

            // float.Parse uses the current culture and throws if the stored text is not a number.
            if (float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]) <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if(float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]) > 30 && float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]) < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            scorePart = float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]);
        }
    }

    /// <summary>
    /// Repeats the local-score part of Start. Unity calls OnEnable before Start on first activation
    /// and again on every re-activation. Reopening the panel therefore refreshes the stars from
    /// dicTotalPart using the current unit and lesson, while the server profile is read only in
    /// Start.
    /// </summary>
    private void OnEnable()
    {
        keyPart = DataManager.Instance.getIdLevel().ToString() + DataManager.Instance.jalnenixKeyInt.idUnit.ToString() + DataManager.Instance.jalnenixKeyInt.idLesson.ToString() + idPart.ToString();

        if (DataManager.Instance.jalnenixDictionary.dicTotalPart.ContainsKey(keyPart))
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);
            this.transform.GetChild(2).GetComponent<Button>().interactable = true;

            if (float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]) <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]) > 30 && float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]) < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            scorePart = float.Parse(DataManager.Instance.jalnenixDictionary.dicTotalPart[keyPart]);
        }
    }
    #region JALNENIX_GIA_REQUEST_PERMISSIONS
    /// <summary>
    /// Permission callback. Only when speech access is denied and the stored CheckQuyen value is 2
    /// does it play the prompt sound and show the microphone-access popup under PanelPart;
    /// otherwise nothing happens.
    /// </summary>
    public void OnAuthorizationStatusFetched(AuthorizationStatus status)
    {
        if (status == AuthorizationStatus.Denied && PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
        {
            Debug.Log("WTF sao lai nhay vao day: " + status);
            SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);
            GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro, HomeManager.instance.PanelPart.transform);
                // Clearing runtime listeners first leaves each button with only the handler added
                // below. Here both the child 2 and child 3 buttons just destroy the popup.
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                Destroy(_popup);
                });
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                Destroy(_popup);
                });
            }
        }

    /// <summary>
    /// Opens this app's details page in Android system settings. It takes the current activity from
    /// UnityPlayer, builds a package URI from the app's package name, wraps it in an
    /// APPLICATION_DETAILS_SETTINGS intent and starts it. Each Java object sits in a using block so
    /// its JNI reference is released. This works only in an Android player.
    /// </summary>
    private void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                var packageName = activity.Call<string>("getPackageName");
                using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
                {
                    using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", new object[3] { "package",packageName, null }))
                    {
                        using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", new object[2] { "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject }))
                        {
                            intent.Call<AndroidJavaObject>("addCategory", new object[1] { "android.intent.category.DEFAULT" });
                            intent.Call<AndroidJavaObject>("setFlags", new object[1] { 268435456 });
                            activity.Call("startActivity", intent);
                        }
                    }
                }
                
            }
        }
    }
    #endregion
    /// <summary>
    /// Order matters: CheckFirstPart and CheckLearnPart set DataManager flags before LoadBaiHoc may
    /// start loading, and the parent PanelPartCtrl's coroutine is cancelled before loading begins.
    /// AgeCalculator.begin stores the moment the part was tapped.
    /// </summary>
    public void OnclickPart()
    {
        CheckFirstPart();
        AgeCalculator.begin = DateTime.Now;
        this.GetComponentInParent<PanelPartCtrl>().CancelCoroutine();
        CheckLearnPart();
        LoadBaiHoc();
    }

    /// <summary>
    /// Sets isInFirstPart and isPartFinal by comparing this object with the first and last entries
    /// of HomeManager.listPart; with a single part, both are true. The list must not be empty,
    /// since index 0 is read.
    /// </summary>
    private void CheckFirstPart()
    {
        if (this.gameObject == HomeManager.instance.listPart[0])
        {
            DataManager.Instance.jalnenixConfigL1.isInFirstPart = true;
        }
        else
        {
            DataManager.Instance.jalnenixConfigL1.isInFirstPart = false;
        }

        if (this.gameObject == HomeManager.instance.listPart[HomeManager.instance.listPart.Count - 1])
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = true;
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isPartFinal = false;
        }
    }

    /// <summary>
    /// Runs only for level 1 and for the first lesson of the first unit in dataUnit. If idPart
    /// matches one of the first three LessonAndPartIdentity entries, the matching entry sets its
    /// flag. On the first match ever (PlayerPrefs value still NO) it also swaps notifications: it
    /// cancels the reminder for the previous step, schedules the one for this step and logs
    /// analytics. Go can call this again, but the YES value keeps the notification work to once.
    /// </summary>
    private void CheckLearnPart()
    {
        if (DataManager.Instance.getLevel() != 1)
        {
            return;
        }
        bool isFirstLesson = (DataManager.Instance.jalnenixKeyInt.idLesson == APIRequest.instance.dataUnit.data[0].lessons[0].id);
        if (!isFirstLesson)
        {
            return;
        }
        if (LessonAndPartIdentity.partIdentity.Count >= 1)
        {
            if (this.idPart == LessonAndPartIdentity.partIdentity[0].partIdentity)
            {
                DataManager.Instance.jalnenixConfigL1.isPart1L1 = true;
                // Reads NO when the key has never been written, so the first visit to this part
                // enters the block.
                if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
                {
                    PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.YES);
                    CasePushNotificationCtrls.instance.CancelNotification_LearnPart1Lession1();
                    CasePushNotificationCtrls.instance.SendNotification_RequireCompletePart1Lession1();
                    UsingFirebaseAnalytic.instance.TrackingFinish_Part1L1();
                }
            }
        }

        if (LessonAndPartIdentity.partIdentity.Count >= 2)
        {
            if (this.idPart == LessonAndPartIdentity.partIdentity[1].partIdentity)
            {
                DataManager.Instance.jalnenixConfigL1.isPart2L1 = true;
                if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
                {
                    PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.YES);
                    CasePushNotificationCtrls.instance.CancelNotification_RequireCompletePart1Lession1();
                    CasePushNotificationCtrls.instance.SendNotification_RequireCompletePart2Lession1();
                    UsingFirebaseAnalytic.instance.TrackingFinish_Part2L1();
                }
            }
        }

        if (LessonAndPartIdentity.partIdentity.Count >= 3)
        {
            if (this.idPart == LessonAndPartIdentity.partIdentity[2].partIdentity)
            {
                DataManager.Instance.jalnenixConfigL1.isPart3L1 = true;
                if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
                {
                    PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.YES);
                    CasePushNotificationCtrls.instance.CancelNotification_RequireCompletePart2Lession1();
                    CasePushNotificationCtrls.instance.SendNotification_RequireCompletePart3Lession1();
                    UsingFirebaseAnalytic.instance.TrackingFinish_Part3L1();
                }
            }
        }
    }

    /// <summary>
    /// Frees memory before a part loads, marks the game as playing, then decides whether to start.
    /// VIP users and completed parts always proceed, and isStartPartNew is true only when
    /// ImgComplete is hidden. stateGame is set to PLAYING even when a popup ends up blocking the
    /// start.
    /// </summary>
    private void LoadBaiHoc()
    {
        // Forces a garbage collection, unloads assets with no remaining references and clears the
        // asset bundle cache.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        DataManager.Instance.jalnenixState.stateGame = STATE_GAME.PLAYING;
        string keyIndexPart = "IndexPartMax" + DataManager.Instance.getIdLevel();
        string keyTimeEndUnlock = "TimeEndUnlock" + DataManager.Instance.getIdLevel();
        string keyIndexEndUnlock = "TimeEndUnlock" + DataManager.Instance.getIdLevel();
        string keyTimeUnlockPart = "TimeUnlockPart" + DataManager.Instance.getIdLevel();

        if (Define.isUserVip())
        {
            if (ImgComplete.activeSelf)
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
            }
            else
            {
                DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;
            }

            VaoHoc();
            return;
        }

        if (ImgComplete.activeSelf)
        {
            DataManager.Instance.jalnenixKeyBool.isStartPartNew = false;
            Go();
        }
        else
        {
            DataManager.Instance.jalnenixKeyBool.isStartPartNew = true;

            Debug.Log("alex log: ---- load bai hoc 1: " + keyTimeUnlockPart);
            // A free user with no stored unlock time can start a new part. If a time is stored,
            // DateTime.Now.Date minus that time is truncated to whole days. Under one day, the
            // part starts only while IndexPartMax is below 2; otherwise the free-user popup
            // appears, with Thai and Indonesian builds using their own popup. One day or more
            // clears both keys and starts the part. For example, a stored time of yesterday at
            // noon gives 0 days today, so the limit still holds.
            if (PlayerPrefs.GetString(keyTimeUnlockPart, "") != "")
            {
                Debug.Log("alex log: ---- load bai hoc 2");
                // Convert.ToDateTime parses with the current culture and throws if the stored
                // string cannot be read as a date.
                DateTime PreviousUnlockTime = Convert.ToDateTime(PlayerPrefs.GetString(keyTimeUnlockPart, ""));
                TimeSpan Answer = DateTime.Now.Date - PreviousUnlockTime;
                int tongSoNgay = Answer.Days;
                Debug.Log("alex log: ---- load bai hoc 2: tongSoNgay = " + tongSoNgay);
                if (tongSoNgay < 1)
                {
                    Debug.Log("alex log: ---- load bai hoc 3: keyIndexPart = " + keyIndexPart);
                    Debug.Log("alex log: ---- load bai hoc 4: keyIndexPart value = " + PlayerPrefs.GetInt(keyIndexPart, 0));
                    if (PlayerPrefs.GetInt(keyIndexPart, 0) < 2)
                    {
                        VaoHoc();
                    }
                    else
                    {
                        if (Define.isThailanVersion() || Define.isIndoVersion())
                        {
                            HomeManager.instance.ShowPopupForUserFreeThai();
                        }
                        else
                        {
                            Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
                        }
                    }
                }
                else
                {
                    PlayerPrefs.SetString(keyTimeUnlockPart, "");
                    PlayerPrefs.SetInt(keyIndexPart, 0);
                    VaoHoc();
                }
            }
            else
            {
                VaoHoc();
            }
        }
    }

    /// <summary>
    /// Applies the same time gate as LoadBaiHoc, but without the completion check, the memory
    /// clearing or setting isStartPartNew; VIP users go straight to Go. Here the popup appears only
    /// when IndexPartMax equals exactly 2, whereas LoadBaiHoc blocks at 2 or more.
    /// </summary>
    public void AutoNextPart()
    {
        Debug.Log("----------------auto next part-----------------");
        if (Define.isUserVip())
        {
            Go();
            return;
        }

        string keyIndexPart = "IndexPartMax" + DataManager.Instance.getIdLevel();
        string keyTimeEndUnlock = "TimeEndUnlock" + DataManager.Instance.getIdLevel();
        string keyIndexEndUnlock = "TimeEndUnlock" + DataManager.Instance.getIdLevel();
        string keyTimeUnlockPart = "TimeUnlockPart" + DataManager.Instance.getIdLevel();


        if (PlayerPrefs.GetString(keyTimeUnlockPart, "") != "")
        {
            DateTime PreviousUnlockTime = Convert.ToDateTime(PlayerPrefs.GetString(keyTimeUnlockPart, ""));
            TimeSpan Answer = DateTime.Now.Date - PreviousUnlockTime;
            int tongSoNgay = Answer.Days;
            if (tongSoNgay < 1)
            {
                if (PlayerPrefs.GetInt(keyIndexPart, 0) == 2)
                {
                    if (Define.isThailanVersion() || Define.isIndoVersion())
                    {
                        HomeManager.instance.ShowPopupForUserFreeThai();
                    }
                    else
                    {
                        Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
                    }
                }
                else
                {
                    Go();
                }
            }
            else
            {
                PlayerPrefs.SetString(keyTimeUnlockPart, "");
                PlayerPrefs.SetInt(keyIndexPart, 0);
                Go();
            }
        }
        else
        {
            Go();
        }
    }

    #region JALNENIX_GIA_REQUEST_MICRO
    /// <summary>
    /// Only forwards to Go. LoadBaiHoc calls it for VIP users and for new parts that pass the
    /// limit.
    /// </summary>
    public void VaoHoc()
    {
        Go();
    }
    #endregion
    #region JALNENIX_GIA_ANOTHER_METHODS

    /// <summary>
    /// Restores full volume and stops sounds, then starts the part. The one fixed part code skips
    /// the microphone check. For other parts, denied speech authorization with CheckQuyen 2 shows a
    /// popup: its child 2 button starts the part anyway and its child 3 button closes it. Denied
    /// authorization with any other CheckQuyen value does nothing. Otherwise CheckLearnPart runs
    /// again and the part starts.
    /// </summary>
    private void Go()
    {
        AudioListener.volume = 1f;

        SoundManager.instance.StopFxAndMusic();
        if (partCode == "L1U01B01P01")
        {
            Debug.Log("---------------go1111111-----------------------");
            // This replay check must run before part_Code is overwritten below, otherwise it would
            // always match.
            if (partCode == DataManager.Instance.jalnenixKeyString.part_Code)
            {
                AuditLoadGamePart.reloadOrLearnAgain = true;
            }
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            SoundManager.instance.PauseIsPlayMusicBackGround(true);
            DataManager.Instance.jalnenixKeyInt.idPart = idPart;
            DataManager.Instance.jalnenixKeyString.part_Code = partCode;
            Resources.UnloadUnusedAssets();
            Caching.ClearCache();
            UsingFirebaseAnalytic.instance.PartStart(DataManager.Instance.jalnenixKeyString.part_Code);
            DataManager.Instance.jalnenixKeyBool.isClickPart = true;
            // Records this part's position among its siblings in the roadmap.
            DataManager.Instance.jalnenixKeyInt.indexPart = this.gameObject.transform.GetSiblingIndex();
            HomeManager.instance.Loadding1.SetActive(true);
            HomeManager.instance.getUnlockSticker();
            // Forget starts the request without awaiting it, and CallbackListGame receives the
            // result.
            HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();
            if (banTayHuongDan != null)
            {
                Destroy(banTayHuongDan);
            }
        }
        else
        {
            Debug.Log("------------------------go222222222222---------------------");
            if (SpeechRecognizer.GetAuthorizationStatus() == AuthorizationStatus.Denied)
            {
                Debug.Log("-------------go3---------------------");
                if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
                {
                    Debug.Log("WTF sao lai nhay vao day, co bam nut part dau...");
                    Debug.Log("nguoi dung tu choi quyen truy cap");
                    SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);
                    GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro, HomeManager.instance.PanelPart.transform);
                    
                        _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                        _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                        // Proceed button: repeats the start sequence of the other branches without
                        // CheckLearnPart, then removes the popup.
                        _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                        {
                            if (partCode == DataManager.Instance.jalnenixKeyString.part_Code)
                    {
                        AuditLoadGamePart.reloadOrLearnAgain = true;
                    }
                    SoundManager.instance.PlayFxSound("roadmap_onclick");
                    DataManager.Instance.jalnenixKeyInt.idPart = idPart;
                    DataManager.Instance.jalnenixKeyString.part_Code = partCode;
                    Resources.UnloadUnusedAssets();
                    Caching.ClearCache();
                    UsingFirebaseAnalytic.instance.PartStart(DataManager.Instance.jalnenixKeyString.part_Code);
                    DataManager.Instance.jalnenixKeyBool.isClickPart = true;
                    DataManager.Instance.jalnenixKeyInt.indexPart = this.gameObject.transform.GetSiblingIndex();
                    HomeManager.instance.Loadding1.SetActive(true);
                    HomeManager.instance.getUnlockSticker();
                    HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();
                    if (banTayHuongDan != null)
                            {
                                Destroy(banTayHuongDan);
                            }
                    Destroy(_popup);
                    });
                        _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                        {
                    Destroy(_popup);
                    });
                }
            }
            else
            {
                Debug.Log("---------------go444444444444--------------");
                CheckLearnPart();
                if (partCode == DataManager.Instance.jalnenixKeyString.part_Code)
                {
                    AuditLoadGamePart.reloadOrLearnAgain = true;
                }
                SoundManager.instance.PlayFxSound("roadmap_onclick");
                DataManager.Instance.jalnenixKeyInt.idPart = idPart;
                DataManager.Instance.jalnenixKeyString.part_Code = partCode;
                Resources.UnloadUnusedAssets();
                Caching.ClearCache();
                UsingFirebaseAnalytic.instance.PartStart(DataManager.Instance.jalnenixKeyString.part_Code);
                DataManager.Instance.jalnenixKeyBool.isClickPart = true;
                DataManager.Instance.jalnenixKeyInt.indexPart = this.gameObject.transform.GetSiblingIndex();
                HomeManager.instance.Loadding1.SetActive(true);
                HomeManager.instance.getUnlockSticker();
                HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();
                if (banTayHuongDan != null)
                {
                    Destroy(banTayHuongDan);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Tap handler for a locked part: it shows the notice popup under HomeManager, then stops any
    /// playing effect before the lock sound so the two do not overlap.
    /// </summary>
    public void OnClickBtnPartVisible()
    {
        Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
    }

}
