/*
 * A single persistent MonoBehaviour wraps the app's HTTP endpoints. Most request methods build a
 * UnityWebRequest POST with an empty form, carry every parameter in request headers, parse the
 * JSON reply with Newtonsoft.Json into a public field, and report the outcome through a callback
 * or a UniTask<bool>. Start gathers device details once, and many requests copy them into headers,
 * so those calls depend on Start having run. On a success code, login-style calls parse a UserInfo
 * and save the user id, first profile id and first token to PlayerPrefs, several of them after
 * wiping all prefs. Part and game lookups share dicData and the static LessonAndPartIdentity
 * lists: part listings seed status entries, game listings fill in their step ids and game data,
 * and the video download reads the dicData entries that ApiGetGameInfo writes.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Lean.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using StaticConfig;
using LearningReport;

#endregion

/// <summary>
/// Lives for the whole app through Awake's singleton setup, and other code reaches it through
/// APIRequest.instance. Most calls report only success or failure and leave the parsed reply in one
/// of the public fields, so a caller reads that field inside or right after the callback, before
/// another call to the same endpoint replaces it.
/// </summary>
public class APIRequest : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first Awake that runs; later copies leave it pointing at that first
    /// component.
    /// </summary>
    public static APIRequest instance;
    public static string source_banner;

    /// <summary>
    /// Filled in Start by GetDeviceID. It holds an empty string when the platform has no unique
    /// identifier, and calls that copy it into a deviceid header then send that empty value.
    /// </summary>
    [HideInInspector]
    public string deviceID;

    /// <summary>
    /// Device name after RegexInvalidCharacter has removed everything but ASCII letters and digits,
    /// so only those characters reach the deviceName headers.
    /// </summary>
    [HideInInspector]
    public string deviceName;

    [HideInInspector]
    public string deviceModel;

    /// <summary>
    /// SystemInfo.systemMemorySize turned into text; Unity reports that size in megabytes.
    /// </summary>
    [HideInInspector]
    public string ramdevice;

    /// <summary>
    /// Resolution.ToString of the screen's current resolution, sent unchanged in screenSize
    /// headers.
    /// </summary>
    [HideInInspector]
    public string screenSize;

    [HideInInspector]
    public string openGL_ES_Versions;

    [HideInInspector]
    public string osSystem;

    /// <summary>
    /// Each result field from here down holds the last parsed reply of one endpoint. A new
    /// successful call replaces the field, and most calls create a fresh object first, so a reader
    /// should not keep a reference and expect it to update.
    /// </summary>
    public DataHome dataHome;
    public DataUnit dataUnit;
    public DataPart dataPart;
    public DataConfig dataConfig;
    public DataPackage dataPackage;
    public BuyPackage buyPackage;
    public DataPartDetail dataListGame;
    public ProfileUser profileUser;
    public DataShareImage dataShareImage;
    public LessonReport lessonReport;
    public TeacherComment teacherComment;
    public DataListDevice dataListDevice;
    public List<DataListStickerTopic> dataListStickerTopic;
    public DataGetUserSeting dataGetUserSeting;
    public DataGameLiveClass dataGameLiveClass;
    public DataListInfoLiveClass dataListInfoLiveClass;
    public RankingLiveClass rankingLiveClass;
    public ReactInfo reactInfo;
    /// <summary>
    /// Game data keyed by id as a decimal string: exercise 516 is stored under "516".
    /// ApiGetGameInfo, TaskGetListGame, TaskGetListGameNgam and ApiGetLiveClass write to it, and
    /// LoadVideoPlayer reads it. The first ApiGetGameInfo overload only adds missing keys, while
    /// the other writers overwrite existing ones.
    /// </summary>
    public Dictionary<string, Data> dicData = new Dictionary<string, Data>();
    public UserInfo userInfo;
    public UpPoint upPoint;
    public ProfileData profileData;
    public UserData userData;
    /// <summary>
    /// Only ApiGetTuDongAm fills this, and that coroutine has no callback, so a reader has to wait
    /// for it to finish before using the dictionary.
    /// </summary>
    public TuDongAm jsonTuDongAm;
    public List<DataBanner> dataBanner = new List<DataBanner>();

    /// <summary>
    /// ApiGetAllNotifies replaces this on every non-error reply. It is an empty list when the body
    /// did not parse.
    /// </summary>
    public List<NotifyData> notifyDatas;

    /// <summary>
    /// Starts at -1 and changes only when ApiTotalNotifyUnread gets a reply, so -1 means no count
    /// has arrived yet.
    /// </summary>
    [HideInInspector]
    public int notifyCounter = -1;

    public DataCategories dataCategories;
    public CategoryListByType categoryDataList;
    public CategoryListGame categoryListGame;
    public DataUnitMath dataUnitMath;
    public DataPartMath dataPartMath;
    public DataLevelMath dataLevelMath;
    public int CategoryExerciseID { get; set; }
    public string CategoryURL { get; set; }

    /// <summary>
    /// Start resets this to false; nothing else in this class writes it.
    /// </summary>
    public bool isShowPanelThanhToan;

    /// <summary>
    /// Set to true when the server refuses a token in ApiValidateToken or TaskValidateToken. A
    /// transport failure does not set it, and nothing in this class sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool isFailedValidateToken;

    /// <summary>
    /// Time the app last lost focus. It stays null until the first loss, so a focus gain before any
    /// loss does nothing.
    /// </summary>
    DateTime? lastMinimize;

    /// <summary>
    /// Keeps one APIRequest across scenes. The first component to wake becomes instance and its
    /// GameObject survives scene loads; any later component is removed.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Keeps this object, its cached result fields and dicData alive across scene loads,
            // including the splash reload that OnApplicationFocus starts after a long absence.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroy(this) removes only this component. A duplicate's GameObject stays in its
            // scene, while instance keeps pointing at the first component.
            Destroy( this);
        }
    }

    /// <summary>
    /// Collects device details once on the surviving instance. Later requests copy these fields
    /// into headers, so a call started before Start has run sends the fields' unset values.
    /// </summary>
    private void Start()
    {
        // With multi-touch off, Unity reports only one touch at a time across the whole app.
        Input.multiTouchEnabled = false;
        isShowPanelThanhToan = false;
        deviceID = GetDeviceID();
        // Example: a device named "My Phone-7" is stored as "MyPhone7".
        deviceName = RegexInvalidCharacter(SystemInfo.deviceName);
        deviceModel = SystemInfo.deviceModel;
        ramdevice = SystemInfo.systemMemorySize.ToString();
        screenSize = Screen.currentResolution.ToString();
        openGL_ES_Versions = SystemInfo.graphicsDeviceVersion;
        osSystem = SystemInfo.operatingSystem;
        Debug.Log("deviceName:" + deviceName + "/tDeviceModel:" + deviceModel +
                                "/tRamDevice" + ramdevice +
                                "/tscreenSize" + screenSize +
                                "/tOpenGL_ES" + openGL_ES_Versions +
                                "/tOsSystem" + osSystem);
    }

    /// <summary>
    /// Removes every character outside 0-9, a-z and A-Z, including spaces, punctuation and accented
    /// letters. A name made only of such characters becomes the empty string.
    /// </summary>
    private string RegexInvalidCharacter(string value)
    {
        //not contain english letters & numbers
        return Regex.Replace(value, @"[^0-9a-zA-Z]", "");
    }

    /// <summary>
    /// Reloads the app through the splash flow when it regains focus after a long time in the
    /// background. Losing focus only records the time; the check runs on the next focus gain.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus == false)
        {
            lastMinimize = DateTime.Now;
        }
        else
        {
            if (lastMinimize.HasValue)
            {
                TimeSpan timeSpan = DateTime.Now.Subtract(lastMinimize.Value);
                // 7200 seconds is two hours. Example: losing focus at 10:00 and returning at 12:01
                // gives 7260 seconds and triggers the reload, while returning at 11:59 gives 7140
                // and does nothing. lastMinimize is not cleared afterwards, but the next loss of
                // focus overwrites it.
                if (timeSpan.TotalSeconds > 7200)
                {
                    // The three DemoSendNotify order flags are set to false before the scene
                    // changes, so the reloaded flow starts with all of them off.
                    DemoSendNotify.instance.orderType_1 = false;
                    DemoSendNotify.instance.orderType_2 = false;
                    DemoSendNotify.instance.orderType_3 = false;
                    // In LandscapeLeft the reload goes through the loading scene with
                    // "SplashScene" queued as its next scene; any other orientation loads the
                    // splash scene directly.
                    if (Screen.orientation == ScreenOrientation.LandscapeLeft)
                    {
                        ShowLoadingController.nextScene = "SplashScene";
                        Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
                    }
                    else
                    {
                        Define.loadScene(Define.SCENE_SPLASH);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Has the same Action&lt;bool, int, string&gt; shape as ApiGetGameInfo's callback, so it can
    /// be passed straight to it. On success it starts the video download for that exercise; on
    /// failure it does nothing.
    /// </summary>
    public void CallbackApiGetGameInfo(bool callback, int exerciseid, string urlVideo)
    {
        if (callback)
        {
            StartCoroutine(LoadVideoPlayer(exerciseid.ToString(), urlVideo));
        }
    }

    /// <summary>
    /// Downloads a trial video to disk only for exercise ids 516, 517, 518 and 519; any other id
    /// ends the coroutine at once. It reads dicData[exerciseid], so ApiGetGameInfo must have stored
    /// that id first, and it does so before calling its callback.
    /// </summary>
    private IEnumerator LoadVideoPlayer(string exerciseid, string urlVideo)
    {
        if (exerciseid == "516" || exerciseid == "517" || exerciseid == "518" || exerciseid == "519")
        {
            string filePath = LocalPathUtils.GetVideoTrial("VideoGame1", exerciseid);
            // The download runs only when the video path in dicData differs from the one saved in
            // FileBasedPrefs under "pathVideo" plus the id. An equal path skips the download.
            // Nothing in this method writes that key.
            if (dicData[exerciseid].video != FileBasedPrefs.GetString("pathVideo" + exerciseid, ""))
            {
                // The request URL is LocalPathUtils.domain followed by the relative video path
                // from the game data.
                UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.domain + dicData[exerciseid].video);
                // Creates the target folder before the handler opens its file.
                // Directory.CreateDirectory does nothing when the folder already exists.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
                // The handler gets a 65536-byte buffer and the target path, plus the exercise id
                // and the URL passed to this coroutine. It is attached as the request's download
                // handler.
                var m_ToFileh_AsyncImage = new ToFileDownloadHandler(new byte[65536], filePath, exerciseid, true, false, urlVideo);
                www.downloadHandler = m_ToFileh_AsyncImage;
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    // On failure it waits 5 seconds, cancels the handler and starts a fresh copy
                    // of this coroutine. There is no attempt limit, so a download that keeps
                    // failing is retried every 5 seconds for as long as this object lives.
                    yield return new WaitForSeconds(5);
                    m_ToFileh_AsyncImage.Cancel();
                    StartCoroutine(LoadVideoPlayer(exerciseid, urlVideo));
                    Debug.Log(www.error);
                }
            }
        }
    }

    /// <summary>
    /// Fetches one exercise's game data with exercise, lesson and user ids in headers and a
    /// 30-second timeout. The parsed data is added to dicData only when the id is new, so an entry
    /// that is already there is kept. On success the callback gets the plain video field, not the
    /// subtitle or pack variants chosen by the other overload.
    /// </summary>
    public IEnumerator ApiGetGameInfo(int exerciseid, string userId, string lessonId,
        Action<bool, int, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_JSON_GAME, form))
        {
            www.SetRequestHeader("exerciseid", exerciseid.ToString());
            www.SetRequestHeader("lessonid", lessonId.ToString());
            www.SetRequestHeader("userid", userId.ToString());
            // 30 seconds; UnityWebRequest treats a timeout of 0 as no timeout, so without this
            // setting a stalled request would wait indefinitely.
            www.timeout = 30;
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_JSON_GAME);
                // A failure still returns the same exercise id, with an empty URL, so the caller
                // can match the reply to its request.
                callback(false, exerciseid, "");
            }
            else
            {
                DataGame dataGame = new DataGame();
                dataGame = JsonConvert.DeserializeObject<DataGame>(www.downloadHandler.text);
                if (!dicData.ContainsKey(exerciseid.ToString()))
                {
                    dicData.Add(exerciseid.ToString(), dataGame.data);
                }

                // The URL comes from this reply even when an older dicData entry was kept, so the
                // reported video can come from newer data than the cached entry.
                callback(true, exerciseid, dataGame.data.video);
            }
        }
    }

    /// <summary>
    /// Same endpoint without lesson and user headers. Unlike the other overload, it overwrites an
    /// existing dicData entry, so a repeat call refreshes cached game data, and it chooses which
    /// video URL to report.
    /// </summary>
    public IEnumerator ApiGetGameInfo(int exerciseID, Action<bool, int, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_JSON_GAME, form))
        {
            www.SetRequestHeader("exerciseid", exerciseID.ToString());
            www.timeout = 30;
            www.SetRequestHeader("lang", GetLanguageString());
            Debug.Log("---api get info: " + LocalPathUtils.API_JSON_GAME);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_JSON_GAME);
                callback(false, exerciseID, "");
            }
            else
            {
                DataGame dataGame = new DataGame();
                dataGame = JsonConvert.DeserializeObject<DataGame>(www.downloadHandler.text);
                if (!dicData.ContainsKey(exerciseID.ToString()))
                {
                    dicData.Add(exerciseID.ToString(), dataGame.data);
                }
                else
                {
                    dicData[exerciseID.ToString()] = dataGame.data;
                }

                // URL choice: a non-empty pack_file wins and reports pack_file_window. Otherwise a
                // "Sub_UnSub" pref of "1" prefers sub_video and falls back to video when sub_video
                // is empty, and any other pref value, including the default "0", reports video.
                // Example: pack_file empty, pref "1", sub_video empty gives video.
                string urlVideo = "";

                if (!string.IsNullOrEmpty(dataGame.data.pack_file))
                {
                    urlVideo = dataGame.data.pack_file_window;
                }
                else if (PlayerPrefs.GetString("Sub_UnSub", "0").Equals("1"))
                {
                    if (!string.IsNullOrEmpty(dataGame.data.sub_video))
                    {
                        urlVideo = dataGame.data.sub_video;
                    }
                    else
                    {
                        urlVideo = dataGame.data.video;
                    }
                }
                else
                {
                    urlVideo = dataGame.data.video;
                }

                callback(true, exerciseID, urlVideo);
            }
        }
    }


    /// <summary>
    /// Loads the level list into dataHome. The levelcount header is fixed rather than passed in,
    /// and the callback's bool is the only signal a caller gets.
    /// </summary>
    public IEnumerator ApiGetListLevel(string gender, string subtitle, string platform,
        Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_LEVEL, form))
        {
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("levelcount", "5");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_LEVEL);
                callback(false);
            }
            else
            {
                // dataHome is replaced before the body is checked, so an empty "{}" reply still
                // leaves a fresh, empty DataHome instead of the previous list.
                dataHome = new DataHome();
                string jsonText = www.downloadHandler.text;
                // A literal "{}" body counts as no data and is reported as false.
                if (jsonText != "{}")
                {
                    // The parsed levels are sorted by levelId ascending, so readers of
                    // dataHome.data see them in id order whatever order the server used: ids 3, 1,
                    // 2 become 1, 2, 3. List.Sort is not stable, so entries with equal ids may
                    // swap places.
                    dataHome = JsonConvert.DeserializeObject<DataHome>(jsonText);
                    List<Level> levels = dataHome.data;
                    levels.Sort((Level x, Level y) => x.levelId.CompareTo(y.levelId));
                    dataHome.data = levels;
                    callback(true);
                }
                else
                {
                    Debug.Log("DU LIEU TRANG");
                    callback(false);
                }
            }
        }
    }

    /// <summary>
    /// Loads math levels into dataLevelMath. Unlike ApiGetListLevel, it sends no language header,
    /// does not check for an empty body and keeps the server's order.
    /// </summary>
    public IEnumerator ApiGetListLevel_MATH(string levelCount, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_LEVEL_MATH, form))
        {
            www.SetRequestHeader("levelcount", levelCount);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_LEVEL);
                callback(false);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                dataLevelMath = JsonConvert.DeserializeObject<DataLevelMath>(jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Looks up data for the words in the word header and stores the reply as a dictionary keyed by
    /// the JSON property names. A failure is only logged, and jsonTuDongAm keeps whatever it held
    /// before.
    /// </summary>
    public IEnumerator ApiGetTuDongAm(string listDA)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_WORDS_INFO, form))
        {
            www.SetRequestHeader("word", listDA);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // A new TuDongAm is created on every success, so entries from an earlier lookup do
                // not carry over into the new dictionary.
                jsonTuDongAm = new TuDongAm();
                jsonTuDongAm.tuDongAmIspeak = new Dictionary<string, TrueFalse>();
                string jsonText = www.downloadHandler.text;
                Debug.Log("tu dong am:" + jsonText);
                jsonTuDongAm.tuDongAmIspeak = JsonConvert.DeserializeObject<Dictionary<string, TrueFalse>>(jsonText);
            }
        }
    }

    /// <summary>
    /// Loads the units and lessons of one level into dataUnit. The callback echoes idLevel, so a
    /// caller with several levels in flight can tell the replies apart.
    /// </summary>
    public IEnumerator ApiGetListUnitAndLesson(int idLevel, string gender, string subtitle, string platform,
        string deviceid, string userid, Action<bool, int> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_UNIT, form))
        {
            www.SetRequestHeader("id", idLevel.ToString());
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("lang", GetLanguageString());

            Debug.Log("kim api: " + LocalPathUtils.API_LIST_UNIT);
            Debug.Log("kim api: " + idLevel + " " + gender + " " + subtitle + " " + platform + " " + deviceid + " " +
                       userid + " " + Application.version + " " + GetPlatform() + " " + GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_UNIT);
                callback(false, idLevel);
            }
            else
            {
                dataUnit = new DataUnit();
                string jsonText = www.downloadHandler.text;
                // Lenient settings: JSON nulls leave the C# defaults in place, and properties that
                // DataUnit does not declare are skipped. Extra or null fields in the reply
                // therefore do not throw.
                JsonSerializerSettings setting = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                dataUnit = JsonConvert.DeserializeObject<DataUnit>(jsonText, setting);
                callback(true, idLevel);
            }
        }
    }

    /// <summary>
    /// Math version of the unit list. The level id is passed as a string and echoed back.
    /// Define.isNetworkError is checked before sending, so an offline device gets an immediate
    /// false without waiting for a timeout.
    /// </summary>
    public IEnumerator ApiGetListUnitAndLesson_MATH(string idLevel, string gender, string subtitle, string platform,
        string deviceid, string userid, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_UNIT_MATH, form))
        {
            www.SetRequestHeader("id", idLevel);
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("lang", GetLanguageString());
            Debug.Log("Get ID level: " + idLevel);
            if (Define.isNetworkError())
            {
                Debug.Log("is Net work errorrrr");
                callback(false, "" + idLevel);
                // yield break leaves the using block, so the unsent request is still disposed.
                yield break;
            }
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_UNIT_MATH);
                callback(false, "" + idLevel);
            }
            else
            {
                dataUnitMath = new DataUnitMath();
                string jsonText = www.downloadHandler.text;
                Debug.Log("DataUnit:" + jsonText);
                JsonSerializerSettings setting = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                dataUnitMath = JsonConvert.DeserializeObject<DataUnitMath>(jsonText, setting);
                callback(true, "" + idLevel);
            }
        }
    }

    /// <summary>
    /// Loads one lesson's parts into dataPart and registers each part in the static
    /// LessonAndPartIdentity.partIdentity list, which TaskGetListGame later searches by part id. It
    /// therefore has to run before TaskGetListGame for any part it lists.
    /// </summary>
    public IEnumerator ApiGetListPart(int idLesson, string gender, string subtitle, string platform,
        string deviceid, string userid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        Debug.Log("API get List Part: " + LocalPathUtils.API_LIST_PART);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_PART, form))
        {
            www.SetRequestHeader("id", idLesson.ToString());
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("lang", GetLanguageString());
            Debug.Log("Get list part: " + idLesson + " " + gender + " " + subtitle + " " + platform + " " +
                       deviceid + " " + userid + " " + GetPlatform() + " " + Application.version + " " +
                       GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PART);
                callback(false);
            }
            else
            {
                dataPart = new DataPart();
                string jsonText = www.downloadHandler.text;
                Debug.Log("DataLesson:" + jsonText);
                dataPart = JsonConvert.DeserializeObject<DataPart>(jsonText);

                // Find data lesson
                if (dataPart != null && dataPart.parts != null)
                {
                    foreach (Part part in dataPart.parts)
                    {
                        PartResourcesStatus partResourcesStatus = new PartResourcesStatus
                        {
                            isLiveClass = false,
                            partIdentity = part.id,
                            statusDoneDataPart = false,
                            statusDoneResources = false,
                            listStepsId = new List<int>()
                        };
                        // exist starts true and becomes false when a matching id is found. A true
                        // value means the part is not in the list yet and is appended; entries
                        // already there keep their flags and step ids.
                        bool exist = true;
                        for (int i = 0; i < LessonAndPartIdentity.partIdentity.Count; i++)
                        {
                            if (LessonAndPartIdentity.partIdentity[i].partIdentity == partResourcesStatus.partIdentity)
                            {
                                exist = false;
                                break;
                            }
                        }

                        if (exist)
                        {
                            LessonAndPartIdentity.partIdentity.Add(partResourcesStatus);
                        }
                    }
                }


                // This pass covers every entry in the list, not only this lesson's parts. Any
                // entry whose id has finished resources in either static list gets
                // statusDoneResources set to true; this loop only sets the flag to true and does
                // not clear it.
                for (int j = 0; j < LessonAndPartIdentity.partIdentity.Count; j++)
                {
                    if (isDownloadNgamAlready(LessonAndPartIdentity.partIdentity[j].partIdentity))
                    {
                        LessonAndPartIdentity.partIdentity[j].statusDoneResources = true;
                    }

                }

                Debug.Log("[lc] 2 " + JsonConvert.SerializeObject(LessonAndPartIdentity.partIdentity));

                callback(true);
            }
        }
    }

    /// <summary>
    /// Math version of ApiGetListPart. It registers new part ids in the same partIdentity list,
    /// checks the network before sending, and skips the resource-status pass, so entries it adds
    /// keep statusDoneResources false.
    /// </summary>
    public IEnumerator ApiGetListPart_MATH(int idLesson, string gender, string subtitle, string platform,
        string deviceid, string userid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        Debug.Log("API get List Part: " + LocalPathUtils.API_LIST_PART_MATH);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_PART_MATH, form))
        {
            www.SetRequestHeader("id", idLesson.ToString());
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("lang", GetLanguageString());
            if (Define.isNetworkError())
            {
                Debug.Log("is Net work errorrrr");
                callback(false);
                yield break;
            }
            Debug.Log("Get list part: " + idLesson + " " + gender + " " + subtitle + " " + platform + " " +
                       deviceid + " " + userid + " " + GetPlatform() + " " + Application.version + " " +
                       GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PART_MATH);
                callback(false);
            }
            else
            {
                dataPartMath = new DataPartMath();
                string jsonText = www.downloadHandler.text;
                Debug.Log("DataLesson:" + jsonText);
                dataPartMath = JsonConvert.DeserializeObject<DataPartMath>(jsonText);

                // Find data lesson
                if (dataPartMath != null && dataPartMath.parts != null)
                {
                    foreach (PartMath part in dataPartMath.parts)
                    {
                        PartResourcesStatus partResourcesStatus = new PartResourcesStatus
                        {
                            isLiveClass = false,
                            partIdentity = part.id,
                            statusDoneDataPart = false,
                            statusDoneResources = false,
                            listStepsId = new List<int>()
                        };
                        bool exist = true;
                        for (int i = 0; i < LessonAndPartIdentity.partIdentity.Count; i++)
                        {
                            if (LessonAndPartIdentity.partIdentity[i].partIdentity == partResourcesStatus.partIdentity)
                            {
                                exist = false;
                                break;
                            }
                        }

                        if (exist)
                        {
                            LessonAndPartIdentity.partIdentity.Add(partResourcesStatus);
                        }
                    }
                }

                callback(true);
            }
        }
    }

    /// <summary>
    ///     Download ngam
    /// </summary>
    bool isDownloadNgamAlready(int partIdentity)
    {
        // Returns true when any entry with this id has statusDoneResources set, checking
        // partIdentityNgam first and then partIdentity. An id missing from both lists, or present
        // only with the flag false, gives false.
        foreach (var ngamList in LessonAndPartIdentity.partIdentityNgam)
        {
            if (ngamList.statusDoneResources == true && ngamList.partIdentity == partIdentity)
            {
                return true;
            }
        }

        foreach (var item in LessonAndPartIdentity.partIdentity)
        {
            if (item.statusDoneResources == true && item.partIdentity == partIdentity)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same endpoint as ApiGetListPart, but the parts go into a new list that replaces
    /// LessonAndPartIdentity.partIdentityNgam as a whole. Entries from the previous call, including
    /// their finished-resource flags, are dropped. It also overwrites dataPart. The callback gets
    /// the lesson id first, then success.
    /// </summary>
    public IEnumerator ApiGetListPartNgam(int idLesson, string gender, string subtitle, string platform,
        string deviceid, string userid, Action<int, bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_PART, form))
        {
            www.SetRequestHeader("id", idLesson.ToString());
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platform", platform);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PART);
                callback(idLesson, false);
            }
            else
            {
                dataPart = new DataPart();
                string jsonText = www.downloadHandler.text;
                Debug.Log("kim ngam:" + jsonText);
                dataPart = JsonConvert.DeserializeObject<DataPart>(jsonText);

                // Every entry starts with all flags false, so isDownloadNgamAlready does not
                // report these parts as done until other code sets statusDoneResources on them.
                List<PartResourcesStatus> partResourcesStatuses = new List<PartResourcesStatus>();
                foreach (Part part in dataPart.parts)
                {
                    PartResourcesStatus partResourcesStatus = new PartResourcesStatus
                    {
                        isLiveClass = false,
                        partIdentity = part.id,
                        statusDoneDataPart = false,
                        statusDoneResources = false,
                        listStepsId = new List<int>()
                    };
                    Debug.Log("[download] idLesson: " + idLesson + ", partIdentity22:" + partResourcesStatus.partIdentity);
                    partResourcesStatuses.Add(partResourcesStatus);
                }

                LessonAndPartIdentity.partIdentityNgam = partResourcesStatuses;

                callback(idLesson, true);
            }
        }
    }

    /// <summary>
    /// Sends one tracking event. Each key-value pair in data becomes a header, and the fixed device
    /// headers are set after them.
    /// </summary>
    public IEnumerator ApiSaveTrackingJalnenix(Dictionary<string, string> data, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_TRACKING, form))
        {
            foreach (var item in data)
            {
                www.SetRequestHeader(item.Key, item.Value);
            }

            // With no stored profile, GetInt returns -1, so the profileid header reads "-1".
            string profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("os", this.osSystem);
            www.SetRequestHeader("deviceModel", this.deviceModel);
            www.SetRequestHeader("platform", Application.platform.ToString());
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("devicetype", GetPlatform());

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_TRACKING);
                callback(false);
            }
            else
            {
                callback(true);
            }
        }
    }

    /// <summary>
    /// Awaitable loader for one part's games. It finds the part's entry in
    /// LessonAndPartIdentity.partIdentity by id, so ApiGetListPart or ApiGetLiveClass must have
    /// registered that part first. When Define.isBabilaEnglish() is true, isPart1L1 is false and
    /// the entry already has data, it returns true without a request. Otherwise it fetches the
    /// games, upserts each into dicData and rebuilds the entry's step list.
    /// </summary>
    public async UniTask<bool> TaskGetListGame(int idPart, string gender, string subtitle,
        string platform, string deviceid, string userid)
    {
        int index = LessonAndPartIdentity.partIdentity.FindIndex(x => x.partIdentity == idPart);
        if (Define.isBabilaEnglish() && DataManager.Instance.jalnenixConfigL1.isPart1L1 == false)
        {
            if (LessonAndPartIdentity.partIdentity[index].statusDoneDataPart == true)
            {
                //Da co du lieu tai ve truoc do, khong can API.
                return true;
            }
        }

        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_GAME, form))
        {
            try
            {
                www.SetRequestHeader("id", idPart.ToString());
                www.SetRequestHeader("gender", gender);
                www.SetRequestHeader("subtitle", subtitle);
                www.SetRequestHeader("platform", platform);
                www.SetRequestHeader("deviceid", deviceid);
                www.SetRequestHeader("userid", userid);
                www.SetRequestHeader("devicetype", GetPlatform());
                www.SetRequestHeader("version", Application.version);
                www.SetRequestHeader("lang", GetLanguageString());
                www.SetRequestHeader("deviceModel", deviceModel);
                www.SetRequestHeader("ram", ramdevice);
                www.SetRequestHeader("screenSize", screenSize);
                www.SetRequestHeader("graphicsDeviceVersion", openGL_ES_Versions);
                www.SetRequestHeader("os", osSystem);

                // The ageType header is sent only when isPart1L1 is set and a birth year is
                // stored. A value starting with "<", or a year before 2015, sends "2"; any later
                // year sends no ageType header. Example: "2013" sends 2, and "2016" sends nothing.
                if (DataManager.Instance.jalnenixConfigL1.isPart1L1 && PlayerPrefs.HasKey(DataInfo.YEAR_OF_USER))
                {
                    string year_of_user = PlayerPrefs.GetString(DataInfo.YEAR_OF_USER);
                    Debug.Log("Year of user------------: " + year_of_user);
                    if (year_of_user.StartsWith("<"))
                    {
                        www.SetRequestHeader("ageType", "2");
                    }
                    else
                    {
                        if (int.Parse(year_of_user) < 2015)
                        {                       
                            www.SetRequestHeader("ageType", "2");
                        }
                    }
                }

                // 10-second timeout. With UniTask, awaiting a failed request throws
                // UnityWebRequestException, and the catch turns that into false.
                www.timeout = 10;
                await www.SendWebRequest();
            }
            catch (UnityWebRequestException e)
            {
                Debug.Log(e);
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_GAME);
                return false;
            }
            dataListGame = new DataPartDetail();
            string jsonText = www.downloadHandler.text;
            Debug.Log("ListGame:" + jsonText);
            dataListGame = JsonConvert.DeserializeObject<DataPartDetail>(jsonText);
            // The step list is cleared before it is refilled, so it lists exactly this reply's
            // game ids in server order. dicData entries are upserted, so newer game data replaces
            // older data.
            LessonAndPartIdentity.partIdentity[index].listStepsId.Clear();
            foreach (Games gameItem in dataListGame.games)
            {
                if (!dicData.ContainsKey(gameItem.id.ToString()))
                {
                    dicData.Add(gameItem.id.ToString(), gameItem.jsonObj);
                }
                else
                {
                    dicData[gameItem.id.ToString()] = gameItem.jsonObj;
                }

                LessonAndPartIdentity.partIdentity[index].listStepsId.Add(gameItem.id);
            }

            // Marking the entry as having data lets the shortcut at the top skip the next request.
            // All three part flags on jalnenixConfigL1 are then cleared, so the ageType rule
            // applies only to the first fetch after isPart1L1 was set.
            LessonAndPartIdentity.partIdentity[index].statusDoneDataPart = true;
            DataManager.Instance.jalnenixConfigL1.isPart1L1 = false;
            DataManager.Instance.jalnenixConfigL1.isPart2L1 = false;
            DataManager.Instance.jalnenixConfigL1.isPart3L1 = false;
            return true;
        }
    }

    /// <summary>
    /// Like TaskGetListGame, but with no cached-data shortcut, no ageType header and no change to
    /// the jalnenixConfigL1 flags. The part may be registered in either static list.
    /// </summary>
    public async UniTask<bool> TaskGetListGameNgam(int idPart, string gender, string subtitle,
        string platform, string deviceid, string userid)
    {
        Debug.Log("[download] LessonAndPartIdentity.partIdentityNgam:" + LessonAndPartIdentity.partIdentityNgam.Count);
        List<PartResourcesStatus> partAllIdentity = new List<PartResourcesStatus>();
        Debug.Log("[download] partIdentity count :" + LessonAndPartIdentity.partIdentity);
        // partAllIdentity is a new list that holds the same entry objects as both static lists,
        // partIdentity entries first. FindIndex therefore picks the partIdentity entry when an id
        // is in both, and the changes below reach the original entries.
        partAllIdentity.AddRange(LessonAndPartIdentity.partIdentity);
        Debug.Log("[download] partIdentityNgam count :" + LessonAndPartIdentity.partIdentityNgam);
        partAllIdentity.AddRange(LessonAndPartIdentity.partIdentityNgam);
        int index = partAllIdentity.FindIndex(x => x.partIdentity == idPart);
        Debug.Log("[download] idPart :" + idPart);
        Debug.Log("[download] index :" + index);

        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_GAME, form))
        {
            try
            {
                www.SetRequestHeader("id", idPart.ToString());
                www.SetRequestHeader("gender", gender);
                www.SetRequestHeader("subtitle", subtitle);
                www.SetRequestHeader("platform", platform);
                www.SetRequestHeader("deviceid", deviceid);
                www.SetRequestHeader("userid", userid);
                www.SetRequestHeader("devicetype", GetPlatform());
                www.SetRequestHeader("version", Application.version);
                www.SetRequestHeader("lang", GetLanguageString());
                www.SetRequestHeader("deviceModel", deviceModel);
                www.SetRequestHeader("ram", ramdevice);
                www.SetRequestHeader("screenSize", screenSize);
                www.SetRequestHeader("graphicsDeviceVersion", openGL_ES_Versions);
                www.SetRequestHeader("os", osSystem);

                www.timeout = 10;
                await www.SendWebRequest();
            }
            catch (UnityWebRequestException e)
            {
                Debug.Log(e);
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_GAME);
                return false;
            }

            dataListGame = new DataPartDetail();
            string jsonText = www.downloadHandler.text;
            Debug.Log("ListGame:" + jsonText);
            dataListGame = JsonConvert.DeserializeObject<DataPartDetail>(jsonText);
            partAllIdentity[index].listStepsId.Clear();
            // Any exception while filling is swallowed. The entry is still marked as having data,
            // with whatever step ids were added before the exception.
            try
            {
                foreach (Games gameItem in dataListGame.games)
                {
                    if (!dicData.ContainsKey(gameItem.id.ToString()))
                    {
                        dicData.Add(gameItem.id.ToString(), gameItem.jsonObj);
                    }
                    else
                    {
                        dicData[gameItem.id.ToString()] = gameItem.jsonObj;
                    }

                    partAllIdentity[index].listStepsId.Add(gameItem.id);
                }
            }
            catch (Exception)
            {
            }
            partAllIdentity[index].statusDoneDataPart = true;
            return true;
        }
    }

    /// <summary>
    /// Registers a new user from a birthday and device details. The modelName header takes the
    /// devideName argument and the deviceName header takes deviceName. On resultCode 1 the new user
    /// becomes the stored login.
    /// </summary>
    public IEnumerator ApiCreateNewUser(string birthday, string deviceid, int level,
        string devideName, string os, string deviceName, string deviceModel,
        string ramdevice, string screenSize, string openGL_ES_Versions, string osSystem,
        Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CREATE_NEW_USER, form))
        {
            www.SetRequestHeader("birthday", birthday);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("level", level.ToString());
            www.SetRequestHeader("modelName", devideName);
            www.SetRequestHeader("os", os);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CREATE_NEW_USER);

                Debug.Log("createuser1" + false);
                callback(false);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                if (response.resultCode == 1)
                {
                    // DeleteAll runs before the Set calls, so every other saved pref is cleared
                    // too, including keys read elsewhere in this class such as "Sub_UnSub" and
                    // "TextLevel", and only the new ids and token remain.
                    PlayerPrefs.DeleteAll();
                    // The same body is parsed twice: once as ResponseMessage for the code, and
                    // again as UserInfo for the user id, the first profile and the first access
                    // token.
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true);
                    Debug.Log("createuser2" + true);
                }
                else
                {
                    callback(false);
                    Debug.Log("createuser3" + false);
                }
            }
        }
    }

    /// <summary>
    /// Attaches a phone number and a verified flag to a user. Success re-stores the returned user
    /// after clearing all prefs, like a fresh login. The callback's third value is 0 on success and
    /// on transport failure.
    /// </summary>
    public IEnumerator ApiUpdateUserPhone(int userID, string phoneNumbers, string token, int isVerified,
        Action<bool, string, int> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_USER_PHONE, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("userid", userID.ToString());
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("verified", isVerified.ToString());
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_USER_PHONE);
                callback(false, "", 0);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                if (response.resultCode == 1)
                {
                    PlayerPrefs.DeleteAll();
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true, response.message, 0);
                }
                else
                {
                    // On a server refusal the third value is phoneVip read as an int. Example: "2"
                    // reports 2, while a missing value or "abc" reports 0, because TryParse leaves
                    // 0 on failure.
                    int vipStatus = 0;
                    if (String.IsNullOrEmpty(response.phoneVip) == false)
                    {
                        Int32.TryParse(response.phoneVip, out vipStatus);
                    }
                    callback(false, response.message, vipStatus);
                }
            }
        }
    }

    /// <summary>
    /// Maps the runtime to the devicetype value: the iPhone player gives "ios", Android gives
    /// "android", and Windows plus every other platform, such as macOS or WebGL, give "pc".
    /// </summary>
    string GetPlatform()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer: return "ios";
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return "pc";
            case RuntimePlatform.Android:
                return "android";
            default:
                return "pc";
        }
    }

    public IEnumerator ApiLoginByUserNameAndPassword(string userName, string password,
        Action<int, string, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD, form))
        {
            www.SetRequestHeader("username", userName);
            www.SetRequestHeader("password", password);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            www.SetRequestHeader("Accept", "text/csv");
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_USERNAME_PASSWORD);
                callback(0, www.error, "");
            }
            else
            {
                ResponseLoginByUserNamePassword response = new ResponseLoginByUserNamePassword();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);

                if (response.resultCode == 1)
                {
                    // An empty isOfflineChannel selects the full login. Otherwise the value is
                    // read with int.Parse, so a number is expected, and a value of 1 stores only
                    // the response token, keeps the other prefs and reports 2.
                    if (String.IsNullOrEmpty(response.isOfflineChannel))
                    {
                        PlayerPrefs.DeleteAll();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        callback(1, response.message, userName);
                    }
                    else
                    {
                        if (int.Parse(response.isOfflineChannel) == 1)
                        {
                            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, response.token);
                            callback(2, response.message, userName);
                        }
                    }
                }
                else
                {
                    callback(0, response.message, userName);
                }
            }
        }
    }

    /// <summary>
    /// Same flow and callback codes as ApiLoginByUserNameAndPassword, with the address sent in an
    /// email header to the email login endpoint.
    /// </summary>
    public IEnumerator ApiLoginByEmailAndPassword(string userName, string password,
        Action<int, string, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_EMAIL_PASSWORD, form))
        {
            www.SetRequestHeader("email", userName);
            www.SetRequestHeader("password", password);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            www.SetRequestHeader("Accept", "text/csv");
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_EMAIL_PASSWORD);
                callback(0, www.error, "");
            }
            else
            {
                ResponseLoginByUserNamePassword response = new ResponseLoginByUserNamePassword();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);
                if (response.resultCode == 1)
                {
                    if (String.IsNullOrEmpty(response.isOfflineChannel))
                    {
                        PlayerPrefs.DeleteAll();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        callback(1, response.message, userName);
                    }
                    else
                    {
                        if (int.Parse(response.isOfflineChannel) == 1)
                        {
                            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, response.token);
                            callback(2, response.message, userName);
                        }
                    }
                }
                else
                {
                    callback(0, response.message, userName);
                }
            }
        }
    }

    /// <summary>
    /// Completes an offline-user login. Unlike the header-based logins, every value travels as a
    /// form field in the POST body. Success clears all prefs and stores the returned user id, first
    /// profile and first token.
    /// </summary>
    public IEnumerator ApiLoginOfflineUser(string userName, string password, string phoneNumbers, string token,
        int userID,
        string deviceID, string deviceName, string deviceModel, string ramdevice,
        string screenSize, string openGL_ES_Versions, string osSystem,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        // AddField encodes these as form fields in the request body, so the request carries no
        // custom headers at all.
        form.AddField("username", userName);
        form.AddField("password", password);
        form.AddField("phone", phoneNumbers);
        form.AddField("userid", userID.ToString());
        form.AddField("token", token);
        form.AddField("deviceid", deviceID);
        form.AddField("deviceName", deviceName);
        form.AddField("deviceModel", deviceModel);
        form.AddField("ramdevice", ramdevice);
        form.AddField("screenSize", screenSize);
        form.AddField("openGL_ES_Versions", openGL_ES_Versions);
        form.AddField("osSystem", osSystem);
        form.AddField("lang", GetLanguageString());

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_OFFLINE_USER, form))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_OFFLINE_USER);
                callback(false, www.error);
            }
            else
            {
                ResponseLoginByUserNamePassword response = new ResponseLoginByUserNamePassword();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);
                if (response.resultCode == 1)
                {
                    PlayerPrefs.DeleteAll();
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Here resultCode 0 is the success that stores the user after clearing prefs, while 1 and 2 go
    /// to the callback with the server's message. A transport failure is reported as code 1 with an
    /// empty message, the same code a server-side 1 gives. full_name and class_name go in the form
    /// body and the rest in headers.
    /// </summary>
    public IEnumerator SollabexTH_LoginService(string userName, string phoneNumbers, string token, int types,
        string fullName,
        string grade, Action<int, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("full_name", fullName);
        form.AddField("class_name", grade);

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SOLLABEX_TH, form))
        {
            www.SetRequestHeader("username", userName);
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("types", types.ToString());
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SOLLABEX_TH);
                callback(1, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                switch (response.resultCode)
                {
                    case 0:
                        PlayerPrefs.DeleteAll();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        callback(0, response.message);
                        break;
                    case 1:
                        callback(1, response.message);
                        break;
                    case 2:
                        callback(2, response.message);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Logs in by phone with device headers. Success clears prefs and stores the returned user like
    /// the other logins. The callback carries the server message either way, or an empty one on
    /// transport failure.
    /// </summary>
    public IEnumerator ApiLoginByPhoneNumbers(string phoneNumbers, string deviceID, string deviceName,
        string deviceModel, string ramdevice, string screenSize, string openGL_ES_Versions, string osSystem,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("osSystem", osSystem);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_PHONE_NUMBERS);
                // ReSharper disable once Unity.ExpensiveCode
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                if (response.resultCode == 1)
                {
                    PlayerPrefs.DeleteAll();
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    public IEnumerator ApiLoginByActiveCode(string code, int userID, Action<int, string, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE, form))
        {
            www.SetRequestHeader("code", code);
            // A userID of 0 or below is sent as an empty userid header; for example -1 becomes "".
            string userId = userID > 0 ? userID.ToString() : "";
            www.SetRequestHeader("userid", userId);
            www.SetRequestHeader("deviceid", this.deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_ACTIVE_CODE);
                callback(0, www.error, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                Debug.Log("ActiveCode:" + www.responseCode);
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                switch (response.resultCode)
                {
                    case 0:
                        //Post
                        callback(0, response.message, "");
                        break;
                    case 1:
                        //IsVipPhone
                        PlayerPrefs.DeleteAll();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        callback(1, response.message, "");
                        break;
                    case 2:
                        //IsPhone
                        callback(2, response.message, response.phone);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Loads the purchasable packages for a user into dataPackage.
    /// </summary>
    public IEnumerator ApiGetListPackage(string userid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LIST_PACKAGE, form))
        {
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LIST_PACKAGE);
                callback(false);
            }
            else
            {
                dataPackage = new DataPackage();
                string jsonText = www.downloadHandler.text;
                Debug.Log("ListPackage:" + jsonText);
                dataPackage = JsonConvert.DeserializeObject<DataPackage>(jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Submits a purchase, with buyer and progress details as form fields and device details as
    /// headers. The deviceid field reads SystemInfo.deviceUniqueIdentifier directly, so on a
    /// platform without one it carries SystemInfo's unsupported value, while deviceID would be
    /// empty.
    /// </summary>
    public IEnumerator ApiBuyPackage(string name, string phone, string address, string packageid,
        string type, string userId, string token, string birthDay, string numberLessoned,
        string avgPoint, string transactionId, Action<bool> callback)
    {
        Debug.Log("Name:" + name + "Phone:" + phone + "address:" + address + "packageid:" + packageid);
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("packageid", packageid);
        form.AddField("type", type);
        form.AddField("userid", userId);
        form.AddField("token", token);
        form.AddField("birthDay", birthDay);
        form.AddField("learnedDays", numberLessoned);
        form.AddField("avgPoint", avgPoint);
        form.AddField("transactionId", transactionId);
        form.AddField("devicetype", GetPlatform());
        form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE, form))
        {
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE);
                callback(false);
            }
            else
            {
                Debug.Log("BUY PACKAGE:" + www.responseCode);
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                // On resultCode 1 the user from the reply is stored only when no user id is saved
                // yet, which the -1 default shows. An already logged-in user keeps their prefs,
                // and this method does not call DeleteAll.
                if (buyPackage.resultCode == 1)
                {
                    //Fil login when first time buy package
                    if (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) == -1)
                    {
                        Debug.Log("Fill INFO");
                        userInfo = new UserInfo();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(www.downloadHandler.text);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    }

                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    /// <summary>
    /// Same as ApiBuyPackage, with parentBirthday and schoolName fields added and a different
    /// endpoint. The stored-user rule on success is identical.
    /// </summary>
    public IEnumerator ApiBuyPackageV2(string name, string phone, string address, string packageid,
        string parentBirdDate, string schoolName,
        string type, string userId, string token, string birthDay, string numberLessoned,
        string avgPoint, string transactionId, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", name);
        form.AddField("phone", phone);
        form.AddField("address", address);
        form.AddField("parentBirthday", parentBirdDate);
        form.AddField("schoolName", schoolName);
        form.AddField("packageid", packageid);
        form.AddField("type", type);
        form.AddField("userid", userId);
        form.AddField("token", token);
        form.AddField("birthDay", birthDay);
        form.AddField("learnedDays", numberLessoned);
        form.AddField("avgPoint", avgPoint);
        form.AddField("transactionId", transactionId);
        form.AddField("devicetype", GetPlatform());
        form.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_BUY_PACKAGE_v2, form))
        {
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_BUY_PACKAGE_v2);
                callback(false);
            }
            else
            {
                Debug.Log("BUY PACKAGE:" + www.responseCode);
                buyPackage = JsonConvert.DeserializeObject<BuyPackage>(www.downloadHandler.text);
                if (buyPackage.resultCode == 1)
                {
                    //Fil login when first time buy package
                    if (PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1) == -1)
                    {
                        Debug.Log("Fill INFO");
                        userInfo = new UserInfo();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(www.downloadHandler.text);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    }

                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    /// <summary>
    /// Uploads lesson-part scores and sends per-step tracking events before the request goes out.
    /// The events therefore fire whether or not the upload succeeds, and again on every retry,
    /// because a retry runs this whole method once more.
    /// </summary>
    public IEnumerator ApiUpPoint(string profileid, string token, string levelid, string unitid, string lessonid,
        string partid, string point, string json, string userid, int stickerId, Action<bool, string> callback)
    {
        Debug.Log("[ApiUpPoint]profileid:" + profileid + ",lessonid:" + lessonid);
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);

            // Removes every non-ASCII character from json before it goes into the steps header:
            // the encoder fallback replaces each such character with an empty string. Example:
            // {"w":"café"} becomes {"w":"caf"}.
            json = Encoding.ASCII.GetString(
                Encoding.Convert(
                    Encoding.UTF8,
                    Encoding.GetEncoding(
                        Encoding.ASCII.EncodingName,
                        new EncoderReplacementFallback(string.Empty),
                        new DecoderExceptionFallback()
                    ),
                    Encoding.UTF8.GetBytes(json)
                ));
            www.SetRequestHeader("steps", json);

            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("lang", GetLanguageString());
            // The tracking loop reads upPoint.steps, which maps game id to step results, not the
            // json argument. The caller must set upPoint before starting this coroutine.
            foreach (var step in upPoint.steps)
            {
                // A step with no typeGame falls back to the controller's current typeGame, so
                // later checks on temp still get a value.
                string temp = step.Value.typeGame;
                if (string.IsNullOrEmpty(temp))
                {
                    temp = TrackingDataController.Instance.typeGame;
                }

                StepData stepData1 = new StepData();
                // When isTrackingLv5() is true, each record takes typeGame, and where present rate
                // and time, from TrackingDataController instead of the step. The score comes from
                // the step's point in both branches.
                if (TrackingDataController.Instance.isTrackingLv5())
                {
                    stepData1.gameId = step.Key;
                    stepData1.typeGame = TrackingDataController.Instance.typeGame;
                }
                else
                {
                    stepData1.gameId = step.Key;
                    stepData1.typeGame = temp;
                }

                StepDataTimeOut stepData2 = new StepDataTimeOut();
                if (TrackingDataController.Instance.isTrackingLv5())
                {
                    stepData2.gameId = step.Key;
                    stepData2.typeGame = TrackingDataController.Instance.typeGame;
                    stepData2.rate = TrackingDataController.Instance.rateTimeOut;
                }
                else
                {
                    stepData2.gameId = step.Key;
                    stepData2.typeGame = temp;
                    stepData2.rate = step.Value.rateTimeOut;
                }

                StepDataScore stepData3 = new StepDataScore();
                if (TrackingDataController.Instance.isTrackingLv5())
                {
                    stepData3.gameId = step.Key;
                    stepData3.typeGame = TrackingDataController.Instance.typeGame;
                    stepData3.score = step.Value.point.ToString();
                }
                else
                {
                    stepData3.gameId = step.Key;
                    stepData3.typeGame = temp;
                    stepData3.score = step.Value.point.ToString();
                }

                StepDataTime stepData4 = new StepDataTime();
                if (TrackingDataController.Instance.isTrackingLv5())
                {
                    stepData4.gameId = step.Key;
                    stepData4.typeGame = TrackingDataController.Instance.typeGame;
                    stepData4.time = TrackingDataController.Instance.timePlay.ToString();
                }
                else
                {
                    stepData4.gameId = step.Key;
                    stepData4.typeGame = temp;
                    stepData4.time = step.Value.time.ToString();
                }

                // Score, time and replay events are sent for every step. The timeout and music
                // events below depend on the step.
                TrackingDataController.Instance.Tracking_GameScore(stepData3);
                TrackingDataController.Instance.Tracking_GameTime(stepData4);
                TrackingDataController.Instance.Tracking_GameReplayInCar(stepData1);

                if (TrackingDataController.Instance.isTrackingLv5())
                {
                    TrackingDataController.Instance.Tracking_GameTimout(stepData2);
                }
                else
                {
                    // When isTrackingLv5() is false, a timeout event is sent only if rateTimeOut
                    // is non-empty, is not "0%" and the type is not "Video". Example: "20%" on a
                    // "Video" step sends nothing, and "20%" on any other type sends the event.
                    if (!String.IsNullOrEmpty(step.Value.rateTimeOut) && !step.Value.rateTimeOut.Equals("0%") &&
                        temp.Equals("Video") == false)
                    {
                        TrackingDataController.Instance.Tracking_GameTimout(stepData2);
                    }
                }

                // Video steps also send the music replay event, using the same record as the
                // replay event.
                if (temp.Equals("Video"))
                {
                    TrackingDataController.Instance.Tracking_MusicReplayInCar(stepData1);
                }
            }

            // -1 stands for no sticker, and the stickerid header is then left out.
            if (stickerId != -1)
            {
                www.SetRequestHeader("stickerid", stickerId.ToString());
            }

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UP_POINT);

                // A failed send reports false at once and, once the network check no longer
                // reports an error, restarts the same request with the already converted json.
                // There is no attempt limit, so this repeats until one send succeeds.
                callback(false, "");
                yield return new WaitWhile(() => Define.isNetworkError());
                StartCoroutine(ApiUpPoint(profileid, token, levelid, unitid, lessonid, partid, point, json, userid,
                    stickerId, callback));
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);

                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Math score upload with the same ASCII filtering as ApiUpPoint and the same wait-then-retry
    /// on failure, but without user id, language header, sticker or tracking events.
    /// </summary>
    public IEnumerator ApiUpPoint_MATH(string profileid, string token, string levelid, string unitid, string lessonid,
        string partid, string point, string json, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT_MATH, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("levelid", levelid);
            www.SetRequestHeader("unitid", unitid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);

            json = Encoding.ASCII.GetString(
                Encoding.Convert(
                    Encoding.UTF8,
                    Encoding.GetEncoding(
                        Encoding.ASCII.EncodingName,
                        new EncoderReplacementFallback(string.Empty),
                        new DecoderExceptionFallback()
                    ),
                    Encoding.UTF8.GetBytes(json)
                ));
            www.SetRequestHeader("steps", json);

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UP_POINT_MATH);
                callback(false, "");
                // As in ApiUpPoint, each failed attempt calls the callback with false before
                // waiting, so a caller may receive several false results before the final outcome.
                yield return new WaitWhile(() => Define.isNetworkError());
                StartCoroutine(ApiUpPoint_MATH(profileid, token, levelid, unitid, lessonid, partid, point, json,
                    callback));
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string data = www.downloadHandler.text;
                Debug.Log("post score done: " + data);
                response = JsonConvert.DeserializeObject<ResponseMessage>(data);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Score upload keyed only by part. The json goes into the steps header without ASCII
    /// filtering, and a failure reports false once without a retry.
    /// </summary>
    public IEnumerator ApiDynamicLinkUpPoint(string profileid, string token, string partid, string point,
        string json, string userid, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_DYNAMICLINK_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("steps", json);
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_DYNAMICLINK_UP_POINT);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);

                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    public IEnumerator ApiCheckPhone(string phoneNumbers, string userID, string token, string voucher_ID,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_PHONE, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("userid", userID);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("voucherid", voucher_ID);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_PHONE);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// On resultCode 1 the verified field is read with int.Parse and passed on as the third value;
    /// a value of 0 stores the returned user after clearing prefs. Failure reports -1 for a
    /// transport error and 0 for a server refusal.
    /// </summary>
    public IEnumerator ApiCheckPhoneV2(string phoneNumbers, int userID, string token, string deviceID,
        Action<bool, string, int, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_PHONE_V2, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("userid", userID.ToString());
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_PHONE);
                callback(false, www.error, -1, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                Debug.Log("checkphonev2:" + www.responseCode);
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                if (response.resultCode == 1)
                {
                    int checkPhone = int.Parse(response.verified);
                    string userName = "";
                    // Both branches handle 0 the same way; they differ only for non-zero values,
                    // where the Thai build passes response.username back. Example: Thai build with
                    // verified "1" leaves prefs untouched and calls back with (true, message, 1,
                    // username).
                    if (Define.isThailanVersion())
                    {
                        if (checkPhone == 0)
                        {
                            PlayerPrefs.DeleteAll();
                            userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        }
                        else
                        {
                            userName = response.username;
                        }
                    }
                    else
                    {
                        if (checkPhone == 0)
                        {
                            PlayerPrefs.DeleteAll();
                            userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        }
                    }

                    callback(true, response.message, checkPhone, userName);
                }
                else
                {
                    callback(false, response.message, 0, "");
                }
            }
        }
    }

    /// <summary>
    /// Binds an activation code and voucher to a user's phone through form fields. Success clears
    /// all prefs and stores the returned user.
    /// </summary>
    public IEnumerator ApiActiveCodeUpdateInfo(string phone, int userID, string token, string activeCode,
        string voucherID,
        string attachPhone, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("phone", phone);
        form.AddField("userid", userID.ToString());
        form.AddField("token", token);
        form.AddField("active_code", activeCode);
        form.AddField("voucher_id", voucherID);
        form.AddField("attach_phone", attachPhone);
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_ACTIVE_CODE_UPDATE_INFO);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                Debug.Log("Active update:" + www.responseCode);
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                if (response.resultCode == 1)
                {
                    PlayerPrefs.DeleteAll();
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Loads the profile with a 5-second timeout. On success it syncs unlocked and event stickers
    /// into their managers, patches a just-finished lesson into the parsed levelInfos, then updates
    /// the "unlockLevel" pref through GetMaxUnlockedLevel.
    /// </summary>
    public IEnumerator ApiProfileUser(string profileid, string token, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_PROFILE_USER, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("lang", GetLanguageString());
            www.timeout = 5;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_PROFILE_USER);
                callback(false);
            }
            else
            {
                profileUser = new ProfileUser();
                string jsonText = www.downloadHandler.text;
                JsonSerializerSettings setting = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                profileUser = JsonConvert.DeserializeObject<ProfileUser>(jsonText, setting);
                // Sticker ids arrive as strings and are read with int.Parse. The local sticker
                // profile is overridden even when the reply has no sticker list; it then receives
                // an empty list.
                List<int> stickers = new List<int>();
                if (profileUser != null && profileUser.data != null && profileUser.data.unlockedStickers != null)
                {
                    foreach (string item in profileUser.data.unlockedStickers)
                    {
                        int stickerId = int.Parse(item);
                        stickers.Add(stickerId);
                    }
                }

                LocalStickerProfile.Instance.OverideProfileFromServer(stickers);

                //Load event sticker
                if (profileUser != null && profileUser.data != null && profileUser.data.eventStickers != null)
                {
                    // Event stickers are synced only when the reply contains that list. Without
                    // it, TetEventManager keeps its current state.
                    List<int> listEventSticker = new List<int>();
                    foreach (string item in profileUser.data.eventStickers)
                    {
                        int stickerId = int.Parse(item);
                        listEventSticker.Add(stickerId);
                    }
                    TetEventManager.Instance.SyncListUnlockedFromProfile(listEventSticker);
                }

                // Update trứng nếu hoàn thành bài
                //expected: profileUser.data.levelInfos bang null trường hợp user dang nhap lần đầu tiên
                if (profileUser.data != null && !String.IsNullOrEmpty(VideoCallData.keyLesson)
                                             && VideoCallData.tempScore == 100
                                             && !string.IsNullOrEmpty(VideoCallData.levelId)
                                             && !string.IsNullOrEmpty(VideoCallData.lessonId)
                                             && profileUser.data.levelInfos != null
                                             && profileUser.data.levelInfos.ContainsKey(VideoCallData.levelId))
                {
                    // Only adds: the lesson is appended to lessonFinished and given an entry of
                    // 100 points only where each is missing, so any finished entry or score the
                    // server already sent is kept.
                    if (!profileUser.data.levelInfos[VideoCallData.levelId]
                        .lessonFinished.Exists(x => x.Equals(VideoCallData.lessonId)))
                    {
                        profileUser.data.levelInfos[VideoCallData.levelId].lessonFinished.Add(VideoCallData.lessonId);
                    }

                    if (!profileUser.data.levelInfos[VideoCallData.levelId].lessonPoints
                        .ContainsKey(VideoCallData.lessonId))
                    {
                        profileUser.data.levelInfos[VideoCallData.levelId].lessonPoints.Add(VideoCallData.lessonId,
                            (float)VideoCallData.tempScore);
                    }
                }

                // Runs after the patch, which changes only lesson lists and points. A level counts
                // here only if the reply itself marked isFinishedLevel.
                GetMaxUnlockedLevel();
                callback(true);
            }
        }
    }

    /// <summary>
    /// Uses GET instead of POST. The reply goes into dataShareImage, and resultCode 1 is the
    /// success case.
    /// </summary>
    public IEnumerator ApiGetImageShare(string userid, string profileid, Action<bool> callback)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.API_GET_IMAGE_SHARE))
        {
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_IMAGE_SHARE);
                callback(false);
            }
            else
            {
                dataShareImage = new DataShareImage();
                string jsonText = www.downloadHandler.text;
                dataShareImage = JsonConvert.DeserializeObject<DataShareImage>(jsonText);
                if (dataShareImage.resultCode == 1)
                {
                    callback(true);
                }
            }
        }
    }

    /// <summary>
    /// Log calls with no callback that only write the result to the Unity log. The overloads differ
    /// in which of the part, step, action and timer headers they add.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string userid, string deviceid, string lessonid)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                Debug.Log("SaveLogReport:" + jsonText);
            }
        }
    }

    /// <summary>
    /// Adds part, step and action headers to the basic log report.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string userid, string deviceid, string lessonid, string partid,
        string stepid, string action)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("stepid", stepid);
            www.SetRequestHeader("action", action);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                Debug.Log("SaveLogReport:" + jsonText);
            }
        }
    }

    /// <summary>
    /// Adds a timer header to the part, step and action form.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string userid, string deviceid, string lessonid, string partid,
        string stepid, string timer, string action)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("partid", partid);
            www.SetRequestHeader("stepid", stepid);
            www.SetRequestHeader("action", action);
            www.SetRequestHeader("timer", timer);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                Debug.Log("SaveLogReport:" + jsonText);
            }
        }
    }

    /// <summary>
    /// Reports a download failure through the same log endpoint, with a fixed action value of "16"
    /// plus the file path and error text.
    /// </summary>
    public IEnumerator ApiSaveLogDownloadError(string userid, string deviceid, string filePath,
        string ErrorMsg)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("file_path", filePath);
            www.SetRequestHeader("error_msg", ErrorMsg);
            www.SetRequestHeader("action", "16");
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                Debug.Log("SaveLogReport:" + jsonText);
            }
        }
    }

    /// <summary>
    /// Same log endpoint with a fixed action value of "17". Unlike the other log calls, it sends no
    /// language header.
    /// </summary>
    public IEnumerator ApiSaveLogMicroPhonePermission(string userid, string deviceid)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_SAVE_LOG_REPORT, form))
        {
            www.SetRequestHeader("userid", userid);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("action", "17");
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_SAVE_LOG_REPORT);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                Debug.Log("SaveLogReport:" + jsonText);
            }
        }
    }

    /// <summary>
    /// Checks a stored token with a 10-second timeout. Unlike the login calls, success refreshes
    /// the saved user id, profile id and token without clearing the other prefs.
    /// </summary>
    public IEnumerator ApiValidateToken(int userID, string token, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_VALIDATE_TOKEN, form))
        {
            www.SetRequestHeader("userid", userID.ToString());
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("lang", GetLanguageString());
            www.timeout = 10;
            yield return www.SendWebRequest();
            Debug.Log(www.responseCode);
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_VALIDATE_TOKEN);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                Debug.Log("UserInfo:" + response.resultCode);
                if (response.resultCode == 1)
                {
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true, response.message);
                }
                else
                {
                    isFailedValidateToken = true;
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Awaitable version of ApiValidateToken without the language header. It applies the same prefs
    /// update on success and sets the same flag on a server refusal, and returns false on any
    /// request failure.
    /// </summary>
    public async UniTask<bool> TaskValidateToken(int userID, string token)
    {
        var form = new WWWForm();
        using (var www = UnityWebRequest.Post(LocalPathUtils.API_VALIDATE_TOKEN, form))
        {
            try
            {
                www.SetRequestHeader("userid", userID.ToString());
                www.SetRequestHeader("token", token);
                www.timeout = 10;
                await www.SendWebRequest();
            }
            catch (UnityWebRequestException e)
            {
                Debug.Log(e);
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_VALIDATE_TOKEN);
                return false;
            }

            var response = new ResponseMessage();
            var json = www.downloadHandler.text;
            response = JsonConvert.DeserializeObject<ResponseMessage>(json);
            
            if (response.resultCode == 1)
            {
                userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                
                return true;
            }

            isFailedValidateToken = true;
            return false;
        }
    }

    /// <summary>
    /// Updates a profile's name, birthday and gender, with an optional avatar. An empty byte array
    /// adds no image field. Success re-stores the user ids and token without clearing prefs.
    /// </summary>
    public IEnumerator ApiUpdateProfileInfo(string fullName, string birthday, int gender, byte[] bytes,
        int profileID, string token,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("fullname", fullName);
        form.AddField("birthday", birthday);
        form.AddField("gender", gender.ToString());
        form.AddField("profileid", profileID);
        form.AddField("token", token);
        // AddBinaryData makes the form multipart, so the request is sent as multipart/form-data
        // only when image bytes are present.
        if (bytes.Length != 0)
        {
            form.AddBinaryData("image", bytes);
        }

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_PROFILE_INFO, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_PROFILE_INFO);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                if (response.resultCode == 1)
                {
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// typeInput selects the one field to send: 0 fullname, 1 phone, 2 username, 3 email, 4
    /// address, 5 password. Any other value sends only userid and token. Example: typeInput 3 adds
    /// only the email field, and the other optional arguments are ignored.
    /// </summary>
    public IEnumerator ApiUpdateUserInfo(int userID, string token, int typeInput,
        Action<bool, string> callback, string phoneNumbers = null, string fullName = null, string address = null,
        string email = null, string password = null, string userName = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("userid", userID.ToString());
        form.AddField("token", token);
        switch (typeInput)
        {
            case 0:
                // ReSharper disable once Unity.ExpensiveCode
                form.AddField("fullname", fullName);
                break;
            case 1:
                // ReSharper disable once Unity.ExpensiveCode
                form.AddField("phone", phoneNumbers);
                break;
            case 2:
                // ReSharper disable once Unity.ExpensiveCode
                form.AddField("username", userName);
                break;
            case 3:
                // ReSharper disable once Unity.ExpensiveCode
                form.AddField("email", email);
                break;
            case 4:
                // ReSharper disable once Unity.ExpensiveCode
                form.AddField("address", address);
                break;
            case 5:
                // ReSharper disable once Unity.ExpensiveCode
                form.AddField("password", password);
                break;
        }

        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_USER_INFO, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_USER_INFO);
                callback(false, www.error);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseMessage>(json);
                Debug.Log(response.resultCode);
                Debug.Log(response.message);
                if (response.resultCode == 1)
                {
                    userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                    PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                    PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                    PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Loads one lesson's report into lessonReport.
    /// </summary>
    public IEnumerator ApiLessonReport(string profileid, string token, string lessonid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LESSON_REPORT, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("lessonid", lessonid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LESSON_REPORT);
                callback(false);
            }
            else
            {
                lessonReport = new LessonReport();
                string jsonText = www.downloadHandler.text;
                lessonReport = JsonConvert.DeserializeObject<LessonReport>(jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// The level header comes from the "TextLevel" pref, which defaults to "1", not from a
    /// parameter. A login that clears prefs therefore resets it to "1".
    /// </summary>
    public IEnumerator ApiTeacherCommentReport(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        string level = PlayerPrefs.GetString("TextLevel", "1");
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_TEACHER_COMMENT, form))
        {
            www.SetRequestHeader("level", level);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_TEACHER_COMMENT);
                callback(false);
            }
            else
            {
                teacherComment = new TeacherComment();
                string jsonText = www.downloadHandler.text;
                Debug.Log("Lesson TeacherComment:" + jsonText);
                teacherComment = JsonConvert.DeserializeObject<TeacherComment>(jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Uses the config endpoint but reads only the banner list. The reply is parsed in steps: the
    /// top level as a dictionary, its "data" value turned back into JSON text and parsed again,
    /// then "banners" parsed as a list of DataBanner.
    /// </summary>
    public IEnumerator ApiGetBanner(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_CONFIG, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_CONFIG);
                callback(false);
            }
            else
            {
                Dictionary<string, object> mydeserializedClass = JsonConvert.DeserializeObject<Dictionary<string, object>>(www.downloadHandler.text);
                Dictionary<string, object> mydic = JsonConvert.DeserializeObject<Dictionary<string, object>>(mydeserializedClass["data"].ToString());

                // A missing or malformed banners entry is only logged. dataBanner keeps its
                // previous list and the callback still reports true.
                try
                {
                    dataBanner = JsonConvert.DeserializeObject<List<DataBanner>>(mydic["banners"].ToString());
                }
                catch (Exception e)
                {
                    Debug.Log("??????????????: " + e);
                }

                callback(true);
            }
        }
        
    }

    /// <summary>
    /// Loads the full config into dataConfig with a 5-second timeout. The platform value is sent in
    /// a platformAction header rather than a platform header.
    /// </summary>
    public IEnumerator ApiGetConfig(string deviceid, string gender, string subtitle, string platform,
        Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_CONFIG, form))
        {
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("gender", gender);
            www.SetRequestHeader("subtitle", subtitle);
            www.SetRequestHeader("platformAction", platform);
            www.SetRequestHeader("lang", GetLanguageString());
            www.timeout = 5;

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_CONFIG);
                callback(false);
            }
            else
            {
                dataConfig = new DataConfig();
                string jsonText = www.downloadHandler.text;
                Debug.Log("Data Config:" + jsonText);
                dataConfig = JsonConvert.DeserializeObject<DataConfig>(jsonText);

                callback(true);
            }
        }
    }

    /// <summary>
    /// Awaitable config load that also sends version and devicetype but no language header. After
    /// parsing, it applies the category limits to DataManager.
    /// </summary>
    public async UniTask<bool> TaskGetConfig(string deviceid, string gender, string subtitle, string platform)
    {
        var form = new WWWForm();
        using (var www = UnityWebRequest.Post(LocalPathUtils.API_GET_CONFIG, form))
        {
            try
            {
                www.SetRequestHeader("deviceid", deviceid);
                www.SetRequestHeader("gender", gender);
                www.SetRequestHeader("subtitle", subtitle);
                www.SetRequestHeader("platformAction", platform);
                www.SetRequestHeader("version", Application.version);
                www.SetRequestHeader("devicetype", GetPlatform());
                www.timeout = 5;
                await www.SendWebRequest();
            }
            catch (UnityWebRequestException e)
            {
                Debug.Log(e);
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_CONFIG);
                return false;
            }

            dataConfig = new DataConfig();
            var jsonText = www.downloadHandler.text;
            dataConfig = JsonConvert.DeserializeObject<DataConfig>(jsonText);


            //Category count
            foreach (var NodeConfig in instance.dataConfig.data.configs)
            {
                //catetory=n
                if (NodeConfig.key.Equals("CATEGORY_GAME_LOGIN"))
                {
                    // CATEGORY_GAME_LOGIN is clamped to the range 1 to 10: "15" stores 10, "0" or
                    // "-3" store 1, and "7" stores 7. A non-numeric value makes int.Parse throw.
                    if (int.Parse(NodeConfig.value) > 10)
                    {
                        DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin = 10;
                    }
                    else if (int.Parse(NodeConfig.value) <= 0)
                    {
                        DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin = 1;
                    }
                    else
                    {
                        DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin = int.Parse(NodeConfig.value);
                    }
                }

                if (NodeConfig.key.Equals("CATEGORY_GAME_COMPLETE_LESSON"))
                {
                    // CATEGORY_GAME_COMPLETE_LESSON uses the same 1 to 10 clamp, with the same
                    // int.Parse behaviour.
                    if (int.Parse(NodeConfig.value) > 10)
                    {
                        DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson = 10;
                    }
                    else if (int.Parse(NodeConfig.value) <= 0)
                    {
                        DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson = 1;
                    }
                    else
                    {
                        DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson =
                            int.Parse(NodeConfig.value);
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Registers a push token for a user. The token header carries the firebaseToken argument, not
    /// a login token.
    /// </summary>
    public IEnumerator ApiAddNotifyToken(int userID, string firebaseToken, string deviceOS,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_ADD_NOTIFY_TOKEN, form))
        {
            www.SetRequestHeader("userid", userID.ToString());
            www.SetRequestHeader("token", firebaseToken);
            www.SetRequestHeader("deviceos", deviceOS);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_ADD_NOTIFY_TOKEN);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Replaces notifyDatas with the parsed list. The callback reports true only when at least one
    /// notification came back. An id header is added only when id is non-empty.
    /// </summary>
    public IEnumerator ApiGetAllNotifies(string userID, Action<bool> callback, string id = null)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_ALL_NOTIFY, form))
        {
            www.SetRequestHeader("userid", userID);
            www.SetRequestHeader("lang", GetLanguageString());
            if (!string.IsNullOrEmpty(id))
            {
                www.SetRequestHeader("id", id);
            }

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_ALL_NOTIFY);
                callback(false);
            }
            else
            {
                notifyDatas = new List<NotifyData>();
                string jsonText = www.downloadHandler.text;
                // A parse error is swallowed and leaves the empty list created just before, so it
                // shows up as a false callback rather than an exception.
                try
                {
                    notifyDatas = JsonConvert.DeserializeObject<List<NotifyData>>(jsonText);
                }
                catch (Exception)
                {}

                if (notifyDatas.Count > 0)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    public IEnumerator ApiTotalNotifyUnread(string userID, string id = null)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_TOTAL_NOTIFY_UNREAD, form))
        {
            www.SetRequestHeader("userid", userID);
            www.SetRequestHeader("lang", GetLanguageString());
            if (!string.IsNullOrEmpty(id))
            {
                www.SetRequestHeader("id", id);
            }

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_TOTAL_NOTIFY_UNREAD);
            }
            else
            {
                // The reply's "data" value is read through a dynamic JObject and converted to int
                // on assignment; for example {"data":3} sets notifyCounter to 3. A failure is only
                // logged and keeps the previous count.
                dynamic data = JObject.Parse(www.downloadHandler.text);
                notifyCounter = data["data"];
            }
        }
    }

    /// <summary>
    /// Marks one notification as read. The response and any error are ignored.
    /// </summary>
    public IEnumerator ApiMarkReadNotify(string id)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_MARK_READ_NOTIFY, form))
        {
            www.SetRequestHeader("id", id);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
        }
    }

    /// <summary>
    /// Requests an OTP for a phone. Only resultCode 1 counts as success, and the server message is
    /// passed on in both cases.
    /// </summary>
    public IEnumerator ApiGetOTP(string phoneNumbers, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_OTP, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_OTP);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    Debug.Log("GetOTP " + response.resultCode + " " + response.message);
                    callback(true, response.message);
                }
                else
                {
                    Debug.Log("GetOTP " + response.resultCode + " " + response.message);
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Checks the entered OTP for the phone. Only resultCode 1 counts as a match.
    /// </summary>
    public IEnumerator ApiCheckOTP(string phoneNumbers, string otp, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_OTP, form))
        {
            www.SetRequestHeader("phone", phoneNumbers);
            www.SetRequestHeader("otp", otp);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_OTP);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    Debug.Log("CheckOTP " + response.resultCode + " " + response.message);
                    callback(true, response.message);
                }
                else
                {
                    Debug.Log("CheckOTP " + response.resultCode + " " + response.message);
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Loads a user's devices into dataListDevice. The header is spelled userId here and in
    /// ApiDeleteDevice, unlike the userid used by other calls.
    /// </summary>
    public IEnumerator ApiGetListDevice(string userId, string token, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LIST_DEVICE, form))
        {
            www.SetRequestHeader("userId", userId);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LIST_DEVICE);
                callback(false);
            }
            else
            {
                dataListDevice = new DataListDevice();
                string jsonText = www.downloadHandler.text;
                dataListDevice = JsonConvert.DeserializeObject<DataListDevice>(jsonText);
                Debug.Log("LIST DEVICE: " + jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Removes one device from a user's list. Success is resultCode 1, and the server message is
    /// passed on either way.
    /// </summary>
    public IEnumerator ApiDeleteDevice(string userId, string token, string deviceid, Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_DELETE_DEVICE, form))
        {
            www.SetRequestHeader("userId", userId);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("deviceid", deviceid);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_DELETE_DEVICE);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    Debug.Log("CheckOTP " + response.resultCode + " " + response.message);
                    callback(true, response.message);
                }
                else
                {
                    Debug.Log("CheckOTP " + response.resultCode + " " + response.message);
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Loads sticker topics into dataListStickerTopic. The reply is parsed as a bare JSON array.
    /// </summary>
    public IEnumerator ApiGetStickerTopic(Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_STICKER_TOPIC, form))
        {
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_STICKER_TOPIC);
                callback(false);
            }
            else
            {
                dataListStickerTopic = new List<DataListStickerTopic>();
                string jsonText = www.downloadHandler.text;
                dataListStickerTopic = JsonConvert.DeserializeObject<List<DataListStickerTopic>>(jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Saves one key-value setting for a profile. Any non-error response counts as success; the
    /// body is only logged.
    /// </summary>
    public IEnumerator ApiUpdateUserSetting(string profileid, string token, string hash, string key,
        string value, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UPDATE_USER_SETTING, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("hash", hash);
            www.SetRequestHeader("key", key);
            www.SetRequestHeader("value", value);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UPDATE_USER_SETTING);
                callback(false);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                Debug.Log("UPDATEUSERSETTING" + jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Reads one setting for a profile into dataGetUserSeting. Any non-error response counts as
    /// success.
    /// </summary>
    public IEnumerator ApiGetUserSetting(string profileid, string token, string hash, string key, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_USER_SETTING, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("hash", hash);
            www.SetRequestHeader("key", key);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_USER_SETTING);
                callback(false);
            }
            else
            {
                dataGetUserSeting = new DataGetUserSeting();
                string jsonText = www.downloadHandler.text;
                dataGetUserSeting = JsonConvert.DeserializeObject<DataGetUserSeting>(jsonText);
                Debug.Log("GET USER SETTING" + jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Loads a live class's games and registers the class as a part, so TaskGetListGame can look it
    /// up like a lesson part. On resultCode 1 each game is upserted into dicData and its id added
    /// to a new status entry flagged isLiveClass, with statusDoneDataPart still false.
    /// </summary>
    public IEnumerator ApiGetLiveClass(string liveid, string profileid, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LIVE_CLASS, form))
        {
            www.SetRequestHeader("liveid", liveid);
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LIVE_CLASS);
                callback(false);
            }
            else
            {
                string jsonText = www.downloadHandler.text;
                Debug.Log("GET Live Class data: " + jsonText);
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(jsonText);
                if (response.resultCode == 1)
                {
                    dataGameLiveClass = new DataGameLiveClass();
                    dataGameLiveClass = JsonConvert.DeserializeObject<DataGameLiveClass>(jsonText);
                    PartResourcesStatus partResourcesStatus = new PartResourcesStatus
                    {
                        isLiveClass = true,
                        partIdentity = dataGameLiveClass.data.info.id,
                        statusDoneDataPart = false,
                        statusDoneResources = false,
                        listStepsId = new List<int>()
                    };
                    foreach (Data item in dataGameLiveClass.data.games)
                    {
                        partResourcesStatus.listStepsId.Add(item.id);
                        if (!dicData.ContainsKey(item.id.ToString()))
                        {
                            dicData.Add(item.id.ToString(), item);
                        }
                        else
                        {
                            dicData[item.id.ToString()] = item;
                        }
                    }
                    // An existing entry with the same part id is removed and the new one appended.
                    // A repeat call therefore resets that entry's flags and moves it to the end of
                    // the list.
                    for (int i = 0; i < LessonAndPartIdentity.partIdentity.Count; i++)
                    {
                        if (LessonAndPartIdentity.partIdentity[i].partIdentity == partResourcesStatus.partIdentity)
                        {
                            LessonAndPartIdentity.partIdentity.RemoveAt(i);
                            break;
                        }
                    }

                    LessonAndPartIdentity.partIdentity.Add(partResourcesStatus);

                    // Sets the class id as the current idPart in DataManager, so the next
                    // part-based step works on this class.
                    DataManager.Instance.jalnenixKeyInt.idPart = dataGameLiveClass.data.info.id;
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    /// <summary>
    /// Loads the live class list into dataListInfoLiveClass from the V2 endpoint, with the
    /// isallowperonal header fixed at "1".
    /// </summary>
    public IEnumerator ApiGetListInfoLiveClass(string profileID, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LIST_INFO_LIVE_CLASS_V2, form))
        {
            Debug.Log("profileid: " + profileID + ", version: " + Application.version +
                       ", devicetype: " + GetPlatform() + ", lang: " + GetLanguageString());
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("version", Application.version);
            www.SetRequestHeader("devicetype", GetPlatform());
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("isallowperonal", "1");
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LIST_INFO_LIVE_CLASS_V2);
                callback(false);
            }
            else
            {
                dataListInfoLiveClass = new DataListInfoLiveClass();
                string jsonText = www.downloadHandler.text;
                dataListInfoLiveClass = JsonConvert.DeserializeObject<DataListInfoLiveClass>(jsonText);
                Debug.Log("GET List InFo Live Class: " + jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Uploads one game's score and time for a live class. There is no retry on failure.
    /// </summary>
    public IEnumerator ApiUpPointLiveClass(string profileid, string token, string liveid, string gameid, string point,
        string time,
        Action<bool, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_UP_POINT_LIVE_CLASS, form))
        {
            www.SetRequestHeader("profileid", profileid);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("liveid", liveid);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("gameid", gameid);
            www.SetRequestHeader("time", time);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_UP_POINT_LIVE_CLASS);
                callback(false, "");
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true, response.message);
                }
                else
                {
                    callback(false, response.message);
                }
            }
        }
    }

    /// <summary>
    /// Loads a game's ranking into rankingLiveClass with a 2-second timeout, the shortest in this
    /// class, so a slow reply turns into a false callback quickly.
    /// </summary>
    public IEnumerator ApiGetRankingGameLiveClass(string liveid, string gameid, string profileid,
        Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_LIST_RANKING, form))
        {
            www.SetRequestHeader("liveid", liveid);
            www.SetRequestHeader("gameid", gameid);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("profileid", profileid);
            www.timeout = 2;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_LIST_RANKING);
                callback(false);
            }
            else
            {
                rankingLiveClass = new RankingLiveClass();
                string jsonText = www.downloadHandler.text;
                Debug.Log("GET RANKING Live Class: " + jsonText);
                rankingLiveClass = JsonConvert.DeserializeObject<RankingLiveClass>(jsonText);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Loads reaction info into reactInfo with the same lenient settings as the unit list; numreact
    /// is passed through as a header.
    /// </summary>
    public IEnumerator ApiGetReactInfo(string liveid, string profileid, string numreact, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_GET_REACT_INFO, form))
        {
            www.SetRequestHeader("liveid", liveid);
            www.SetRequestHeader("numreact", numreact);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("profileid", profileid);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_GET_REACT_INFO);
                callback(false);
            }
            else
            {
                reactInfo = new ReactInfo();
                string jsonText = www.downloadHandler.text;
                JsonSerializerSettings setting = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };
                reactInfo = JsonConvert.DeserializeObject<ReactInfo>(jsonText, setting);
                callback(true);
            }
        }
    }

    /// <summary>
    /// Reports true only for resultCode 1. The server message is not passed on.
    /// </summary>
    public IEnumerator CheckEmail(string email, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CHECK_EMAIL, form))
        {
            www.SetRequestHeader("email", email);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CHECK_EMAIL);
                callback(false);
            }
            else
            {
                ResponseMessage response = new ResponseMessage();
                response = JsonConvert.DeserializeObject<ResponseMessage>(www.downloadHandler.text);
                if (response.resultCode == 1)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    /// <summary>
    /// Email-only login with the same callback codes and prefs handling as
    /// ApiLoginByUserNameAndPassword, but without a password header.
    /// </summary>
    public IEnumerator ApiLoginByEmail(string userName, Action<int, string, string> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_LOGIN_BY_EMAIL, form))
        {
            www.SetRequestHeader("email", userName);
            www.SetRequestHeader("deviceid", deviceID);
            www.SetRequestHeader("deviceName", deviceName);
            www.SetRequestHeader("deviceModel", deviceModel);
            www.SetRequestHeader("ramdevice", ramdevice);
            www.SetRequestHeader("screenSize", screenSize);
            www.SetRequestHeader("openGL_ES_Versions", openGL_ES_Versions);
            www.SetRequestHeader("osSystem", osSystem);
            www.SetRequestHeader("lang", GetLanguageString());
            www.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
            www.SetRequestHeader("Accept", "text/csv");
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_LOGIN_BY_EMAIL);
                callback(0, www.error, "");
            }
            else
            {
                ResponseLoginByUserNamePassword response = new ResponseLoginByUserNamePassword();
                string json = www.downloadHandler.text;
                response = JsonConvert.DeserializeObject<ResponseLoginByUserNamePassword>(json);

                if (response.resultCode == 1)
                {
                    if (String.IsNullOrEmpty(response.isOfflineChannel))
                    {
                        PlayerPrefs.DeleteAll();
                        userInfo = JsonConvert.DeserializeObject<UserInfo>(json);
                        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, userInfo.info.id);
                        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, userInfo.users[0].id);
                        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, userInfo.access_token[0].token);
                        callback(1, response.message, userName);
                    }
                    else
                    {
                        if (int.Parse(response.isOfflineChannel) == 1)
                        {
                            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, response.token);
                            callback(2, response.message, userName);
                        }
                    }
                }
                else
                {
                    callback(0, response.message, userName);
                }
            }
        }
    }

    /// <summary>
    /// Sends a reaction for a live class. The profileId value goes in a username header when
    /// isBuildAndroidNative_IOS is true and in a profileId header otherwise. Results are only
    /// logged.
    /// </summary>
    public IEnumerator ApiPushReact(string token, bool isBuildAndroidNative_IOS, string profileId, string liveId)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_PUSH_REACT, form))
        {
            www.SetRequestHeader("token", token);
            if (isBuildAndroidNative_IOS)
            {
                www.SetRequestHeader("username", profileId);
            }
            else
            {
                www.SetRequestHeader("profileId", profileId);
            }
            www.SetRequestHeader("liveId", liveId);
            www.SetRequestHeader("lang", GetLanguageString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_PUSH_REACT);
            }
            else
            {
                Debug.Log("PUSH REACT SUCCESS");
            }
        }
    }

    /// <summary>
    /// Parses the reply twice: first as Response to read resultCode, then, for 1, as DataCategories
    /// with lenient settings. Any other code reports false and leaves dataCategories as it was.
    /// </summary>
    public IEnumerator ApiGetListMainCategory(string levelID, string profileID, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CATEGORY_LIST, form))
        {
            www.SetRequestHeader("level", levelID);
            www.SetRequestHeader("profileid", profileID);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CATEGORY_LIST);
                callback(false);
            }
            else
            {
                Response res = new Response();
                string jsonText = www.downloadHandler.text;
                res = JsonConvert.DeserializeObject<Response>(jsonText);
                if (res.resultCode == 1)
                {
                    dataCategories = new DataCategories();
                    
                    JsonSerializerSettings setting = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    dataCategories = JsonConvert.DeserializeObject<DataCategories>(jsonText, setting);
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    /// <summary>
    /// Same as ApiGetListMainCategory, sent to the CATEGORY_V2 endpoint, and it also writes to
    /// dataCategories.
    /// </summary>
    public IEnumerator ApiGetListMainCategory_V2(string levelID, string profileID, Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.CATEGORY_V2, form))
        {
            www.SetRequestHeader("level", levelID);
            www.SetRequestHeader("profileid", profileID);
            Debug.Log("url: " + LocalPathUtils.CATEGORY_V2 + " " + levelID + " ---" + profileID);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.CATEGORY_V2);
                callback(false);
            }
            else
            {
                Response res = new Response();
                string jsonText = www.downloadHandler.text;
                res = JsonConvert.DeserializeObject<Response>(jsonText);

                if (res.resultCode == 1)
                {
                    dataCategories = new DataCategories();
                    JsonSerializerSettings setting = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    dataCategories = JsonConvert.DeserializeObject<DataCategories>(jsonText, setting);
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
        }
    }

    //API GET LIST CATEGORY BY TYPE (LIST CAT WORD)
    public IEnumerator ApiGetListCategoryByType(string profileID, string levelID, string categoryID, int categoryType,
        string categoryName, Action<bool, int, string> callback)
    {
        // On success the callback echoes categoryType and categoryName from the arguments; any
        // failure reports -1 and an empty name. The result goes into categoryDataList.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CATEGORY_LIST_BY_TYPE, form))
        {
            www.SetRequestHeader("level", levelID);
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("categoryid", categoryID);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CATEGORY_LIST_BY_TYPE);
                callback(false, -1, "");
            }
            else
            {
                Response res = new Response();
                string jsonText = www.downloadHandler.text;
                res = JsonConvert.DeserializeObject<Response>(jsonText);
                if (res.resultCode == 1)
                {
                    categoryDataList = new CategoryListByType();
                    JsonSerializerSettings setting = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    categoryDataList = JsonConvert.DeserializeObject<CategoryListByType>(jsonText, setting);
                    callback(true, categoryType, categoryName);
                }
                else
                {
                    callback(false, -1, "");
                }
            }
        }
    }

    //API GET LIST CATEGOTY IN UNIT
    public IEnumerator ApiGetListCategoryGamesInUnit(string profileID, int unitID, string unitName,
        Action<bool, int, string> callback)
    {
        // On success the callback echoes unitID and unitName; any failure reports -1 and an empty
        // name. The parsed list goes into categoryListGame.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CATEGORY_LIST_GAME_UNIT, form))
        {
            www.disposeCertificateHandlerOnDispose = true;
            www.disposeDownloadHandlerOnDispose = true;

            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("unitid", unitID.ToString());
            Debug.Log("profile id: " + profileID);
            Debug.Log("unit id: " + unitID);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CATEGORY_LIST_GAME_UNIT);
                callback(false, -1, "");
            }
            else
            {
                Response res = new Response();
                string jsonText = www.downloadHandler.text;
                res = JsonConvert.DeserializeObject<Response>(jsonText);
                if (res.resultCode == 1)
                {
                    categoryListGame = new CategoryListGame();
                    JsonSerializerSettings setting = new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    };
                    categoryListGame = JsonConvert.DeserializeObject<CategoryListGame>(jsonText, setting);
                    callback(true, unitID, unitName);
                }
                else
                {
                    callback(false, -1, "");
                }
            }
            www.Dispose();
        }
    }

    //API UP POINT
    public IEnumerator ApiCategoryUpPoint(string profileID, string stepID, string point, string unitID,
        string level, string token, Action<bool> callback)
    {
        // Passes ResultUpPoint.resultCode straight to the Action<bool> callback, so the callback
        // sees the server's result as that type parses it. A transport failure reports false.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_CATEGORY_UP_POINT, form))
        {
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("stepid", stepID);
            www.SetRequestHeader("point", point);
            www.SetRequestHeader("unitid", unitID);
            www.SetRequestHeader("level", level);
            www.SetRequestHeader("token", token);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_CATEGORY_UP_POINT);
                callback(false);
            }
            else
            {
                ResultUpPoint res = JsonConvert.DeserializeObject<ResultUpPoint>(www.downloadHandler.text);
                callback(res.resultCode);
            }
            www.Dispose();
        }
    }

    //API Tet UP Sticker In Store
    public IEnumerator ApiTetUpSticker(string profileID, string token, int stickerID,
        Action<bool> callback)
    {
        // Buys a sticker in the event store. callback may be null here, because the ?.Invoke calls
        // skip a null delegate.
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_TET_UP_STICKER, form))
        {
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("token", token);
            www.SetRequestHeader("stickerid", stickerID.ToString());
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_TET_UP_STICKER);
                callback?.Invoke(false);
            }
            else
            {
                ResultUpPoint res = JsonConvert.DeserializeObject<ResultUpPoint>(www.downloadHandler.text);
                callback?.Invoke(res.resultCode);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Sends a profile's age and phone and reports the parsed resultCode. The raw body is logged
    /// first, and a null callback is allowed.
    /// </summary>
    public IEnumerator ApiAgeCategory(string profileID, string phoneNumber, string age,
        Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_AGE_CATEGORY, form))
        {
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("phone", phoneNumber);
            www.SetRequestHeader("age", age);
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error + LocalPathUtils.API_AGE_CATEGORY);
                callback?.Invoke(false);
            }
            else
            {
                string test = www.downloadHandler.text;
                Debug.Log("API AGE VALUE: " + www.downloadHandler.text);
                ResultUpPoint res = JsonConvert.DeserializeObject<ResultUpPoint>(test);
                callback?.Invoke(res.resultCode);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Sends the parent's birth year and a step value for a profile. A null callback is allowed,
    /// and the result is reported as in ApiAgeCategory.
    /// </summary>
    public IEnumerator ApiYearOfParent(string profileID, string parentYear, string step,
        Action<bool> callback)
    {
        WWWForm form = new WWWForm();
        using (UnityWebRequest www = UnityWebRequest.Post(LocalPathUtils.API_YEAR_OF_PARENT, form))
        {
            www.SetRequestHeader("profileid", profileID);
            www.SetRequestHeader("parentyear", parentYear);
            www.SetRequestHeader("step", step);
            Debug.Log("year of parent: " + profileID + " " + parentYear + " " + step);
            Debug.Log(www.error + LocalPathUtils.API_YEAR_OF_PARENT);
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(false);
            }
            else
            {
                string test = www.downloadHandler.text;
                Debug.Log("API YEAR PARENT VALUE: " + www.downloadHandler.text);
                ResultUpPoint res = JsonConvert.DeserializeObject<ResultUpPoint>(test);
                callback?.Invoke(res.resultCode);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Maps LeanLocalization's current language name to a two-letter code. Example: "Thai" gives
    /// "th", while any unlisted name, such as "French", gives an empty string, which is then sent
    /// as an empty lang header.
    /// </summary>
    private string GetLanguageString()
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "Vietnamese":
                return "vi";

            case "English":
                return "en";

            case "Thai":
                return "th";

            case "Portuguese":
                return "pt";

            case "Spanish":
                return "es";

            case "Indonesian":
                return "id";
        }

        return "";
    }

    /// <summary>
    /// Returns SystemInfo.deviceUniqueIdentifier, or an empty string when the platform reports
    /// SystemInfo.unsupportedIdentifier instead.
    /// </summary>
    private string GetDeviceID()
    {
        string deviceID = "";
        if (SystemInfo.deviceUniqueIdentifier != SystemInfo.unsupportedIdentifier)
        {
            deviceID = SystemInfo.deviceUniqueIdentifier;
            Debug.Log("deviceUniqueIdentifier: " + deviceID);
        }
        else
        {
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
        }

        return deviceID;
    }

    /// <summary>
    /// Writes the "unlockLevel" pref from the finished flags of levels keyed "24", "25" and "30",
    /// which set 2, 3 and 4. Each finished key overwrites the pref, so when several are finished
    /// the one enumerated last decides. With none finished the stored value is left unchanged, so
    /// this method does not lower it.
    /// </summary>
    void GetMaxUnlockedLevel()
    {
        if (profileUser.data != null)
        {
            // levelInfos may be missing for a first-time user, and is then skipped.
            if (profileUser.data.levelInfos != null && profileUser.data.levelInfos.Count > 0)
            {
                foreach (var item in profileUser.data.levelInfos)
                {
                    if (item.Key.Equals("24"))
                    {
                        if (item.Value.isFinishedLevel)
                        {
                            PlayerPrefs.SetInt("unlockLevel", 2);
                        }
                    }

                    if (item.Key.Equals("25"))
                    {
                        if (item.Value.isFinishedLevel)
                        {
                            PlayerPrefs.SetInt("unlockLevel", 3);
                        }
                    }

                    if (item.Key.Equals("30"))
                    {
                        if (item.Value.isFinishedLevel)
                        {
                            PlayerPrefs.SetInt("unlockLevel", 4);
                        }
                    }
                }
            }
        }
    }
}
