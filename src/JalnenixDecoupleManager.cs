/*
 * Plain serializable data holders that group a session's settings: remote-config switches,
 * first-lesson flags, screen and category state, daily game limits, math lesson progress, and
 * loose string, bool, int, date, dictionary and profile values. Apart from one sum, the classes
 * have no behaviour and hold no references to each other, so other code fills and reads their
 * public fields directly. [System.Serializable] lets Unity serialize these classes and show them
 * in the inspector when they are fields of a component, and each [Header] labels the fields below
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each remote switch is an enum that starts at FALSE or NONE, except abTestingIAP, which has no
/// initializer and starts at its enum's zero value.
/// </summary>
[System.Serializable]
public class JalnenixRemoteConfig
{
    [Header("Remote Config IAP")]
    public ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP abTestingIAP;

    [Header("Type Lession")]
    public ENGLISH_JALNENIX.TYPE_LESSION typeLession = ENGLISH_JALNENIX.TYPE_LESSION.NONE;

    [Header("Remote Config Register MHBL Form2")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_REGISTER_MHBL_FORM2 remoteRegisterMHBLForm2 = ENGLISH_JALNENIX.REMOTE_CONFIG_REGISTER_MHBL_FORM2.FALSE;

    [Header("Remote Config Register MHBL Form3")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_REGISTER_MHBL_FORM3 remoteRegisterMHBLForm3 = ENGLISH_JALNENIX.REMOTE_CONFIG_REGISTER_MHBL_FORM3.FALSE;

    [Header("Remote Config Popup Limit")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_POPUPLIMIT remotePopupLimit = ENGLISH_JALNENIX.REMOTE_CONFIG_POPUPLIMIT.FALSE;

    [Header("Remote Config MHBL Phaser 1 July")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_MHBL remoteMHBL = ENGLISH_JALNENIX.REMOTE_CONFIG_MHBL.FALSE;

    [Header("Remote Config Lock Report")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT remoteLockReport = ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT.FALSE;

    [Header("Remote Config Lock Report Version 2")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT_VERSION_2 remoteLockReportVer2 = ENGLISH_JALNENIX.REMOTE_CONFIG_LOCK_REPORT_VERSION_2.FALSE;

    [Header("Remote Config MGM Account")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_MGM_ACCOUNT remoteMGM = ENGLISH_JALNENIX.REMOTE_CONFIG_MGM_ACCOUNT.FALSE;

    [Header("Box New")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_BOX remoteBOX = ENGLISH_JALNENIX.REMOTE_CONFIG_BOX.NONE;

    [Header("State User Free Popup")]
    public STATE_USER_FREE stateUserFree = STATE_USER_FREE.NONE;

    /// <summary>
    /// A Header draws its label above only this field, so the two strings that follow appear in the
    /// same inspector group without a label of their own.
    /// </summary>
    [Header("For Android reject")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_ANDROID_REJECT remoteAndroidReject = ENGLISH_JALNENIX.REMOTE_CONFIG_ANDROID_REJECT.NONE;
    public string osWebcamRequire = string.Empty;
    public string versionAndroidReject = string.Empty;

    [Header("Remote Config Popup Full")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_FULL remotePopupFull = ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_FULL.FALSE;

    [Header("Remote Config Popup Sticker")]
    public ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_STICKER remotePopupSticker = ENGLISH_JALNENIX.REMOTE_CONFIG_POPUP_STICKER.FALSE;

    /// <summary>
    /// This header sits over six fields. Parts 1 to 3 each have separate enum types for the Over7
    /// and Under3 groups, and all six start at NONE.
    /// </summary>
    [Header("Remote L1 Game")]
    public ENGLISH_JALNENIX.REMOTE_PART_1_L1_OVER_7 remotePart1L1Over7 = ENGLISH_JALNENIX.REMOTE_PART_1_L1_OVER_7.NONE;
    public ENGLISH_JALNENIX.REMOTE_PART_2_L1_OVER_7 remotePart2L1Over7 = ENGLISH_JALNENIX.REMOTE_PART_2_L1_OVER_7.NONE;
    public ENGLISH_JALNENIX.REMOTE_PART_3_L1_OVER_7 remotePart3L1Over7 = ENGLISH_JALNENIX.REMOTE_PART_3_L1_OVER_7.NONE;

    public ENGLISH_JALNENIX.REMOTE_PART_1_L1_UNDER_3 remotePart1L1Under3 = ENGLISH_JALNENIX.REMOTE_PART_1_L1_UNDER_3.NONE;
    public ENGLISH_JALNENIX.REMOTE_PART_2_L1_UNDER_3 remotePart2L1Under3 = ENGLISH_JALNENIX.REMOTE_PART_2_L1_UNDER_3.NONE;
    public ENGLISH_JALNENIX.REMOTE_PART_3_L1_UNDER_3 remotePart3L1Under3 = ENGLISH_JALNENIX.REMOTE_PART_3_L1_UNDER_3.NONE;

}

/// <summary>
/// Bool flags grouped by inspector header; all of them start false.
/// </summary>
[System.Serializable]
public class JalnenixL1Config
{
    [Header("For Free Trial")]
    public bool isLessionFirst;
    public bool isLession123FreeTrial;

    [Header("Skip Video L1")]
    public bool isInFirstLesson;
    public bool isInFirstPart;

    [Header("Thread Excersise L1")]
    public bool isPart1L1;
    public bool isPart2L1;
    public bool isPart3L1;
}

/// <summary>
/// Current enum-based state; apart from JalnenixEdu and stateGame, every field starts at NONE.
/// </summary>
[System.Serializable]
public class JalnenixState
{
    /// <summary>
    /// JalnenixEdu and stateGame have no initializer and start at their enums' zero value.
    /// </summary>
    public JALNENIX_EDU_FOR JalnenixEdu;
    public STATE_GAME stateGame;
    public TYPE_GIFT_CATEGORY typeGiftCategory = TYPE_GIFT_CATEGORY.NONE;
    public TYPE_TAB_CATEGORY typeTabCategory = TYPE_TAB_CATEGORY.NONE;
    public TYPE_STORY typeStoryCategory = TYPE_STORY.NONE;
    public CHANNEL_INFO_PARENT channelInfoParent = CHANNEL_INFO_PARENT.NONE;
    public CHANNEL_TO_MHBL_FROM_SCENE channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;

}

[System.Serializable]
public class JalnenixCategoryConfig
{
    /// <summary>
    /// Starts at -1 rather than 0, so a stored 0 can be told apart from a value that was never set.
    /// </summary>
    public int idStorySelected = -1;
    public int valueActiveCategory;
    public int categoryGameLogin;
    public int categoryGameCompleteLesson;
    public int categoryGamePerDay;
    public bool isCheckNewDayOnly;
    public bool isCategoryAlive;

    /// <summary>
    /// Adds the login and completed-lesson counts, so 2 and 3 give 5; categoryGamePerDay is not
    /// part of the sum.
    /// </summary>
    public int getMaxGamePerDay()
    {
        return categoryGameLogin + categoryGameCompleteLesson;
    }
}

/// <summary>
/// remoteMathActive has no initializer and starts at its enum's zero value. The ids, limits and
/// flags start at 0 or false, and titleLessonMath starts at null.
/// </summary>
[System.Serializable]
public class JalnenixMathConfig
{
    [Header("Jalnenix Math")]
    public MATH_JALNENIX.REMOTE_MATH_ACTIVE remoteMathActive;
    public int idPartMath;
    public int idLessonMath;
    public int idUnitMath;
    public int idLevelMath;
    public int levelMath;
    public string titleLessonMath;
    public bool isPartFinalyOfLessonMath;
    public bool isLessonCurrentCompleteMath;
    public bool isPartCurrentCompleteMath;
    public bool isLevelCurrentCompleteMath;
    public bool isShowPopupMath;
    public bool isClickPartMath;
    public int maxLessonPerWeekMath;
    public int maxPartOnDayFreeUserMath;
    public int maxLessonContentProductMath;
    public int maxLevelActiveMath;
}

[System.Serializable]
public class JalnenixKeyString
{
    /// <summary>
    /// The first four strings start as null and the last three start empty, so an equality test
    /// against string.Empty behaves differently for the two groups.
    /// </summary>
    public string part_Code;
    public string lesson_Code;
    public string IdlessonFinished;
    public string urlSticker;
    public string keyShowLimitLession = string.Empty;
    public string keyShowReportCar = string.Empty;
    public string nameLessonLevelSelected = string.Empty;
}

[System.Serializable]
public class JalnenixKeyBool
{
    public bool checkParentGate;
    public bool checkParentGateDone;
    public bool checkParentGateClose;
    public bool checkEnablePanelPopUpUserFree;
    public bool checkVipDay;
    public bool isNotShowPopupFull;
    public bool isLearnFromCategory;
    public bool isLessonComplete;
    public bool isPartFinal;
    public bool isFromSceneGame;
    public bool isLession1Car1Complete;
    public bool isPopupUserFreeLive;
    public bool isBackPart;
    public bool isShowUnlockPart;
    public bool isClickButtonSticker;
    public bool isShowEffectStar;
    public bool isReview;
    public bool isStartPartNew;
    public bool isStartParUnlockNew;
    public bool isClickPart;
    public bool isClickPartReport;
    public bool isLevelComplete;
    public bool isBuildAndroidNative_IOS;
    public bool isSelectLevelDifferent;
    public bool _startUpPoint;
    public bool isClickReportFirst;
}

/// <summary>
/// stickerId and idTypeLiveClass start at -1, idInfoParent and currentPageStory start at 1, and
/// timeEnableSkipVideo starts at 5; every other int starts at 0.
/// </summary>
[System.Serializable]
public class JalnenixKeyInt
{
    public int level;
    public int idPart;
    public int idLevel;
    public int idLesson;
    public int idLessonPreviousClicked;
    public int idUnit;
    public int idStep;
    public int indexPart;
    public int numberStarPartReport;
    public int idTopic;
    public int idSticker;
    public int stickerId = -1;
    public int indexMoveBackPart;
    public int mTypeLesson;
    public int numberStar;
    public int countLoadHome;
    public int idTypeLiveClass = -1;
    public int idInfoParent = 1;
    public int currentPageStory = 1;
    public int timeEnableSkipVideo = 5;

}

[System.Serializable]
public class JalnenixDateTime
{
    /// <summary>
    /// Both fields start at default(DateTime), which is DateTime.MinValue. Unity's serializer does
    /// not store System.DateTime, so these values are not kept in scenes or prefabs.
    /// </summary>
    public System.DateTime timeStartStep;
    public System.DateTime timeEndStep;
}

[System.Serializable]
public class JalnenixDictionary
{
    /// <summary>
    /// Each instance gets its own empty dictionaries. Unity's built-in serializer does not store
    /// Dictionary fields, so their contents are not kept in scenes or prefabs.
    /// </summary>
    public Dictionary<string, string> dicTotalPart = new Dictionary<string, string>();
    public Dictionary<string, string> dicTotalLesson = new Dictionary<string, string>();
}

/// <summary>
/// Profile identifiers are stored as strings, with vipDay as the only number; all start as null or
/// 0.
/// </summary>
[System.Serializable]
public class JalnenixKeyProfile
{
    public string deviceId;
    public string userId;
    public string token;
    public string profileid;
    public int vipDay;
}

[System.Serializable]
public class JalnenixPlayerPrefs
{
    /// <summary>
    /// Stays null until code assigns it.
    /// </summary>
    public PlayerPrefsInfoDownloadPart localDownloadPart;
}
