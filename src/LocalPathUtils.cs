using System.IO;
using UnityEngine;

/// <summary>
/// Server addresses and local cache paths. The defaults point at the test server on this machine;
/// SplashController.SetURL and BuildNativeAndroid_IOS.SetURL overwrite them for other servers.
/// Each endpoint is mainURL plus its path (createAccount is under domainTH), and is built once
/// when the class is first used, so changing mainURL later does not move the endpoints.
/// </summary>
public static class LocalPathUtils
{
    public static string mainURL = "http://127.0.0.1:8085/api/";
    public static string domain = "http://127.0.0.1:8085";
    public static string domainTH = "http://127.0.0.1:8085/th/";
    /// <summary>
    /// Media host of the native Android/iOS build; server paths begin with "/", as for domain.
    /// </summary>
    public static string domainSollabex = "http://127.0.0.1:8085";

    public static string API_JSON_GAME = string.Concat(mainURL, "exerciseinfo");
    public static string API_LIST_LEVEL = string.Concat(mainURL, "product");
    public static string API_LIST_LEVEL_MATH = string.Concat(mainURL, "mathProduct");
    public static string API_LIST_UNIT = string.Concat(mainURL, "level");
    public static string API_LIST_PART = string.Concat(mainURL, "lesson");
    public static string API_LIST_PART_MATH = string.Concat(mainURL, "lesson");
    public static string API_LIST_UNIT_MATH = string.Concat(mainURL, "getCourseMathInfo");
    public static string API_LIST_GAME = string.Concat(mainURL, "part");
    public static string API_CREATE_NEW_USER = string.Concat(mainURL, "createNewUser");
    public static string API_UPDATE_USER_PHONE = string.Concat(mainURL, "updateUserPhone");
    public static string API_LOGIN_BY_USERNAME_PASSWORD = string.Concat(mainURL, "login");
    public static string API_LOGIN_OFFLINE_USER = string.Concat(mainURL, "loginOfflineUser");
    public static string API_LOGIN_BY_PHONE_NUMBERS = string.Concat(mainURL, "loginByPhone");
    public static string API_LOGIN_BY_ACTIVE_CODE = string.Concat(mainURL, "activeCode");
    public static string API_LIST_PACKAGE = string.Concat(mainURL, "package");
    public static string API_BUY_PACKAGE = string.Concat(mainURL, "orderPackage");
    public static string API_PROFILE_USER = string.Concat(mainURL, "profile/info");
    public static string API_UP_POINT = string.Concat(mainURL, "uppoint");
    public static string API_UP_POINT_MATH = string.Concat(mainURL, "upMathPartPoint");
    public static string API_UP_MP3_TEST = string.Concat(mainURL, "upmp3test");
    public static string API_UP_MP3 = string.Concat(mainURL, "upmp3");
    public static string API_CHECK_PHONE = string.Concat(mainURL, "checkPhone");
    public static string API_CHECK_PHONE_V2 = string.Concat(mainURL, "checkPhoneV2");
    public static string API_ACTIVE_CODE_UPDATE_INFO = string.Concat(mainURL, "activeCodeUpdateInfo");
    public static string API_VALIDATE_TOKEN = string.Concat(mainURL, "validateToken");
    public static string API_UPDATE_PROFILE_INFO = string.Concat(mainURL, "updateProfileInfo");
    public static string API_UPDATE_USER_INFO = string.Concat(mainURL, "updateUserInfo");
    public static string API_LESSON_REPORT = string.Concat(mainURL, "lessonreport");
    public static string API_GET_CONFIG = string.Concat(mainURL, "getConfig");
    public static string API_ADD_NOTIFY_TOKEN = string.Concat(mainURL, "user/addfirebasetoken");
    public static string API_GET_ALL_NOTIFY = string.Concat(mainURL, "notify/getall");
    public static string API_TOTAL_NOTIFY_UNREAD = string.Concat(mainURL, "notify/totalunread");
    public static string API_MARK_READ_NOTIFY = string.Concat(mainURL, "notify/markRead");
    public static string API_SAVE_LOG_REPORT = string.Concat(mainURL, "saveLogReport");
    public static string API_GET_IMAGE_SHARE = string.Concat(mainURL, "lastweekProfile");
    public static string API_GET_OTP = string.Concat(mainURL, "getOtp");
    public static string API_CHECK_OTP = string.Concat(mainURL, "checkOtp");
    public static string API_SOLLABEX_TH = string.Concat(domainTH, "service/offlineChannel/createAccount");
    public static string API_DYNAMICLINK_UP_POINT = string.Concat(mainURL, "dynamicUpPoint");
    public static string API_GET_LIST_DEVICE = string.Concat(mainURL, "getListDevice");
    public static string API_DELETE_DEVICE = string.Concat(mainURL, "deleteUserDevice");
    public static string API_GET_STICKER_TOPIC = string.Concat(mainURL, "getStickerTopics");
    public static string API_UPDATE_USER_SETTING = string.Concat(mainURL, "updateUserSetting");
    public static string API_GET_USER_SETTING = string.Concat(mainURL, "getUserSetting");
    public static string API_GET_LIVE_CLASS = string.Concat(mainURL, "liveClass/detail");
    public static string API_GET_LIST_INFO_LIVE_CLASS = string.Concat(mainURL, "liveClass/list");
    public static string API_UP_POINT_LIVE_CLASS = string.Concat(mainURL, "liveClass/upPoint");
    public static string API_GET_LIST_RANKING = string.Concat(mainURL, "liveClass/gameRanking");
    public static string API_GET_REACT_INFO = string.Concat(mainURL, "liveClass/reactInfo");
    public static string API_PUSH_REACT = string.Concat(mainURL, "liveClass/pushReact");
    public static string API_CATEGORY_LIST = string.Concat(mainURL, "category/list");
    public static string API_CATEGORY_LIST_BY_TYPE = string.Concat(mainURL, "category/detail");
    public static string API_CATEGORY_LIST_GAME_UNIT = string.Concat(mainURL, "category/unit/detail");
    public static string API_CATEGORY_UP_POINT = string.Concat(mainURL, "category/uppoint");
    public static string API_TET_UP_STICKER = string.Concat(mainURL, "luckyMoney/save");
    public static string API_TEACHER_COMMENT = string.Concat(mainURL, "endTerm/teacherComment");
    public static string API_LOGIN_BY_EMAIL_PASSWORD = string.Concat(mainURL, "loginByEmailPassword");
    public static string API_CHECK_EMAIL = string.Concat(mainURL, "checkEmail");
    public static string API_LOGIN_BY_EMAIL = string.Concat(mainURL, "loginByEmail");
    public static string API_AGE_CATEGORY = string.Concat(mainURL, "update/phoneAge");
    public static string API_YEAR_OF_PARENT = string.Concat(mainURL, "update/parentYear");
    public static string API_GET_LIST_INFO_LIVE_CLASS_V2 = string.Concat(mainURL, "liveClass/list");
    public static string API_BUY_PACKAGE_v2 = string.Concat(mainURL, "orderPackageStep2");
    public static string CATEGORY_V2 = string.Concat(mainURL, "categoryv2/list");
    // The homophone service (APIRequest.ApiGetTuDongAm); production has its own host (SplashController.SetURL).
    public static string API_WORDS_INFO = string.Concat(mainURL, "wordsInfo");
    public static string API_MARKET_GAMES = string.Concat(mainURL, "supermarketgame/list");
    public static string API_SAVE_TRACKING = string.Concat(mainURL, "saveTracking");

    /// <summary>
    /// A server media path made into a full URL under domain, for example "/media/q/1.mp3" gives
    /// domain + "/media/q/1.mp3". A value that is already a full URL, or is empty, is returned as it is.
    /// </summary>
    public static string GetURLString(this string path)
    {
        if (string.IsNullOrEmpty(path) || path.Contains("https://") || path.Contains("http://"))
        {
            return path;
        }

        return path.StartsWith("/") ? domain + path : domain + "/" + path;
    }

    /// <summary>
    /// A lesson's in-game video: persistentDataPath/VideoGame/{lesson}/{id}.mp4.
    /// </summary>
    public static string GetVideoInGame(string lesson, string id)
    {
        return string.Format("{0}/VideoGame/{1}/{2}.mp4", Application.persistentDataPath, lesson, id);
    }

    /// <summary>
    /// A question video, named after its server path alone, so questions that share a URL share
    /// one file: persistentDataPath/VideoGame + the path.
    /// </summary>
    public static string GetVideoInGameTT(string url)
    {
        string path = url.StartsWith("/") ? url : "/" + url;
        return string.Format("{0}/VideoGame{1}", Application.persistentDataPath, path);
    }

    /// <summary>
    /// A trial video, outside any lesson folder: persistentDataPath/{folder}/{id}.mp4 (folder
    /// "VideoGame1").
    /// </summary>
    public static string GetVideoTrial(string folder, string id)
    {
        return string.Format("{0}/{1}/{2}.mp4", Application.persistentDataPath, folder, id);
    }

    /// <summary>
    /// A speech clip: persistentDataPath/{folder}/{lesson}/{name}.mp3 (folder "AudioClip").
    /// </summary>
    public static string GetAudioGameSpeech(string folder, string lesson, string name)
    {
        return string.Format("{0}/{1}/{2}/{3}.mp3", Application.persistentDataPath, folder, lesson, name);
    }

    /// <summary>
    /// A lesson exercise's game bundle: persistentDataPath/GameData/{lesson}/{id}.
    /// </summary>
    public static string GetMiniGameData(string lesson, string id)
    {
        return string.Format("{0}/GameData/{1}/{2}", Application.persistentDataPath, lesson, id);
    }

    /// <summary>
    /// The folder of the category exercise files; CategoryDetailController deletes it as a whole.
    /// </summary>
    public static string GetCategoryDetailFolder()
    {
        return Path.Combine(Application.persistentDataPath, "CategoryDetail");
    }

    /// <summary>
    /// A category exercise file, without extension: a video gets ".mp4" added by the callers.
    /// </summary>
    public static string GetCategoryDetailItemData(string id)
    {
        return string.Format("{0}/{1}", GetCategoryDetailFolder(), id);
    }

    /// <summary>
    /// A supermarket game bundle: persistentDataPath/SupermarketGamesVersion{version}/{name}.
    /// </summary>
    public static string GetMarketGamesData(string version, string name)
    {
        return string.Format("{0}/SupermarketGamesVersion{1}/{2}", Application.persistentDataPath, version, name);
    }

    /// <summary>
    /// The avatar picked for a profile: persistentDataPath/{profileid}.png, the file EditForm.Save
    /// reads back.
    /// </summary>
    public static string GetTempImagePathForProfile(string profileid)
    {
        return string.Format("{0}/{1}.png", Application.persistentDataPath, profileid);
    }
}
