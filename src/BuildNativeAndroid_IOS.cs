/*
 * Sets up the live class on start: it can repoint every LocalPathUtils API endpoint at a test
 * server, then it opens the live class through the parent LiveClassController with the replay
 * flag. Helper methods wrap Android JNI calls on an intent and its extras. Each helper logs and
 * swallows any exception and returns a default. GetParameterFromUrl reads the page's query string
 * into the shared topic id, the profile id, the token and the replay flag that Start passes on.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;

using Newtonsoft.Json;
using Cysharp.Threading.Tasks;
using UnityEngine.Networking;

public class BuildNativeAndroid_IOS : MonoBehaviour
{
    /// <summary>
    /// When true at Start, SetURL overwrites the endpoint fields; when false they are left as they
    /// were.
    /// </summary>
    public bool isTestAPI;

    LiveClassController liveClassController;

    /// <summary>
    /// False means live, true means replay; it is set only from the status query parameter in
    /// GetParameterFromUrl.
    /// </summary>
    bool mIsReplay;

    void Start()
    {
        // Searches this object and its ancestors; if none has a LiveClassController, the call at
        // the end of Start throws.
        liveClassController = GetComponentInParent<LiveClassController>();

        Debug.Log("START");
        // Runs before OnClickLiveClass so the endpoint fields are already switched when the live
        // class is opened.
        SetURL();

        liveClassController.OnClickLiveClass(mIsReplay);
    }

    private void Awake()
    {
        // Unity calls Awake before Start, so this runs ahead of the URL setup and the live class
        // launch.
        getIntentData();
    }

    private bool getIntentData()
    {
        return false;
    }

    public bool CreatePushClass(AndroidJavaClass UnityPlayer)
    {
        return false;
    }

    /// <summary>
    /// Reads a string extra by key through JNI; on any exception the message is logged and an empty
    /// string is returned instead.
    /// </summary>
    private string GetProperty(AndroidJavaObject extras, string name)
    {
        string res = string.Empty;
        try
        {
            res = extras.Call<string>("getString", name);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        return res;
    }

    /// <summary>
    /// Returns the intent's extras bundle, or null if the JNI call throws, so callers must check
    /// for null.
    /// </summary>
    private AndroidJavaObject GetExtras(AndroidJavaObject intent)
    {
        AndroidJavaObject extras = null;
        try
        {
            extras = intent.Call<AndroidJavaObject>("getExtras");
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        return extras;
    }

    /// <summary>
    /// Uses hasExtra, so true only means an extra with this key exists, whatever its type; false
    /// also covers a failed call.
    /// </summary>
    private bool IsBool(AndroidJavaObject intent, string method)
    {
        bool result = false;
        try
        {
            result = intent.Call<bool>("hasExtra", method);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        return result;
    }

    private void SetURL()
    {
        if (isTestAPI)
        {
            // mainURL is set first because each endpoint below is built from it; its trailing
            // slash separates it from relative paths such as login.
            LocalPathUtils.mainURL = "https://kids-api.example/api/";
            LocalPathUtils.domain = "https://static-media.example";
            // Each format call just joins mainURL and a relative path, e.g. mainURL followed by
            // "exerciseinfo", so changing mainURL alone later does not update these fields.
            LocalPathUtils.API_JSON_GAME = string.Format("{0}{1}", LocalPathUtils.mainURL, "exerciseinfo");
            LocalPathUtils.API_LIST_LEVEL = string.Format("{0}{1}", LocalPathUtils.mainURL, "product");
            LocalPathUtils.API_LIST_UNIT = string.Format("{0}{1}", LocalPathUtils.mainURL, "level");
            LocalPathUtils.API_LIST_PART = string.Format("{0}{1}", LocalPathUtils.mainURL, "lesson");
            LocalPathUtils.API_LIST_GAME = string.Format("{0}{1}", LocalPathUtils.mainURL, "part");
            LocalPathUtils.API_CREATE_NEW_USER = string.Format("{0}{1}", LocalPathUtils.mainURL, "createNewUser");
            LocalPathUtils.API_UPDATE_USER_PHONE = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateUserPhone");
            LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD = string.Format("{0}{1}", LocalPathUtils.mainURL, "login");
            LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS = string.Format("{0}{1}", LocalPathUtils.mainURL, "loginByPhone");
            LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE = string.Format("{0}{1}", LocalPathUtils.mainURL, "activeCode");
            LocalPathUtils.API_LIST_PACKAGE = string.Format("{0}{1}", LocalPathUtils.mainURL, "package");
            LocalPathUtils.API_BUY_PACKAGE = string.Format("{0}{1}", LocalPathUtils.mainURL, "orderPackage");
            LocalPathUtils.API_PROFILE_USER = string.Format("{0}{1}", LocalPathUtils.mainURL, "profile/info");
            LocalPathUtils.API_UP_POINT = string.Format("{0}{1}", LocalPathUtils.mainURL, "uppoint");
            LocalPathUtils.API_UP_MP3_TEST = string.Format("{0}{1}", LocalPathUtils.mainURL, "upmp3test");
            LocalPathUtils.API_UP_MP3 = string.Format("{0}{1}", LocalPathUtils.mainURL, "upmp3");
            LocalPathUtils.API_CHECK_PHONE = string.Format("{0}{1}", LocalPathUtils.mainURL, "checkPhone");
            LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "activeCodeUpdateInfo");
            LocalPathUtils.API_VALIDATE_TOKEN = string.Format("{0}{1}", LocalPathUtils.mainURL, "validateToken");
            LocalPathUtils.API_UPDATE_PROFILE_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateProfileInfo");
            LocalPathUtils.API_UPDATE_USER_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateUserInfo");
            LocalPathUtils.API_LESSON_REPORT = string.Format("{0}{1}", LocalPathUtils.mainURL, "lesson/report");
            LocalPathUtils.API_GET_CONFIG = string.Format("{0}{1}", LocalPathUtils.mainURL, "getConfig");
            LocalPathUtils.API_ADD_NOTIFY_TOKEN = string.Format("{0}{1}", LocalPathUtils.mainURL, "user/addfirebasetoken");
            LocalPathUtils.API_GET_ALL_NOTIFY = string.Format("{0}{1}", LocalPathUtils.mainURL, "notify/getall");
            LocalPathUtils.API_TOTAL_NOTIFY_UNREAD = string.Format("{0}{1}", LocalPathUtils.mainURL, "notify/totalunread");
            LocalPathUtils.API_MARK_READ_NOTIFY = string.Format("{0}{1}", LocalPathUtils.mainURL, "notify/markRead");
            LocalPathUtils.API_SAVE_LOG_REPORT = string.Format("{0}{1}", LocalPathUtils.mainURL, "saveLogReport");
            LocalPathUtils.API_GET_IMAGE_SHARE = string.Format("{0}{1}", LocalPathUtils.mainURL, "lastweekProfile");
            LocalPathUtils.API_GET_OTP = string.Format("{0}{1}", LocalPathUtils.mainURL, "getOtp");
            LocalPathUtils.API_CHECK_OTP = string.Format("{0}{1}", LocalPathUtils.mainURL, "checkOtp");
            // This endpoint is a fixed absolute address and does not depend on mainURL.
            LocalPathUtils.API_SOLLABEX_TH = string.Format("{0}", "https://offline-channel.example/service/offlineChannel/createAccount");
            LocalPathUtils.API_DYNAMICLINK_UP_POINT = string.Format("{0}{1}", LocalPathUtils.mainURL, "dynamicUpPoint");
            LocalPathUtils.API_GET_LIST_DEVICE = string.Format("{0}{1}", LocalPathUtils.mainURL, "getListDevice");
            LocalPathUtils.API_DELETE_DEVICE = string.Format("{0}{1}", LocalPathUtils.mainURL, "deleteUserDevice");
            LocalPathUtils.API_GET_STICKER_TOPIC = string.Format("{0}{1}", LocalPathUtils.mainURL, "getStickerTopics");
            LocalPathUtils.API_UPDATE_USER_SETTING = string.Format("{0}{1}", LocalPathUtils.mainURL, "updateUserSetting");
            LocalPathUtils.API_GET_USER_SETTING = string.Format("{0}{1}", LocalPathUtils.mainURL, "getUserSetting");
            LocalPathUtils.API_GET_LIVE_CLASS = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/detail");
            LocalPathUtils.API_GET_LIST_INFO_LIVE_CLASS = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/list");
            LocalPathUtils.API_UP_POINT_LIVE_CLASS = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/upPoint");
            LocalPathUtils.API_GET_LIST_RANKING = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/gameRanking");
            LocalPathUtils.API_GET_REACT_INFO = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/reactInfo");
            LocalPathUtils.API_PUSH_REACT = string.Format("{0}{1}", LocalPathUtils.mainURL, "liveClass/pushReact");
            LocalPathUtils.API_TET_UP_STICKER = string.Format("{0}{1}", LocalPathUtils.mainURL, "luckyMoney/save");
        }
        // Logs whichever mainURL is in effect, test or otherwise.
        Debug.Log("MAIN URL API:" + LocalPathUtils.mainURL);
    }

    /// <summary>
    /// Parses Application.absoluteURL; with no '?' nothing is read, and any text after a second '?'
    /// is ignored.
    /// </summary>
    private void GetParameterFromUrl()
    {
        string[] arrStr = Application.absoluteURL.Split('?');
        if (arrStr.Length > 1)
        {
            // Keys are matched with Contains and removed with Replace, so values are taken raw,
            // with no URL decoding.
            string[] stemp2 = arrStr[1].Split('&');
            foreach (string item in stemp2)
            {
                // The token value is masked in the log; every other pair is printed as is.
                Debug.Log("url item: " + (item.Contains("token=") ? "token=***" : item));

                // Branches are tried in this order, and an item goes only to the first key it
                // contains.
                if (item.Contains("exercise_id="))
                {
                    // Replace removes every occurrence of the key text, e.g. "exercise_id=42"
                    // gives "42".
                    LiveClassController.mIdTopicLiveClass = item.Replace("exercise_id=", "");
                }
                else if (item.Contains("username="))
                {
                    DataManager.Instance.jalnenixKeyProfile.profileid = item.Replace("username=", "");
                }
                else if (item.Contains("token="))
                {
                    DataManager.Instance.jalnenixKeyProfile.token = item.Replace("token=", "");
                }
                else if (item.Contains("status="))
                {
                    // Only the exact value "1" means live: "status=1" sets mIsReplay false, while
                    // "status=0" or an empty value sets it true.
                    if (item.Replace("status=", "") == "1")
                    {
                        mIsReplay = false;
                    }
                    else
                    {
                        mIsReplay = true;
                    }
                }
            }
        }
    }
}
