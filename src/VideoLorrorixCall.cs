/*
 * Plays a recorded video call for the lesson named by the static idLevel, idUnit and idLesson,
 * then reports the lesson as finished. Start looks up the lesson's video URL and step in
 * APIRequest unit data and asks VideoCallDownloadCtrl for a local copy. The callback either plays
 * the file, no sooner than five seconds after Start, or shows an error popup. When the video
 * reaches its end, the score is submitted, PlayerPrefs unlock progress and flags are updated, the
 * cached video is deleted and the home scene is loaded. The exit and quit buttons also return
 * home; exit first deletes the video when the lesson is already finished.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.Android;
using Newtonsoft.Json;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class VideoLorrorixCall : MonoBehaviour
{
    public static int idLevel; 
    public static int idUnit; 
    public static int idLesson;

    public static bool isShowCam = false;
    CancellationTokenSource _cancellationTokenSource;
    
    public VideoPlayer vp;
    public GameObject cam;
    public GameObject groupBtnQuit;
    public GameObject vpWait;
    public PopupLorrorixCallController popUpController;
    public GameObject mCameraWindows;
    bool canSeek6Seconds = true;

    /// <summary>
    /// Both stay -1 when GetURLVideo finds no lesson with idLesson.
    /// </summary>
    int idPart = -1;
    int idStep = -1; 
    string urlVideo = "";
    string mVideoPath;

    /// <summary>
    /// Seconds since Start, advanced by Update; PlayVideoCall uses it to hold the waiting screen
    /// for at least five seconds.
    /// </summary>
    float mTimer;

    void Start()
    {
        // Forces a 9:16 windowed resolution from the display height, e.g. a 1920 pixel tall
        // display gives 1080 by 1920.
        Screen.SetResolution((Display.main.systemHeight * 9) / 16, Display.main.systemHeight, false);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);

        _cancellationTokenSource = new CancellationTokenSource();

        // Must run before the URL is built, since it fills urlVideo, idPart and idStep.
        GetURLVideo();

        string url = LocalPathUtils.domain + urlVideo;

        mTimer = 0;
        VideoCallDownloadCtrl.Instance.GetVideoFilePath(idLesson, url, _cancellationTokenSource, OnGetVideoPathDone).Forget();
    }

    void Update()
    {
        mTimer += Time.deltaTime;
    }

    /// <summary>
    /// Callback passed to GetVideoFilePath; it receives the local path and whether a file is
    /// available.
    /// </summary>
    public void OnGetVideoPathDone(string path, bool result)
    {
        if( result )
        {
            mVideoPath = path;
            StartCoroutine(PlayVideoCall());
        }
        else
        {
            popUpController.ShowPopupError();
        }
    }

    /// <summary>
    /// Takes the first lesson, across all units, whose id equals idLesson. If none matches,
    /// urlVideo stays empty and the ids stay -1.
    /// </summary>
    void GetURLVideo()
    {
        foreach( var unit in APIRequest.instance.dataUnit.data )
        {
            foreach( var lesson in unit.lessons )
            {
                if (lesson.id == idLesson)
                {
                    urlVideo = lesson.step.video;
                    idPart = lesson.step.partId;
                    idStep = lesson.step.id;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Waits out the rest of five seconds from Start, e.g. a path ready at 1.8 s waits 3.2 s more.
    /// It then prepares the player, hooks EndVideo to the end of playback and waits for
    /// preparation. Once playback starts, the waiting view is swapped for the quit buttons.
    /// </summary>
    IEnumerator PlayVideoCall()
    {
        if( mTimer <= 5f )
        {
            float timeWait = 5f - mTimer;
            timeWait = Mathf.Clamp(timeWait, 0, 5f);

            yield return new WaitForSeconds(timeWait);
        }

        vp.url = mVideoPath;
        vp.Prepare();

        vp.loopPointReached += EndVideo;
        yield return new WaitUntil(() => vp.isPrepared);
        vp.Play();
        vpWait.SetActive(false);
        groupBtnQuit.SetActive(true);
    }

    /// <summary>
    /// Returns true only when the device OS version, after removing "ios" and parsing, is higher
    /// than the remote osWebcamRequire. For example, 15.2 against 14.0 gives true and 14.0 against
    /// 14.0 gives false; any parse error also gives true.
    /// </summary>
    private bool isShowWebcamByVersionOS()
    {
        try
        {
            Debug.Log("OS DEVICE: " + Define.getOSVersion());

            var versionString = Define.getOSVersion().ToLower().Replace("ios", "").Trim();
            var version = new Version(versionString);
            var compareVersion = new Version(DataManager.Instance.jalnenixRemoteConfig.osWebcamRequire);

            Debug.Log("OS SPLIT: " + version + "---: " + compareVersion);

            var result = compareVersion.CompareTo(version);
            Debug.Log("OS VALUE: " + result);

            if (result >= 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            return true;
        }
    }


    void EndVideo(VideoPlayer vp)
    {
        StartCoroutine(UpPointVideoCall());
    }

    /// <summary>
    /// The quit popup opens only while the video is playing; during loading the button does
    /// nothing.
    /// </summary>
    public void OnClickBtn2()
    {
        if (vp.isPlaying)
        {
            popUpController.ShowPopupQuit();
        }
    }

    /// <summary>
    /// Logs how far the video played, then deletes the cached video if idLesson is already in the
    /// finished list for idLevel. The finished check uses idLesson rather than the lesson being
    /// looped over, so the loops reach it through any type 4 lesson and stop after the first
    /// deletion.
    /// </summary>
    public void OnClickExit()
    {
        UsingFirebaseAnalytic.instance.JalnenixCallEnd(vp.time);

        for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
        {
            bool bExit = false;
            foreach (var lesson in APIRequest.instance.dataUnit.data[i].lessons)
            {
                if (lesson.type == 4)
                {
                    if( APIRequest.instance.profileUser.data != null)
                    {
                        if( APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Contains(idLesson.ToString()) )
                        {                        
                            VideoCallDownloadCtrl.Instance.DeleteVideoFile(LocalPathUtils.domain + urlVideo);
                            bExit = true;
                            break;
                        }
                    }
                }
            }

            if (bExit)
                break;
        }
        ToHomeScene();
    }

    public void OnClickContimue()
    {
        popUpController.HidePanelPopup();
    }

    public void QuitApproved()
    {
        ToHomeScene();
    }

    /// <summary>
    /// Runs when playback ends. Reads the profile id, token and user id from PlayerPrefs, falling
    /// back to -1 or an empty string when absent, and builds the submission.
    /// </summary>
    IEnumerator UpPointVideoCall()
    {
        string idProfile = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string authorization = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string userId=PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();

        string levelId = idLevel.ToString();
        string unitId = idUnit.ToString();
        string lessonId = idLesson.ToString();
        string partId = idPart.ToString();
        // CalAvgPoint must run before steps is serialized below, because it replaces
        // APIRequest.upPoint with the single step that is sent.
        float point = CalAvgPoint();
        string pointString = point.ToString();
       
        VideoCallData.levelId = levelId;
        VideoCallData.lessonId = lessonId;
        // Joins the ids without separators, e.g. level 3, unit 12 and lesson 45 give 31245.
        VideoCallData.keyLesson = levelId + unitId + lessonId;
        VideoCallData.tempScore = 100f;

        string steps = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
        Debug.Log(steps);
        CalculateUnlockLessons();
        int sticker = -1;
        // A sticker id is sent only the first time the lesson is finished; a repeat sends -1.
        if (!APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Exists(x => x.Equals(idLesson.ToString())))
        {
            sticker = LocalStickerProfile.Instance.mUnpinedSticker;
        }
        // The request runs as its own coroutine. This one does not wait for it, but waits a fixed
        // 1.5 s before deleting the video and leaving.
        StartCoroutine(APIRequest.instance.ApiUpPoint(idProfile, authorization, levelId, unitId, lessonId, partId, pointString, steps, userId, sticker, EndUpPoint));
        yield return new WaitForSeconds(1.5f);
       
        VideoCallDownloadCtrl.Instance.DeleteVideoFile(LocalPathUtils.domain + urlVideo);     

        ToHomeScene();
    }

    /// <summary>
    /// Updates unlock progress after a lesson is finished. Neither branch does anything for a
    /// lesson already in the finished list for idLevel, apart from the VIP branch clearing
    /// checkParentGate.
    /// </summary>
    private void CalculateUnlockLessons()
    {
        // The last lesson of the last unit in the list; finishing it skips the VIP unlock steps.
        int _unitCurrentId = APIRequest.instance.dataUnit.data.Count - 1;
        int _unitCurrentCount = APIRequest.instance.dataUnit.data[_unitCurrentId].lessons.Count - 1;
        int _lastestLessonId = APIRequest.instance.dataUnit.data[_unitCurrentId].lessons[_unitCurrentCount].id;
        bool _checkLessonFinished = APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Exists(x => x.Equals(idLesson.ToString()));
      
        // Users with VIP days left take this branch; others take the free-user branch further
        // down.
        if (APIRequest.instance.userInfo.info.days_vip > 0)
        {
            DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
            if (idLesson != _lastestLessonId && !_checkLessonFinished)
            {
                var _unitList = APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);
                var nameUnit = _unitList.info.name.ToUpper();
                UsingFirebaseAnalytic.instance.CompletedUnit(nameUnit, _unitList.info.lessonCode);

                LocalStickerProfile.Instance.DoUnlockSticker();
                StickerManager.Instance.mIsUnlockStickerFromLorrorixCall = true;
                int _unitIndex = APIRequest.instance.dataUnit.data.FindIndex(b => b.info.id == idUnit);

                // The first unit at level 1 is the trial unit; finishing it sets the
                // CompleteUnitTrial flag that the free-user branch reads.
                if (_unitIndex == 0 && DataManager.Instance.getLevel() == 1)
                {
                    PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                    UsingFirebaseAnalytic.instance.CompletedTrialUnit();
                }
           

                // Nothing further when no unit follows idUnit in the list.
                if (_unitIndex + 1 >= APIRequest.instance.dataUnit.data.Count)
                    return;
                var nextUnit = APIRequest.instance.dataUnit.data[_unitIndex + 1];
           
                int numberNextLessonCompleted = 0;
                // Counts finished lessons in the next unit, excluding its last lesson. With 5
                // lessons, only the first 4 are checked, and all 4 must be finished to skip the
                // date step.
                for (int i = 0; i < nextUnit.lessons.Count - 1; i++)
                {
                    if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Exists(x => x.Equals(nextUnit.lessons[i].id.ToString())))
                    {
                        numberNextLessonCompleted++;
                    }
                }
              
                if (numberNextLessonCompleted < nextUnit.lessons.Count - 1)
                {
                    string _timeStartUnlock = "TimeStartUnlock" + idLevel;
                    string _timeEndUnlock = "TimeEndUnlock" + idLevel;

                    if (DataManager.Instance.getLevel() > 1)
                    {
                        // For odd unit indexes (and at level 1 only beyond index 5), stores
                        // today's local date at midnight as the end time. This happens only when a
                        // start time is stored and no end time exists yet.
                        if (_unitIndex % 2 == 1 && string.IsNullOrEmpty(PlayerPrefs.GetString(_timeEndUnlock, "")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(_timeStartUnlock, "")))
                        {
                            var _timeEnd = DateTime.Now.Date;

                            Debug.Log("SET TIME END" + _timeEnd);
                            PlayerPrefs.SetString(_timeEndUnlock, _timeEnd.ToString());
                        }
                    }
                    else
                    { 
                        if (_unitIndex % 2 == 1 && _unitIndex > 5 && string.IsNullOrEmpty(PlayerPrefs.GetString(_timeEndUnlock, "")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(_timeStartUnlock, "")))
                        {
                            var _timeEnd = DateTime.Now.Date;
                      
                            Debug.Log("SET TIME END" + _timeEnd);
                            PlayerPrefs.SetString(_timeEndUnlock, _timeEnd.ToString());
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log("JOHN DAY VIPP == 00000");
            string StrIndexPartMax = "IndexPartMax" + idLevel;
            string _timeEndUnlock = "TimeEndUnlock" + idLevel;
            string unitEnd = "TimeEndUnlock" + idLevel;
            string _timeUnlockPart = "TimeUnlockPart" + idLevel;

            // A free user gains one more unlocked part per newly finished lesson, with today's
            // date stored as the unlock time. At level id 24 this waits until the trial unit is
            // complete.
            if (!_checkLessonFinished)
            {
                if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1 || DataManager.Instance.getIdLevel() != 24)
                {
                    int indexPartMax = PlayerPrefs.GetInt(StrIndexPartMax, 0);
                    indexPartMax = indexPartMax + 1;

                    PlayerPrefs.SetInt(StrIndexPartMax, indexPartMax);
                    var _timeEnd = DateTime.Now.Date;
                    PlayerPrefs.SetString(_timeUnlockPart, _timeEnd.ToString());
                }
            }

            if (!_checkLessonFinished)
            {
                var _unitList = APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);
                var nameUnit = _unitList.info.name.ToUpper();
                UsingFirebaseAnalytic.instance.CompletedUnit(nameUnit, _unitList.info.lessonCode);
                LocalStickerProfile.Instance.DoUnlockSticker();
                StickerManager.Instance.mIsUnlockStickerFromLorrorixCall = true;

                int _unitIndex = APIRequest.instance.dataUnit.data.FindIndex(b => b.info.id == idUnit);
               
                // Finishing the trial unit sets the part count to 2, overriding the increment
                // above, and stores the trial unlock date.
                if (_unitIndex == 0 && DataManager.Instance.getLevel() == 1)
                {
                    PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                    HomeManager.checkEnablePanelPopUpUserFree = true;

                    var _timeUnlock = DateTime.Now.Date;
                    PlayerPrefs.SetString("TimeUnlockUnitTraial", _timeUnlock.ToString());
                    PlayerPrefs.SetInt(StrIndexPartMax, 2);
                    PlayerPrefs.SetString(_timeUnlockPart, _timeUnlock.ToString());
                    UsingFirebaseAnalytic.instance.CompletedTrialUnit();
                }

                if (_unitIndex + 1 >= APIRequest.instance.dataUnit.data.Count)
                    return;
                var nextUnit = APIRequest.instance.dataUnit.data[_unitIndex + 1];
                int numberNextLessonCompleted = 0;
                for(int i=0;i < nextUnit.lessons.Count - 1; i++)
                {
                    if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Exists(x => x.Equals(nextUnit.lessons[i].id.ToString())))
                    {
                        numberNextLessonCompleted++;
                    }
                }
                if (numberNextLessonCompleted < nextUnit.lessons.Count - 1)
                {
                    // checkParentGate is set true except when Define.isThailanVersion() holds;
                    // checkParentGateDone is set in both cases.
                    if (Define.isThailanVersion())
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    }
                    else
                    {
                        DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                    }
                  
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = true;

                    if (DataManager.Instance.getLevel() > 1)
                    {
                        if (_unitIndex % 2 == 1 && string.IsNullOrEmpty(PlayerPrefs.GetString(unitEnd, "")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(_timeEndUnlock, "")))
                        {
                            var endUnit = DateTime.Now.Date;
                            Debug.Log("SET TIME END" + endUnit);
                            PlayerPrefs.SetString(unitEnd, endUnit.ToString());
                        }
                    }
                    else
                    {
                        if (_unitIndex % 2 == 1 && _unitIndex > 5 && string.IsNullOrEmpty(PlayerPrefs.GetString(unitEnd, "")) && !string.IsNullOrEmpty(PlayerPrefs.GetString(_timeEndUnlock, "")))
                        {
                            var endUnit = DateTime.Now.Date;
                            Debug.Log("SET TIME END" + endUnit);
                            PlayerPrefs.SetString(unitEnd, endUnit.ToString());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Logs the server response whether or not the submission succeeded.
    /// </summary>
    private void EndUpPoint(bool result, string res2)
    {
        if (result)
        {
            Debug.Log(res2);
        }
        else
        {
            Debug.Log(res2);
        }
    }

    /// <summary>
    /// Replaces the shared submission with one step keyed by idStep ("-1" if no step was found) and
    /// scored 100, then returns that fixed 100.
    /// </summary>
    float CalAvgPoint()
    {
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();

        StepInfo newEle = new StepInfo();
        newEle.point = 100;

        APIRequest.instance.upPoint.steps.Add(idStep.ToString(), newEle);

        return 100;
    }

    void ToHomeScene()
    {             
        Define.loadScene(Define.SCENE_HOME);
    }

    /// <summary>
    /// Downloads the video to the path LocalPathUtils gives for the current lesson and step, then
    /// plays it or shows the error popup. Cancelling _cancellationTokenSource ends the wait.
    /// </summary>
    async UniTaskVoid DownloadVideo(string url)
    {
        string localPath = LocalPathUtils.GetVideoInGame(DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), idStep.ToString());
        var result = await SaveFile(url, localPath).AttachExternalCancellation(_cancellationTokenSource.Token);

        if(result)
        {
            StartCoroutine(PlayVideoCall());
        }
        else
        {           
            popUpController.ShowPopupError();
        }
    }

    /// <summary>
    /// Streams the response straight to localPath with a 300 second timeout; removeFileOnAbort
    /// deletes a partial file if the request is aborted.
    /// </summary>
    async UniTask<bool> SaveFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.timeout = 300;
            DownloadHandler handler = new DownloadHandlerFile(localPath) { removeFileOnAbort = true };
            www.downloadHandler = handler;

            // Cancellation and other failures thrown by the await land here and return false.
            try
            {
                await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                www.Dispose();
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                www.Dispose();
                return false;
            }
            else
            {
                www.Dispose();
                return true;
            }
        }
    }

    /// <summary>
    /// Cancels and disposes only when no cancel was requested yet, so a second call does nothing.
    /// </summary>
    void UseCancellationTokenSource()
    {
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }
}
