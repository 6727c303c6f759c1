/*
 * Drives the start screen: copies the profile id and token from a second pair of PlayerPrefs keys
 * into the DataInfo keys, sizes the window, resets session state, sets API endpoints for the
 * configured server, then fetches the remote config. A successful fetch sets the UI language and
 * leads to a token check; a valid token shows the banner and opens Home once isDoneBanner is true,
 * while a missing or rejected token opens FirstScene. A lost connection or failed fetch shows a
 * dialog whose retry restarts the config step. The waiting indicator is hidden on fetch failure or
 * once the next scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Cysharp.Threading.Tasks;
using Lean.Localization;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{
    public GameObject PanelBanner;
    public Transform CanvasTranform;
    /// <summary>
    /// Static, so it keeps its value across scene loads; Demo waits on it before opening Home, and
    /// if it is already true the wait ends at once.
    /// </summary>
    public static bool isDoneBanner = false;

    bool isTestAPI = false;
    /// <summary>
    /// Incremented on each failed config fetch.
    /// </summary>
    int counterCallAPI = 0;

    private void Awake() {
        CheckKeyProfileIdAndToken();
        // Windowed size with a 9:16 aspect taken from the display height, using integer math: a
        // 1080-pixel-high display gives 1080*9/16 = 607 wide.
        Screen.SetResolution((Display.main.systemHeight * 9) / (16), Display.main.systemHeight, false);
    }

    /// <summary>
    /// Runs on every launch, since the source keys are never deleted. The id is copied only when
    /// positive and the token only when non-empty; otherwise the existing DataInfo value is kept.
    /// </summary>
    private void CheckKeyProfileIdAndToken() {
        Debug.Log("Method check playerPrefs");
        if (PlayerPrefs.HasKey("jalnenixKeyProfile.profileid")) {
            int old_profileid = PlayerPrefs.GetInt("jalnenixKeyProfile.profileid", -1);
            Debug.Log("profileid get old: " + old_profileid);
            if (old_profileid > 0) {
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, old_profileid);
                Debug.Log("DataInfo.KEY_PROFILE_ID: " + PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            }
       }

        if (PlayerPrefs.HasKey("jalnenixKeyProfile.token")) {
            string old_token = PlayerPrefs.GetString("jalnenixKeyProfile.token", "");
            // Logs only whether a token exists, not its value.
            Debug.Log("token get old: " + !string.IsNullOrEmpty(old_token));
            if (!string.IsNullOrEmpty(old_token)) {
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, old_token);
                Debug.Log("DataInfo.KEY_TOKEN: " + !string.IsNullOrEmpty(PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "")));
            }
        }
    }

    /// <summary>
    /// SetURL runs before GetDataConfig is started, so the endpoints are set before this class
    /// sends any request. Lesson and video-call state is cleared to nulls and a -1 score.
    /// </summary>
    void Start()
    {
        SetLanguageOnStart();
        SetURL();
        VideoCallData.levelId = null;
        VideoCallData.lessonId = null;
        VideoCallData.keyLesson = null;
        VideoCallData.tempScore = -1;

        SplashSceneVariables.loadedTimes = true;
        GetDataConfig().Forget();

        PlayerPrefs.SetString(DataInfo.SHOW_ANIM_BOX_NEW_HOME, DataInfo.NO);
    }

    /// <summary>
    /// Only E_SERVER_PRO rewrites the endpoints. For any other server, LocalPathUtils keeps whatever
    /// values it already holds.
    /// </summary>
    void SetURL()
    {
        if(AppConfig.GetInstance().mServer == EServerDefine.E_SERVER_PRO)
        {            
            // mainURL and domainTH are assigned first because every endpoint below is built by
            // appending a relative path to one of them; API_WORDS_INFO alone is a full address.
            LocalPathUtils.mainURL = "https://api.service.example/api/";
            LocalPathUtils.domain = "https://static.service.example";
            LocalPathUtils.domainTH = "https://partner.example/";
            LocalPathUtils.API_JSON_GAME = string.Concat(LocalPathUtils.mainURL, "exerciseinfo");
            LocalPathUtils.API_LIST_LEVEL = string.Concat(LocalPathUtils.mainURL, "product");
            LocalPathUtils.API_LIST_LEVEL_MATH = string.Concat(LocalPathUtils.mainURL, "mathProduct");
            LocalPathUtils.API_LIST_UNIT = string.Concat(LocalPathUtils.mainURL, "level");
            LocalPathUtils.API_LIST_PART = string.Concat(LocalPathUtils.mainURL, "lesson");
            // API_LIST_PART and API_LIST_PART_MATH resolve to the same endpoint, as do the two
            // live-class list entries.
            LocalPathUtils.API_LIST_PART_MATH = string.Concat(LocalPathUtils.mainURL, "lesson");
            LocalPathUtils.API_LIST_UNIT_MATH = string.Concat(LocalPathUtils.mainURL, "getCourseMathInfo");
            LocalPathUtils.API_LIST_GAME = string.Concat(LocalPathUtils.mainURL, "part");
            LocalPathUtils.API_CREATE_NEW_USER = string.Concat(LocalPathUtils.mainURL, "createNewUser");
            LocalPathUtils.API_UPDATE_USER_PHONE = string.Concat(LocalPathUtils.mainURL, "updateUserPhone");
            LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD = string.Concat(LocalPathUtils.mainURL, "login");
            LocalPathUtils.API_LOGIN_OFFLINE_USER = string.Concat(LocalPathUtils.mainURL, "loginOfflineUser");
            LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS = string.Concat(LocalPathUtils.mainURL, "loginByPhone");
            LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE = string.Concat(LocalPathUtils.mainURL, "activeCode");
            LocalPathUtils.API_LIST_PACKAGE = string.Concat(LocalPathUtils.mainURL, "package");
            LocalPathUtils.API_BUY_PACKAGE = string.Concat(LocalPathUtils.mainURL, "orderPackage");
            LocalPathUtils.API_PROFILE_USER = string.Concat(LocalPathUtils.mainURL, "profile/info");
            LocalPathUtils.API_UP_POINT = string.Concat(LocalPathUtils.mainURL, "uppoint");
            LocalPathUtils.API_UP_POINT_MATH = string.Concat(LocalPathUtils.mainURL, "upMathPartPoint");
            LocalPathUtils.API_UP_MP3_TEST = string.Concat(LocalPathUtils.mainURL, "upmp3test");
            LocalPathUtils.API_UP_MP3 = string.Concat(LocalPathUtils.mainURL, "upmp3");
            LocalPathUtils.API_CHECK_PHONE = string.Concat(LocalPathUtils.mainURL, "checkPhone");
            LocalPathUtils.API_CHECK_PHONE_V2 = string.Concat(LocalPathUtils.mainURL, "checkPhoneV2");
            LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO = string.Concat(LocalPathUtils.mainURL, "activeCodeUpdateInfo");
            LocalPathUtils.API_VALIDATE_TOKEN = string.Concat(LocalPathUtils.mainURL, "validateToken");
            LocalPathUtils.API_UPDATE_PROFILE_INFO = string.Concat(LocalPathUtils.mainURL, "updateProfileInfo");
            LocalPathUtils.API_UPDATE_USER_INFO = string.Concat(LocalPathUtils.mainURL, "updateUserInfo");
            LocalPathUtils.API_LESSON_REPORT = string.Concat(LocalPathUtils.mainURL, "lessonreport");
            LocalPathUtils.API_GET_CONFIG = string.Concat(LocalPathUtils.mainURL, "getConfig");
            LocalPathUtils.API_ADD_NOTIFY_TOKEN = string.Concat(LocalPathUtils.mainURL, "user/addfirebasetoken");
            LocalPathUtils.API_GET_ALL_NOTIFY = string.Concat(LocalPathUtils.mainURL, "notify/getall");
            LocalPathUtils.API_TOTAL_NOTIFY_UNREAD = string.Concat(LocalPathUtils.mainURL, "notify/totalunread");
            LocalPathUtils.API_MARK_READ_NOTIFY = string.Concat(LocalPathUtils.mainURL, "notify/markRead");
            LocalPathUtils.API_SAVE_LOG_REPORT = string.Concat(LocalPathUtils.mainURL, "saveLogReport");
            LocalPathUtils.API_GET_IMAGE_SHARE = string.Concat(LocalPathUtils.mainURL, "lastweekProfile");
            LocalPathUtils.API_GET_OTP = string.Concat(LocalPathUtils.mainURL, "getOtp");
            LocalPathUtils.API_CHECK_OTP = string.Concat(LocalPathUtils.mainURL, "checkOtp");
            LocalPathUtils.API_SOLLABEX_TH = string.Concat(LocalPathUtils.domainTH, "service/offlineChannel/createAccount");
            LocalPathUtils.API_DYNAMICLINK_UP_POINT = string.Concat(LocalPathUtils.mainURL, "dynamicUpPoint");
            LocalPathUtils.API_GET_LIST_DEVICE = string.Concat(LocalPathUtils.mainURL, "getListDevice");
            LocalPathUtils.API_DELETE_DEVICE = string.Concat(LocalPathUtils.mainURL, "deleteUserDevice");
            LocalPathUtils.API_GET_STICKER_TOPIC = string.Concat(LocalPathUtils.mainURL, "getStickerTopics");
            LocalPathUtils.API_UPDATE_USER_SETTING = string.Concat(LocalPathUtils.mainURL, "updateUserSetting");
            LocalPathUtils.API_GET_USER_SETTING = string.Concat(LocalPathUtils.mainURL, "getUserSetting");
            LocalPathUtils.API_GET_LIVE_CLASS = string.Concat(LocalPathUtils.mainURL, "liveClass/detail");
            LocalPathUtils.API_GET_LIST_INFO_LIVE_CLASS = string.Concat(LocalPathUtils.mainURL, "liveClass/list");
            LocalPathUtils.API_UP_POINT_LIVE_CLASS = string.Concat(LocalPathUtils.mainURL, "liveClass/upPoint");
            LocalPathUtils.API_GET_LIST_RANKING = string.Concat(LocalPathUtils.mainURL, "liveClass/gameRanking");
            LocalPathUtils.API_GET_REACT_INFO = string.Concat(LocalPathUtils.mainURL, "liveClass/reactInfo");
            LocalPathUtils.API_PUSH_REACT = string.Concat(LocalPathUtils.mainURL, "liveClass/pushReact");
            LocalPathUtils.API_CATEGORY_LIST = string.Concat(LocalPathUtils.mainURL, "category/list");
            LocalPathUtils.API_CATEGORY_LIST_BY_TYPE = string.Concat(LocalPathUtils.mainURL, "category/detail");
            LocalPathUtils.API_CATEGORY_LIST_GAME_UNIT = string.Concat(LocalPathUtils.mainURL, "category/unit/detail");
            LocalPathUtils.API_CATEGORY_UP_POINT = string.Concat(LocalPathUtils.mainURL, "category/uppoint");
            LocalPathUtils.API_TET_UP_STICKER = string.Concat(LocalPathUtils.mainURL, "luckyMoney/save");
            LocalPathUtils.API_TEACHER_COMMENT = string.Concat(LocalPathUtils.mainURL, "endTerm/teacherComment");
            LocalPathUtils.API_LOGIN_BY_EMAIL_PASSWORD = string.Concat(LocalPathUtils.mainURL, "loginByEmailPassword");
            LocalPathUtils.API_CHECK_EMAIL = string.Concat(LocalPathUtils.mainURL, "checkEmail");
            LocalPathUtils.API_LOGIN_BY_EMAIL = string.Concat(LocalPathUtils.mainURL, "loginByEmail");
            LocalPathUtils.API_AGE_CATEGORY = string.Concat(LocalPathUtils.mainURL, "update/phoneAge");
            LocalPathUtils.API_YEAR_OF_PARENT = string.Concat(LocalPathUtils.mainURL, "update/parentYear");
            LocalPathUtils.API_GET_LIST_INFO_LIVE_CLASS_V2 = string.Concat(LocalPathUtils.mainURL, "liveClass/list");

            LocalPathUtils.API_BUY_PACKAGE_v2 = string.Concat(LocalPathUtils.mainURL, "orderPackageStep2");
            LocalPathUtils.CATEGORY_V2 = string.Concat(LocalPathUtils.mainURL, "categoryv2/list");
            LocalPathUtils.API_WORDS_INFO = "https://api.learning-service.example/api/wordsInfo";

            LocalPathUtils.API_MARKET_GAMES = string.Concat(LocalPathUtils.mainURL, "supermarketgame/list");
            LocalPathUtils.API_SAVE_TRACKING = string.Concat(LocalPathUtils.mainURL, "saveTracking");

        }

        // Logged for every server, so for any server other than E_SERVER_PRO it shows the value
        // LocalPathUtils already held.
        Debug.Log("MAIN URL API:" + LocalPathUtils.mainURL);
    }

    /// <summary>
    /// Waits half a second of scaled Update time before checking the network. With no connection it
    /// shows the retry dialog and stops; otherwise it shows the waiting indicator and sends the
    /// device id, the saved Gender and Sub_UnSub values ("0" when unset) and the platform name,
    /// then passes the result to CallbackGetConfig.
    /// </summary>
    async UniTaskVoid GetDataConfig() {
        await UniTask.Delay(TimeSpan.FromSeconds(.5f), false, PlayerLoopTiming.Update);
        if(!CheckInternetConnection.CheckConnectionNow())
        {
            PopupNetworkingWarning();
            return;
        }

        WaitingCycle.WaitingForResponse();
        bool callback = await APIRequest.instance.TaskGetConfig(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("Gender", "0"),
         PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString());
        CallbackGetConfig(callback);
    }

    /// <summary>
    /// On success the language follows this rule: with no saved choice the config decides; with
    /// enable 0 English replaces any saved choice; otherwise the saved choice is used. For example,
    /// saved "Thai" with enable 2 gives Thai, and saved "Thai" with enable 0 gives English.
    /// </summary>
    private void CallbackGetConfig(bool callback) {
        if (callback) {
             if (FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, "").Equals("")) {
                 SetLanguageByConfig();
             } else if (APIRequest.instance.dataConfig.data.enable == 0) {
                 LeanLocalization.CurrentLanguage = "English";
             } else {
                 LeanLocalization.CurrentLanguage = FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, "");
             }

            CheckExistUser().Forget();
        } else {
            counterCallAPI++;
            // Hidden here; a retry from the dialog shows it again in GetDataConfig.
            WaitingCycle.HideCycle();
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Reads the user id key, not the profile id key copied in Awake. The server is asked only with
    /// an id of 0 or more and a non-empty token; otherwise FirstScene opens without a request.
    /// </summary>
    async UniTaskVoid CheckExistUser()
    {
        int user_id = UnityEngine.PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = UnityEngine.PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        Debug.Log("ValidateToken userId: " + user_id);
        Debug.Log("ValidateToken token: " + !string.IsNullOrEmpty(token));
        if((user_id >= 0) && (!string.IsNullOrEmpty(token)))
        {
            bool response = await APIRequest.instance.TaskValidateToken(user_id, token);
            AfterRequest(response);
        }
        else
        {
            Debug.Log("Switch scene failed!");
            StartCoroutine(GoToScene("FirstScene"));
        }
    }

    /// <summary>
    /// A valid token leads to the banner and Home; a false reply from the server sends the user to
    /// FirstScene.
    /// </summary>
    void AfterRequest(bool res)
    {
        if(res)
        {
            Debug.Log("Validate user success!");
            StartCoroutine(Demo());
        }
        else
        {
            Debug.Log("Validate user failed!");
            StartCoroutine(GoToScene("FirstScene"));
        }
    }
    /// <summary>
    /// Waits one frame before starting the async load; the completion handler hides the waiting
    /// indicator once the new scene is loaded.
    /// </summary>
    IEnumerator GoToScene(string sceneName)
    {
        yield return null;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        asyncLoad.completed += LoadSceneCompleted;
    }
    /// <summary>
    /// Home opens only after isDoneBanner becomes true; until then the splash stays on the banner.
    /// </summary>
    IEnumerator Demo()
    {
        GameObject banner = Instantiate(PanelBanner, CanvasTranform);
        yield return new WaitUntil(() => isDoneBanner == true);
        StartCoroutine(GoToScene("Home"));
    }
    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }
    /// <summary>
    /// Starts unloading assets that are no longer referenced and logs when that finishes.
    /// </summary>
    void Test()
    {
        AsyncOperation unloadOperation = Resources.UnloadUnusedAssets();
        unloadOperation.completed += (AsyncOperation operation) => { 
            Debug.Log("Unload unused assets done!"); 
        };
    }
    /// <summary>
    /// Matches the AsyncOperation.completed signature, so it can be attached to an unload
    /// operation.
    /// </summary>
    void UnLoadResourcesDone(AsyncOperation asyncOperation)
    {
        Debug.Log("Unload unused assets done!");
    }

    /// <summary>
    /// An OK-only dialog with a localized title, message and retry label; its final callback
    /// restarts GetDataConfig, so each press repeats the connection check and the config request.
    /// </summary>
    private void PopupNetworkingWarning()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/retryConnection"), LeanLocalization.GetTranslationText("common/retry"), "", "", PopupManager.DialogType.OkDialog, null, () =>
        {
            GetDataConfig().Forget();
        });
    }

    /// <summary>
    /// Runs before the config arrives: any current language other than the five listed falls back
    /// to English, and the comparisons are exact and case-sensitive.
    /// </summary>
    private void SetLanguageOnStart() {
        string lang = LeanLocalization.CurrentLanguage;
        Debug.Log(lang);
        if (!lang.Equals("Vietnamese") && !lang.Equals("English") && !lang.Equals("Thai")
            && !lang.Equals("Portuguese") && !lang.Equals("Spanish")) {
            LeanLocalization.CurrentLanguage = "English";
        }
    }

    /// <summary>
    /// Maps the config's enable code to a language: 0 English, 1 Vietnamese, 2 Thai, 3 Portuguese,
    /// 4 Spanish, 6 Indonesian; 5 and any other value fall to the default, Vietnamese.
    /// </summary>
    private void SetLanguageByConfig() {
        int enable = APIRequest.instance.dataConfig.data.enable;
        switch(enable) {
            case 0:
                LeanLocalization.CurrentLanguage = "English";
                break;
            case 1:
                LeanLocalization.CurrentLanguage = "Vietnamese";
                break;
            case 2:
                LeanLocalization.CurrentLanguage = "Thai";
                break;
            case 3:
                LeanLocalization.CurrentLanguage = "Portuguese";
                break;
            case 4:
                LeanLocalization.CurrentLanguage = "Spanish";
                break;
            case 6:
                LeanLocalization.CurrentLanguage = "Indonesian";
                break;
            default:
                LeanLocalization.CurrentLanguage = "Vietnamese";
                break;
        }
    }
}
