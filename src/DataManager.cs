/*
 * Keeps the app's shared settings and progress state alive across scenes and fills them from
 * Firebase Remote Config. A persistent singleton holds a set of holder objects that other code
 * reads through Instance. GetRemoteConfigJalnenix copies remote keys into those holders as
 * two-value enums, and the matching is-checks then read the copies; most of the checks return true
 * on PC whatever was fetched. Setting _StartUpPoint to true runs the end-of-game flow: average the
 * step points, pick a star count, show the rating scene, then go on to the next scene. Daily
 * counters for free math users and for category games, and a JSON list of downloaded parts, are
 * kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ENGLISH_JALNENIX;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using MATH_JALNENIX;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Keeps a list of InfoDownloadPart records mirrored as one JSON string in PlayerPrefs under key.
/// Every change rewrites the whole list. infoDownloadParts must not be null before the has, add or
/// remove methods run; DataManager.Start assigns an empty list first for this reason.
/// </summary>
[Serializable]
public class PlayerPrefsInfoDownloadPart
{
    public string key;

    public List<InfoDownloadPart> infoDownloadParts;

    /// <summary>
    /// Replaces the in-memory list only when the key exists. With no saved entry, the list stays as
    /// it was, which in Start is the empty list.
    /// </summary>
    public void getInfoDowloadPart()
    {
        if (PlayerPrefs.HasKey(key))
        {
            var listJsonString = PlayerPrefs.GetString(key);
            infoDownloadParts = JsonConvert.DeserializeObject<List<InfoDownloadPart>>(listJsonString);
        }
    }

    public void saveInfoDownloadPart()
    {
        var json = JsonConvert.SerializeObject(infoDownloadParts);
        PlayerPrefs.SetString(key, json);
    }

    /// <summary>
    /// Matches on idPart alone across all lessons, so the same part id under two lessons counts as
    /// present.
    /// </summary>
    public bool hasPartInfo(string partId)
    {
        return infoDownloadParts.Any(x => x.idPart == partId);
    }

    public bool hasLessonInfo(string lessonId)
    {
        return infoDownloadParts.Any(x => x.idLesson == lessonId);
    }


    /// <summary>
    /// A record whose idPart is already stored is ignored, and nothing is written. An existing
    /// record's isDownloaded is not updated by a second add.
    /// </summary>
    public void addPartInfo(InfoDownloadPart infoDownloadPart)
    {
        if (!hasPartInfo(infoDownloadPart.idPart))
        {
            infoDownloadParts.Add(infoDownloadPart);
            saveInfoDownloadPart();
        }
    }

    /// <summary>
    /// Drops every record of the lesson in one pass and saves once. An unknown lesson id changes
    /// nothing and writes nothing.
    /// </summary>
    public void removeLessonInfo(string lessonId)
    {
        if (hasLessonInfo(lessonId))
        {
            infoDownloadParts.RemoveAll(x => x.idLesson == lessonId);
            saveInfoDownloadPart();
        }
    }
}

/// <summary>
/// Serialized by Newtonsoft under its public field names. Renaming a field changes the JSON, and
/// entries saved under the old name are no longer read into it.
/// </summary>
[Serializable]
public class InfoDownloadPart
{
    public string idLesson;
    public string idPart;
    public bool isDownloaded;
}

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake. A later DataManager leaves Instance pointing at the first one.
    /// </summary>
    public static DataManager Instance;

    public JalnenixRemoteConfig jalnenixRemoteConfig;
    public JalnenixL1Config jalnenixConfigL1;
    public JalnenixState jalnenixState;
    public JalnenixCategoryConfig jalnenixCategoryConfig;
    public JalnenixMathConfig jalnenixMathConfig;
    public JalnenixKeyString jalnenixKeyString;
    public JalnenixKeyProfile jalnenixKeyProfile;
    public JalnenixKeyBool jalnenixKeyBool;
    public JalnenixKeyInt jalnenixKeyInt;
    public JalnenixDictionary jalnenixDictionary;
    public JalnenixDateTime jalnenixDate;
    public JalnenixPlayerPrefs jalnenixPlayerPrefs;

    /// <summary>
    /// DontDestroyOnLoad keeps this object, and any coroutines started on it, alive when GoToHome
    /// loads new scenes.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Setting true runs GoToHome once and clears the flag straight away, so the getter reads false
    /// afterwards. Setting false only stores the value.
    /// </summary>
    public bool _StartUpPoint
    {
        get { return jalnenixKeyBool._startUpPoint; }
        set
        {
            jalnenixKeyBool._startUpPoint = value;
            if (jalnenixKeyBool._startUpPoint)
            {
                jalnenixKeyBool._startUpPoint = false;
                StartCoroutine(GoToHome());
            }
        }
    }

    /// <summary>
    /// Runs in order: average the points, load the rating scene, wait 8 s, show the loading circle,
    /// wait 1 s, then choose the next scene. English goes to categories when isCategoryAlive is
    /// set, otherwise to home. Math first calls the profile API and loads the math scene only from
    /// its callback. If neither check matches, the rating scene stays.
    /// </summary>
    IEnumerator GoToHome()
    {
        var point = CalAvgPoint();
        ShowPartRatingScene(point);
        yield return new WaitForSeconds(8);
        // Needs a Loadding object in the scene loaded after the 8 s wait. FindObjectOfType returns
        // null if there is none, and this call then throws.
        FindObjectOfType<Loadding>().ShowLoadingCircle();
        yield return new WaitForSeconds(1);
        if (Define.isBabilaEnglish())
        {
            if (Instance.jalnenixCategoryConfig.isCategoryAlive)
            {
                Define.loadScene(Define.SCENE_CATEGORIES);
            }
            else
            {
                Define.loadScene(Define.SCENE_HOME);
            }
        }
        else if (Define.isBabilaMath())
        {
            // A missing profile id is sent as "-1" and a missing token as an empty string.
            StartCoroutine(APIRequest.instance.ApiProfileUser(
                PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString(),
                PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""), CallbackApiProfileUser));
        }
    }

    void CallbackApiProfileUser(bool _isDone)
    {
        // When the call fails, no scene is loaded and the rating scene stays on screen.
        if (_isDone)
        {
            Define.loadScene(Define.SCENE_MATH);
        }
    }

    /// <summary>
    /// Sums point over every entry in upPoint.steps and divides by the entry count. For example,
    /// steps of 40 and 90 give 130 / 2 = 65. With no steps, the float division 0/0 gives NaN.
    /// </summary>
    float CalAvgPoint()
    {
        var point = 0f;
        foreach (var sp in APIRequest.instance.upPoint.steps.Values)
        {
            point += sp.point;
        }

        return point / APIRequest.instance.upPoint.steps.Values.Count;
    }

    /// <summary>
    /// Maps the average to stars: at most 30 gives 1, above 30 and below 80 gives 2, and 80 or more
    /// gives 3. So 30 gives 1, 65 gives 2 and 80 gives 3. NaN fails both comparisons and falls to
    /// 3.
    /// </summary>
    void ShowPartRatingScene(float point)
    {
        if (point <= 30)
        {
            jalnenixKeyInt.numberStar = 1;
        }
        else if (point > 30 && point < 80)
        {
            jalnenixKeyInt.numberStar = 2;
        }
        else
        {
            jalnenixKeyInt.numberStar = 3;
        }

        // Set before the load so that the rating scene can tell it was reached from a game.
        jalnenixKeyBool.isFromSceneGame = true;
        Define.loadScene(Define.SCENE_PART_RATING);
    }

    /// <summary>
    /// Full reset. Ids go to 0, the story page goes back to 1 and idUnit is cleared as well.
    /// ResetDataPart differs in its values.
    /// </summary>
    public void ResetData()
    {
        jalnenixKeyInt.idPart = 0;
        jalnenixKeyInt.idLesson = 0;
        jalnenixKeyInt.idLessonPreviousClicked = 0;
        jalnenixDictionary.dicTotalPart.Clear();
        jalnenixDictionary.dicTotalLesson.Clear();
        jalnenixKeyInt.numberStar = 0;
        jalnenixKeyInt.idUnit = 0;
        jalnenixCategoryConfig.isCheckNewDayOnly = false;
        jalnenixKeyInt.currentPageStory = 1;
        jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.NONE;
    }

    /// <summary>
    /// Uses -1 rather than 0 for the lesson and part ids and also clears isLessonComplete. Unlike
    /// ResetData, it keeps idUnit and currentPageStory.
    /// </summary>
    public void ResetDataPart()
    {
        jalnenixKeyInt.idLesson = -1;
        jalnenixKeyInt.idPart = -1;
        jalnenixKeyBool.isLessonComplete = false;
        jalnenixKeyInt.idLessonPreviousClicked = 0;
        jalnenixDictionary.dicTotalPart.Clear();
        jalnenixDictionary.dicTotalLesson.Clear();
        jalnenixKeyInt.numberStar = 0;
        jalnenixCategoryConfig.isCheckNewDayOnly = false;
        jalnenixState.typeTabCategory = TYPE_TAB_CATEGORY.NONE;
    }

    /// <summary>
    /// Clears only the math lesson and part ids and the three completion flags. The unit, level and
    /// title math fields keep their values.
    /// </summary>
    public void ResetDataMath()
    {
        jalnenixMathConfig.idLessonMath = 0;
        jalnenixMathConfig.idPartMath = 0;

        jalnenixMathConfig.isLessonCurrentCompleteMath = false;
        jalnenixMathConfig.isPartCurrentCompleteMath = false;
        jalnenixMathConfig.isLevelCurrentCompleteMath = false;
    }

    public void ResetDataHome()
    {
        jalnenixKeyInt.numberStar = 0;
        // -1 is used here for the sticker id and the selected story, not 0.
        jalnenixKeyInt.stickerId = -1;

        //Storys scene
        jalnenixKeyBool.isShowUnlockPart = false;
        jalnenixCategoryConfig.idStorySelected = -1;
    }

    /// <summary>
    /// The lesson type is set locally but stored on jalnenixRemoteConfig, where isLessionCar and
    /// isLessionActivities read it.
    /// </summary>
    public void setTypeLession(TYPE_LESSION type)
    {
        jalnenixRemoteConfig.typeLession = type;
    }

    public bool isLessionCar()
    {
        return jalnenixRemoteConfig.typeLession == TYPE_LESSION.CAR;
    }

    public bool isLessionActivities()
    {
        return jalnenixRemoteConfig.typeLession == TYPE_LESSION.ACTIVITIES;
    }


    /// <summary>
    /// Copies the Firebase Remote Config values into jalnenixRemoteConfig and the related holders.
    /// The is... checks read those copies, so this must run before them to reflect remote values.
    /// </summary>
    public void GetRemoteConfigJalnenix()
    {
        // Form3 and version_android_reject are not read in this sequence.
        // GetValueRemoteRegisterMHBLForm3 and GetValueAndroidReject must be called on their own
        // before their values are used.
        GetValueABTestOptimizeIAP();

        GetValueRemoteRegisterMHBLForm2();
        GetValueRemotePopupLimit();
        GetValueRemoteConfigMHBL();
        GetValueRemoteLockReport();
        GetValueRemoteLockReportVer2();
        GetValueRemoteMGM();
        GetValueOsWebcamRequire();
        // int.Parse throws on a non-integer string. That stops this method before the getters that
        // follow it.
        GetValueTimeSkipVideo();
        GetValueRemotePopupFull();
        GetValueBox();
        GetValueMathActive();

        GetValueRemotePopupSticker();
        GetValueActiveCategory();
        // remote game 1
        GetValuePart1L1Over7();
        GetValuePart1L1Under3();

        // remote game 2
        GetValuePart2L1Over7();
        GetValuePart2L1Under3();

        // remote game 3
        GetValuePart3L1Over7();
        GetValuePart3L1Under3();
    }

    /// <summary>
    /// Matching is exact and case-sensitive. Any other string, including an empty one, leaves
    /// abTestingIAP unchanged.
    /// </summary>
    private void GetValueABTestOptimizeIAP()
    {
        switch (FirebaseRemoteConfig.DefaultInstance.GetValue("RegisterABOptimizeIAP").StringValue)
        {
            case "default":
                jalnenixRemoteConfig.abTestingIAP =
                    AB_TESTING_OPTIMIZE_IAP.UI_DEFAULT;
                break;

            case "Register_Op_1":
                jalnenixRemoteConfig.abTestingIAP =
                    AB_TESTING_OPTIMIZE_IAP.UI_OPTION_1;
                break;
            case "Register_Op_2":
                jalnenixRemoteConfig.abTestingIAP =
                    AB_TESTING_OPTIMIZE_IAP.UI_OPTION_2;
                break;
            case "Register_Op_3":
                jalnenixRemoteConfig.abTestingIAP =
                    AB_TESTING_OPTIMIZE_IAP.UI_OPTION_3;
                break;
        }
    }

    void GetValueRemoteRegisterMHBLForm2()
    {
        // Each boolean getter below follows this pattern: one remote key mapped to the TRUE or
        // FALSE value of its own enum.
        jalnenixRemoteConfig.remoteRegisterMHBLForm2 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("MHBLForm2").BooleanValue
                ? REMOTE_CONFIG_REGISTER_MHBL_FORM2.TRUE
                : REMOTE_CONFIG_REGISTER_MHBL_FORM2.FALSE;
    }

    public void GetValueRemoteRegisterMHBLForm3()
    {
        jalnenixRemoteConfig.remoteRegisterMHBLForm3 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("form3_remote").BooleanValue
                ? REMOTE_CONFIG_REGISTER_MHBL_FORM3.TRUE
                : REMOTE_CONFIG_REGISTER_MHBL_FORM3.FALSE;
    }

    /// <summary>
    /// This check and the similar ones below return true on PC before looking at the fetched value.
    /// On PC the feature therefore acts as switched on.
    /// </summary>
    public bool isRemoteRegisterMHBLForm2()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remoteRegisterMHBLForm2 == REMOTE_CONFIG_REGISTER_MHBL_FORM2.TRUE;
    }

    public bool isRemoteRegisterMHBLForm3()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remoteRegisterMHBLForm3 == REMOTE_CONFIG_REGISTER_MHBL_FORM3.TRUE;
    }

    void GetValueRemotePopupLimit()
    {
        jalnenixRemoteConfig.remotePopupLimit =
            FirebaseRemoteConfig.DefaultInstance.GetValue("PopUpLimit_remote").BooleanValue
                ? REMOTE_CONFIG_POPUPLIMIT.TRUE
                : REMOTE_CONFIG_POPUPLIMIT.FALSE;
    }

    public bool isRemotePopupLimit()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePopupLimit == REMOTE_CONFIG_POPUPLIMIT.TRUE;
    }

    void GetValueRemotePopupFull()
    {
        jalnenixRemoteConfig.remotePopupFull =
            FirebaseRemoteConfig.DefaultInstance.GetValue("popupfull_remote").BooleanValue
                ? REMOTE_CONFIG_POPUP_FULL.TRUE
                : REMOTE_CONFIG_POPUP_FULL.FALSE;
    }

    public bool isRemotePopupFull()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePopupFull == REMOTE_CONFIG_POPUP_FULL.TRUE;
    }

    void GetValueRemotePopupSticker()
    {
        jalnenixRemoteConfig.remotePopupSticker =
            FirebaseRemoteConfig.DefaultInstance.GetValue("popupsticker_remote").BooleanValue
                ? REMOTE_CONFIG_POPUP_STICKER.TRUE
                : REMOTE_CONFIG_POPUP_STICKER.FALSE;
    }

    public bool isRemotePopupSticker()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePopupSticker == REMOTE_CONFIG_POPUP_STICKER.TRUE;
    }

    void GetValueRemoteConfigMHBL()
    {
        jalnenixRemoteConfig.remoteMHBL = FirebaseRemoteConfig.DefaultInstance.GetValue("mhbl_remote").BooleanValue
            ? REMOTE_CONFIG_MHBL.TRUE
            : REMOTE_CONFIG_MHBL.FALSE;
    }

    public bool isRemoteConfigMHBL()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remoteMHBL == REMOTE_CONFIG_MHBL.TRUE;
    }

    void GetValueRemoteLockReport()
    {
        jalnenixRemoteConfig.remoteLockReport =
            FirebaseRemoteConfig.DefaultInstance.GetValue("lock_report_l1").BooleanValue
                ? REMOTE_CONFIG_LOCK_REPORT.TRUE
                : REMOTE_CONFIG_LOCK_REPORT.FALSE;
    }

    public bool isRemoteLockReport()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remoteLockReport == REMOTE_CONFIG_LOCK_REPORT.TRUE;
    }

    void GetValueRemoteLockReportVer2()
    {
        jalnenixRemoteConfig.remoteLockReportVer2 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("lock_report_l1_ver2").BooleanValue
                ? REMOTE_CONFIG_LOCK_REPORT_VERSION_2.TRUE
                : REMOTE_CONFIG_LOCK_REPORT_VERSION_2.FALSE;
    }

    /// <summary>
    /// Unlike the other checks, this one has no PC override, so PC uses the fetched value.
    /// </summary>
    public bool isRemoteLockReportVer2()
    {
        return jalnenixRemoteConfig.remoteLockReportVer2 == REMOTE_CONFIG_LOCK_REPORT_VERSION_2.TRUE;
    }

    void GetValueRemoteMGM()
    {
        jalnenixRemoteConfig.remoteMGM =
            FirebaseRemoteConfig.DefaultInstance.GetValue("mgm_account").BooleanValue
                ? REMOTE_CONFIG_MGM_ACCOUNT.TRUE
                : REMOTE_CONFIG_MGM_ACCOUNT.FALSE;
    }


    public bool isRemoteMGM()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remoteMGM == REMOTE_CONFIG_MGM_ACCOUNT.TRUE;
    }

    void GetValueBox()
    {
        jalnenixRemoteConfig.remoteBOX =
            FirebaseRemoteConfig.DefaultInstance.GetValue("PopUpClickKhuyenMai_remote").BooleanValue
                ? REMOTE_CONFIG_BOX.TRUE
                : REMOTE_CONFIG_BOX.FALSE;
    }

    /// <summary>
    /// Only Android and iOS read this key. On other platforms osWebcamRequire keeps whatever value
    /// it already had.
    /// </summary>
    void GetValueOsWebcamRequire()
    {
        if (Define.isAndroid() || Define.isiOS())
        {
            jalnenixRemoteConfig.osWebcamRequire =
                FirebaseRemoteConfig.DefaultInstance.GetValue("os_webcam_require").StringValue;
        }
    }

    void GetValueTimeSkipVideo()
    {
        if (Define.isPC())
        {
            // PC uses the fixed value 10 and does not read the remote key.
            jalnenixKeyInt.timeEnableSkipVideo = 10;
        }
        else
        {
            jalnenixKeyInt.timeEnableSkipVideo =
                int.Parse(FirebaseRemoteConfig.DefaultInstance.GetValue("time_skip_video").StringValue);
        }
    }

    public bool isBoxNew()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remoteBOX == REMOTE_CONFIG_BOX.TRUE;
    }

    /// <summary>
    /// Has no PC override and compares stateUserFree, which nothing in this class assigns.
    /// </summary>
    public bool isUserFreeTrialComplete()
    {
        return jalnenixRemoteConfig.stateUserFree == STATE_USER_FREE.COMPLETE_TRIAL;
    }

    public void GetValueAndroidReject()
    {
        jalnenixRemoteConfig.versionAndroidReject =
            FirebaseRemoteConfig.DefaultInstance.GetValue("version_android_reject").StringValue;
    }

    void GetValueActiveCategory()
    {
        if (Define.isPC())
        {
            jalnenixCategoryConfig.valueActiveCategory = 1;
        }
        else
        {
            // The remote double is cut toward zero by the int cast: 1.9 becomes 1 and 0.5 becomes
            // 0.
            jalnenixCategoryConfig.valueActiveCategory =
                (int)FirebaseRemoteConfig.DefaultInstance.GetValue("ActiveCategory").DoubleValue;
        }
    }

    // GAME 1
    void GetValuePart1L1Over7()
    {
        jalnenixRemoteConfig.remotePart1L1Over7 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("remote_game_part1_l1_over7").BooleanValue
                ? REMOTE_PART_1_L1_OVER_7.TRUE
                : REMOTE_PART_1_L1_OVER_7.FALSE;
    }

    public bool isRemotePart1L1Over7()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePart1L1Over7 == REMOTE_PART_1_L1_OVER_7.TRUE;
    }

    void GetValuePart2L1Over7()
    {
        jalnenixRemoteConfig.remotePart2L1Over7 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("remote_game_part2_l1_over7").BooleanValue
                ? REMOTE_PART_2_L1_OVER_7.TRUE
                : REMOTE_PART_2_L1_OVER_7.FALSE;
    }

    public bool isRemotePart2L1Over7()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePart2L1Over7 == REMOTE_PART_2_L1_OVER_7.TRUE;
    }

    void GetValuePart3L1Over7()
    {
        jalnenixRemoteConfig.remotePart3L1Over7 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("remote_game_part3_l1_over7").BooleanValue
                ? REMOTE_PART_3_L1_OVER_7.TRUE
                : REMOTE_PART_3_L1_OVER_7.FALSE;
    }

    public bool isRemotePart3L1Over7()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePart3L1Over7 == REMOTE_PART_3_L1_OVER_7.TRUE;
    }

    void GetValuePart1L1Under3()
    {
        jalnenixRemoteConfig.remotePart1L1Under3 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("remote_game_part1_l1_under3").BooleanValue
                ? REMOTE_PART_1_L1_UNDER_3.TRUE
                : REMOTE_PART_1_L1_UNDER_3.FALSE;
    }

    public bool isRemotePart1L1Under3()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePart1L1Under3 == REMOTE_PART_1_L1_UNDER_3.TRUE;
    }

    void GetValuePart2L1Under3()
    {
        jalnenixRemoteConfig.remotePart2L1Under3 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("remote_game_part2_l1_under3").BooleanValue
                ? REMOTE_PART_2_L1_UNDER_3.TRUE
                : REMOTE_PART_2_L1_UNDER_3.FALSE;
    }

    public bool isRemotePart2L1Under3()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePart2L1Under3 == REMOTE_PART_2_L1_UNDER_3.TRUE;
    }

    void GetValuePart3L1Under3()
    {
        jalnenixRemoteConfig.remotePart3L1Under3 =
            FirebaseRemoteConfig.DefaultInstance.GetValue("remote_game_part3_l1_under3").BooleanValue
                ? REMOTE_PART_3_L1_UNDER_3.TRUE
                : REMOTE_PART_3_L1_UNDER_3.FALSE;
    }

    public bool isRemotePart3L1Under3()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixRemoteConfig.remotePart3L1Under3 == REMOTE_PART_3_L1_UNDER_3.TRUE;
    }

    /// <summary>
    /// Returns "1" unless both the Over7 and the Under3 flags for part 1 are true; only then is the
    /// stored AGE_TYPE used. For example, Over7 true and Under3 false gives "1".
    /// PlayerPrefs.GetString returns an empty string when the key is missing. On PC both flags are
    /// true, so the stored value is always used there.
    /// </summary>
    public string getAgeType_Part1L1()
    {
        if (!(isRemotePart1L1Over7() && isRemotePart1L1Under3()))
        {
            return "1";
        }

        return PlayerPrefs.GetString(DataInfo.AGE_TYPE);
    }

    public string getAgeType_Part2L1()
    {
        if (!(isRemotePart2L1Over7() && isRemotePart2L1Under3()))
        {
            return "1";
        }

        return PlayerPrefs.GetString(DataInfo.AGE_TYPE);
    }

    public string getAgeType_Part3L1()
    {
        if (!(isRemotePart3L1Over7() && isRemotePart3L1Under3()))
        {
            return "1";
        }

        return PlayerPrefs.GetString(DataInfo.AGE_TYPE);
    }


    /// <summary>
    /// Each flag is tested on its own, so more than one tracking call can fire. Part 3 only writes
    /// a log line.
    /// </summary>
    public void CheckTrackingForL1()
    {
        if (jalnenixConfigL1.isPart1L1)
        {
            UsingFirebaseAnalytic.instance.TrackingFinishGame_Part1L1();
        }

        if (jalnenixConfigL1.isPart2L1)
        {
            UsingFirebaseAnalytic.instance.TrackingFinishGame_Part2L1();
        }

        if (jalnenixConfigL1.isPart3L1)
        {
            Debug.Log("Dev tracking Part 3 L1");
        }
    }

    void GetValueMathActive()
    {
        jalnenixMathConfig.remoteMathActive = FirebaseRemoteConfig.DefaultInstance.GetValue("jalnenix_math_active")
            .BooleanValue
            ? REMOTE_MATH_ACTIVE.TRUE
            : REMOTE_MATH_ACTIVE.FALSE;
    }

    public bool isRemoteMathActive()
    {
        if (Define.isPC())
        {
            return true;
        }

        return jalnenixMathConfig.remoteMathActive == REMOTE_MATH_ACTIVE.TRUE;
    }

    /// <summary>
    /// Only logs the identifier; nothing is stored.
    /// </summary>
    void GetDeviceId()
    {
        var deviceID = SystemInfo.deviceUniqueIdentifier;
        Debug.Log("Dev get Device: " + deviceID);
    }

    /// <summary>
    /// This getter and the ones after it choose the English or the math field by JalnenixEdu. Any
    /// other value returns 0, or null from getTitleLesson.
    /// </summary>
    public int getIdPart()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.idPart;
        }

        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idPartMath;
        }

        return 0;
    }

    public int getIdLesson()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.idLesson;
        }

        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idLessonMath;
        }

        return 0;
    }

    public int getIdUnit()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.idUnit;
        }

        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idUnitMath;
        }

        return 0;
    }

    public int getIdLevel()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.idLevel;
        }

        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.idLevelMath;
        }

        return 0;
    }

    public int getLevel()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH)
        {
            return jalnenixKeyInt.level;
        }

        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.levelMath;
        }

        return 0;
    }

    public string getTitleLesson()
    {
        if (jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH)
        {
            return jalnenixMathConfig.titleLessonMath;
        }

        return null;
    }


    /// <summary>
    /// VIP users are skipped. Otherwise the math counter drops by one and is saved, so 3 becomes 2.
    /// At 0 it stays 0 and 0 is written again. GetNumGameFreeUser must load the counter first, or
    /// the decrement starts from the in-memory value.
    /// </summary>
    public void SaveNumLessonFreeUser()
    {
        if (Define.isUserVip())
        {
            return;
        }

        if (jalnenixMathConfig.maxPartOnDayFreeUserMath == 0)
        {
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, 0);
            return;
        }

        jalnenixMathConfig.maxPartOnDayFreeUserMath--;
        PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, jalnenixMathConfig.maxPartOnDayFreeUserMath);
    }

    public void GetNumGameFreeUser()
    {
        // When no value is saved, the counter starts at Define.MAX_GAME_PER_DAY_USER_FREE.
        jalnenixMathConfig.maxPartOnDayFreeUserMath =
            PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, Define.MAX_GAME_PER_DAY_USER_FREE);
    }


    /// <summary>
    /// True only for a non-VIP user whose counter is exactly 0.
    /// </summary>
    public bool isOutOfDateFreeUser()
    {
        if (Define.isUserVip())
        {
            return false;
        }

        if (jalnenixMathConfig.maxPartOnDayFreeUserMath == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// At 0, nothing is written. Otherwise the counter drops by one and is saved.
    /// </summary>
    public void SaveNumGameCategory()
    {
        if (jalnenixCategoryConfig.categoryGamePerDay == 0)
        {
            return;
        }

        jalnenixCategoryConfig.categoryGamePerDay--;
        PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, jalnenixCategoryConfig.categoryGamePerDay);
    }

    public void GetNumGameCategory()
    {
        // With no saved key, this reads 0, so isOutOfDateGameCategory reports true until
        // SetNumGameCategory adds games.
        jalnenixCategoryConfig.categoryGamePerDay = PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY);
    }

    public void SetNumGameCategory()
    {
        // Adds categoryGameCompleteLesson with no upper limit, then saves. For example, 2 + 3 = 5
        // is stored.
        jalnenixCategoryConfig.categoryGamePerDay += jalnenixCategoryConfig.categoryGameCompleteLesson;
        PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, jalnenixCategoryConfig.categoryGamePerDay);
    }


    public bool isOutOfDateGameCategory()
    {
        Debug.Log("is out of : " + jalnenixCategoryConfig.categoryGamePerDay);
        if (jalnenixCategoryConfig.categoryGamePerDay == 0)
        {
            return true;
        }

        return false;
    }


    public void TrackingForJalnenixServer(Dictionary<string, string> data)
    {
        // The request runs as a coroutine on this persistent object. A failed call is not
        // reported, because the callback only logs on success.
        StartCoroutine(APIRequest.instance.ApiSaveTrackingJalnenix(data, CallAPISaveTracking));
    }

    void CallAPISaveTracking(bool isCallBack)
    {
        if (isCallBack)
        {
            Debug.Log("Tracking data doneee");
        }
    }


    void Start()
    {
        // When LevelId is missing it defaults to 24, and level is derived from that id by
        // Define.getLevelByLevelId.
        jalnenixKeyInt.idLevel = PlayerPrefs.GetInt("LevelId", 24);
        jalnenixKeyInt.level = Define.getLevelByLevelId(jalnenixKeyInt.idLevel);
        // The empty list is assigned before loading, so the download list is never null even when
        // nothing is saved.
        jalnenixPlayerPrefs.localDownloadPart.infoDownloadParts = new List<InfoDownloadPart>();
        jalnenixPlayerPrefs.localDownloadPart.getInfoDowloadPart();
    }

    void Update()
    {
    }

    public void AddLoadHome()
    {
        // Called once for each home load. The count is kept only in memory here.
        jalnenixKeyInt.countLoadHome++;
    }

    public bool isAllowPopup()
    {
        // Allows the popup on odd counts, that is the 1st, 3rd and 5th home load. A count of 1
        // gives true and 2 gives false.
        if (jalnenixKeyInt.countLoadHome % 2 == 1)
        {
            return true;
        }

        return false;
    }
}
