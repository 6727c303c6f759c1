/*
 * Runs a live class screen in Unity. It prepares a streamed lesson video, falling back to a second
 * URL, and seeks it to the server's current playing time. It then shows mini games and ranking
 * panels as the video clock passes each game's appearance and ranking times. Three repeating
 * timers started in Start poll the internet state, flower reactions and the game/ranking schedule,
 * while Update watches for a frozen video clock and rebuilds the player on a stall. The parallel
 * lists listAppearanceTime, listRankingTime and listGame, with the two step indices, are the
 * shared state that ShowGameOrRanking advances and OnApplicationPause recomputes after a resume.
 * Scores from each game feed the ranking panel, and when the video ends their average picks the
 * final cup before the screen is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Game_1_Demo;
using MiniGameFrameWork;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Random = UnityEngine.Random;

public class LiveClassControler : MonoBehaviour
{
    #region Property
    /// <summary>
    /// Parallel to listRankingTime and listGame: entry i of each describes the same game. They are
    /// filled in StartGameLiveClass from the server's games list, with times in seconds of video.
    /// </summary>
    public List<int> listAppearanceTime = new List<int>();
    public List<int> listRankingTime = new List<int>();
    public List<GameObject> listGame = new List<GameObject>();

    private float timeLeft = 10.0f;
    public Tween[] tweenCountDown = new Tween[2];

    public GameObject EffectHoa;
    public GameObject ItemLike;
    public GameObject ParentItemLike;
    public GameObject ParentUI;
    public GameObject TopScore;
    public Image[] ListImgTopScore;

    public GameObject VideoLiveClassParent;
    public GameObject PanelXepHangPrefab;
    public GameObject Video;
    public GameObject listGameObject;

    private float timeEndVideo = 60f;
    public GameObject popupErrorInternet;
    public GameObject mPopupFakeServerError;
    private int indexVideo;
    /// <summary>
    /// Set once a player is prepared and playing. It gates the schedule in ShowGameOrRanking, the
    /// clock and the stall check, and is cleared while a replacement player loads or after the
    /// video ends.
    /// </summary>
    private bool isVideoReady = false;
    /// <summary>
    /// Marks that the very first prepare failed, so OnClickErrorInternetPopup logs its analytics
    /// event only for that start-up case.
    /// </summary>
    private bool isShowErrorConnectServerWhenStart = false;
    /// <summary>
    /// Cancels the awaited video preparation in StartGameLiveClass when this object is destroyed or
    /// the app quits.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = null;

    private GameObject VideoLiveClass;
    /// <summary>
    /// The current VideoPlayer. DetectVideoStuck replaces it, so code that reads this field
    /// afterwards sees the new player.
    /// </summary>
    private VideoPlayer vp;

    public AudioClip GoodJob;
    public AudioClip Perfect;
    public AudioClip Excelient;

    public GameObject btnPause;
    public GameObject TitlePause;
    public Text TextTitleLiveClass;
    public Text TextTime;

    public GameObject AvataUser;

    public Text textNumberOfFlower;
    /// <summary>
    /// Displayed flower count. It starts at the server's numReact and grows by one for each
    /// reaction shown in DelayTimeReactInfo.
    /// </summary>
    private int numberOfFlower = 0;
    public GameObject Progress;
    private double maxTimeVideo = 0f;

    public GameObject ImgLive;

    public GameObject PanelFinalLiveClass;

    /// <summary>
    /// Running sum of per-game scores and the count of games scored. AddPanelRanking updates both,
    /// and AddPanelFinalLiveClass averages them.
    /// </summary>
    private float scoreLiveClass = 0f;
    private float numberGameLiveClass = 0f;

    public GameObject mLoadingIcon;
    public GameObject mLoadingTxt;
    public GameObject mShadowBGVid;
    public GameObject Canvas2;

    //TÍNH TOÁN VIDEO LIVE CLASS XEM BỊ ĐỨNG ===============================
    private int mNumOfTryReloadWhilePlaying = 0;
    /// <summary>
    /// Previous video object, kept alive while the replacement prepares and destroyed in
    /// OnVideoPrepared.
    /// </summary>
    private GameObject oldLiveClassObj;
    /// <summary>
    /// Seconds of real time between samples of vp.time in Update.
    /// </summary>
    private double mTimeToCheckVideo = 2.5;
    /// <summary>
    /// True while DetectVideoStuck rebuilds the player; it pauses the stall check so a loading
    /// player is not judged stuck.
    /// </summary>
    private bool mIsTryingReloadVid = false;
    //TÍNH TOÁN VIDEO LIVECLASS XEM BỊ ĐỨNG =============================== 
    #endregion
    //Xử lý game start  ===============================
    private int mStepGameIndex = 0;
    /// <summary>
    /// mStepGameIndex is the next game to show and mStepRankIndex the next ranking to show. Both
    /// index the parallel lists and may equal their count once everything has passed.
    /// </summary>
    private int mStepRankIndex = 0;
    //Xử lý game end ===============================
    private void Start()
    {

        mLoadingIcon.SetActive(false);

        _cancellationTokenSource = new CancellationTokenSource();
        // Started without awaiting; it builds the player, waits for preparation and fills the game
        // lists.
        StartGameLiveClass().Forget();
        // Repeating timers: an internet check every 2 s, reaction polling every 10 s after a 10 s
        // delay, and the game/ranking schedule every second. OnDestroy cancels all of them.
        InvokeRepeating("ShowErrorInternet", 1, 2);
        InvokeRepeating("GetReactInfo", 10, 10);
        InvokeRepeating("ShowGameOrRanking", 1f, 1f);

        // StartGameLiveClass runs synchronously up to its first awaited delay, so vp is already
        // assigned here. Moving this subscription above that call would meet a null player.
        vp.errorReceived += VideoEventCB;

        Progress.gameObject.SetActive(false);

        mLoadingTxt.GetComponent<TextMeshProUGUI>().text = "Đang kết nối lại. Vui lòng chờ...";
    }

    //Xử lý game start  ===============================
    void ShowGameOrRanking()
    {
        // Runs once a second. A game opens when the truncated video time reaches its appearance
        // time while the current ranking time is still ahead; if the ranking time has already
        // passed, the game is skipped instead. For example, with appearance [50, 120] and ranking
        // [80, 150], game 0 opens at 60 s, and at 80 s the ranking block below opens panel 0.
        if (isVideoReady)
        {
            if (mStepGameIndex < listAppearanceTime.Count)
            {
                var currentRankingTime = listRankingTime[mStepRankIndex];
                var currentAppearTime = listAppearanceTime[mStepGameIndex];

                if (listAppearanceTime[mStepGameIndex] <= (int)vp.time)
                {
                    // Compares the raw double time with the ranking time, while the appearance
                    // check above truncates to whole seconds.
                    if (vp.time < listRankingTime[mStepRankIndex])
                    {
                        // Clears the shared score and game id so the following ranking reads only
                        // this game's result. A game with no EduMiniGame leaves the id at 0, which
                        // AddPanelRanking treats as nothing to submit.
                        LiveClassController.scroreLiveClass = 0;
                        LiveClassController.GameIdLiveClass = 0;

                        listGame[mStepGameIndex].SetActive(true);

                        // The countdown bar length depends on the game kind: 10 s here, 13 s for a
                        // speech game on the first child, and 10 s for an EduMiniGame. If several
                        // match, the last ActiveProcess call wins.
                        if (listGame[mStepGameIndex].gameObject.GetComponent<BindingDatasGame1>() != null)
                        {
                            mProcessIsShowing = true;
                            ActiveProcess(true, 10f);
                        }

                        if (listGame[mStepGameIndex].gameObject.transform.GetChild(0).GetComponent<GameSpeechController>() != null)
                        {
                            mProcessIsShowing = true;
                            ActiveProcess(true, 13f);
                        }

                        var sortingItemGame = listGame[mStepGameIndex].gameObject.GetComponent<GameISpeakManager>();
                        if (sortingItemGame != null)
                        {
                            sortingItemGame.isShowGuide = false;
                        }
                        var eduMiniGame = listGame[mStepGameIndex].gameObject.GetComponent<EduMiniGame>();
                        if (eduMiniGame != null)
                        {
                            mProcessIsShowing = true;
                            ActiveProcess(true, 10.0f);
                            eduMiniGame.mLimitTime = 10.0f;
                            eduMiniGame.mStartShowCountdownTime = 999.0f;
                            LiveClassController.GameIdLiveClass = eduMiniGame.GetGameID();
                            // This flag makes AddPanelRanking show the score stars;
                            // AddPanelRanking clears it when it finishes.
                            DataManager.Instance.jalnenixKeyBool.isShowEffectStar = true;
                            eduMiniGame.StartIntro();
                        }
                        mStepGameIndex += 1;
                    }
                    else
                    {
                        // Reached when the video is already past this game's ranking time, for
                        // example after a resume. The game and its ranking are both skipped and no
                        // ranking panel is opened.
                        var countGameOb = listGame.Count;

                        // This hides every game up to the current step, then advances past the game
                        // and its ranking. The clamp keeps the index at or below the game count.
                        for (var i = 0; i <= mStepGameIndex; i++)
                        {
                            if (mStepGameIndex < countGameOb)
                            {
                                listGame[i].SetActive(false);
                            }
                        }

                        mStepGameIndex += 1;
                        mStepRankIndex += 1;
                        mStepGameIndex = Mathf.Clamp(mStepGameIndex, 0, countGameOb);
                        // Returning skips the ranking block for this tick.
                        return;
                    }
                }
            }

            // Reached from the game block in the same tick, so opening a game and opening an
            // earlier ranking can both happen in one pass.
            if (mStepRankIndex < listRankingTime.Count)
            {
                Debug.Log("[lc] listRankingTime 2 :");

                if (listRankingTime[mStepRankIndex] <= (int)vp.time && LiveClassController.GameIdLiveClass.ToString() != "")
                {
                    Debug.Log("[lc] listRankingTime 3 :");
                    // The ranking step advances at once, so the next tick does not open a second
                    // panel for the same ranking while the coroutine runs.
                    StartCoroutine(AddPanelRanking());
                    mStepRankIndex += 1;
                }
            }
        }
    }

    //Xử lý game start  ===============================

    public void VideoEventCB(VideoPlayer source, string message)
    {
        Debug.Log("LiveClass log: Video get error: " + message);
    }

    void ShowErrorInternet()
    {
        // Called every 2 s; while offline it stops the video on each call. While the popup is
        // active, the stall check in Update, CheckVideoStuckAndShowPopup and OnVideoStucked no
        // longer react.
        if (!CheckInternetConnection.CheckConnectionNow())
        {
            popupErrorInternet.SetActive(true);
            vp.Stop();
            return;
        }
    }

    public void OnClickErrorInternetPopup(int typePopup)
    {
        //type = 1: Popup này khi bị lỗi mất kết nối ngay khi chưa load được dữ liệu.
        //type = 0: Popup lỗi mất kết nối trong Game
        //=> Log data dùng cho việc thống kê
        if (typePopup == 1 && isShowErrorConnectServerWhenStart)
        {
            UsingFirebaseAnalytic.instance.ClickConfirm_FromPopupErrorsLiveClass();
        }

        // Every choice returns to the home scene; only the analytics call depends on the popup
        // type.
        Define.loadScene(Define.SCENE_HOME);
    }

    //Kiem tra Video bị đứng
    double mPreviousVidTime = 0;
    double mCheckVidTimer = 0;
    bool mIsVideoStuck = false;

    bool mProcessIsShowing = false;
    void Update()
    {
        // Stall detection: every 2.5 s of frame time, vp.time is compared with the previous
        // sample. An unchanged time starts a single 6 s grace period, guarded by mIsVideoStuck,
        // with the loading spinner shown. Any change updates the sample and hides the spinner. For
        // example, samples of 40.0 then 40.0 flag a stall, and CheckVideoStuckAndShowPopup runs 6
        // s later.
        if (isVideoReady && !popupErrorInternet.activeSelf
        && !mIsTryingReloadVid)
        {
            mCheckVidTimer += Time.deltaTime;

            //2.5s sẽ check 1 lần xem Video có đứng hình không. Nếu thời gian calc lớn hơn thời gian check thì reset
            if (mCheckVidTimer >= mTimeToCheckVideo)
            {
                mCheckVidTimer = 0;

                //So sánh thời gian Video hiện tại với thời gian tại thời điểm check trước. Nếu bằng nhau thì đang bị đứng
                if (vp.time == mPreviousVidTime)
                {
                    //Chỉ gọi xử lý nếu đang chưa khởi tạo lại Video. Tránh được việc gọi lại COroutine, bị khởi tạo lại nhiều
                    if (!mIsVideoStuck)
                    {
                        // The wall-clock time and video time of the stall are kept so
                        // OnVideoPrepared can seek a rebuilt player to where the live stream would
                        // now be.
                        mTimeVideoStuck = DateTime.Now;
                        mCurrentVideoTime = vp.time;

                        mIsVideoStuck = true;

                        //Bật icon loading lên do lag video  
                        mLoadingIcon.SetActive(true);
                        mLoadingTxt.SetActive(true);
                        Invoke("CheckVideoStuckAndShowPopup", 6);
                    }
                }
                else
                {
                    mPreviousVidTime = vp.time;
                    mLoadingIcon.SetActive(false);
                    mLoadingTxt.SetActive(false);
                }
            }
        }

        //TÍNH TOÁN THỜI GIAN HIỆN THỊ VIDEO ===================
        if (isVideoReady)
        {
            // Shows the elapsed video time as mm:ss every frame.
            TextTime.text = GetTimeMoveStr(vp.time);
        }
        //TÍNH TOÁN THỜI GIAN HIỆN THỊ VIDEO ===================

        if (mProcessIsShowing)
        {
            // The countdown bar drains in real frame time. The first slider holds the value and
            // the second is kept in step with it; when the value reaches 0 the bar is hidden and
            // the countdown stops.
            var valueProcess = Progress.transform.GetChild(0).GetComponent<Slider>().value;
            valueProcess -= Time.deltaTime;
            // The 20 s ceiling covers the 10 s and 13 s bar lengths set in ShowGameOrRanking.
            valueProcess = Mathf.Clamp(valueProcess, 0, 20);
            if (valueProcess == 0)
            {
                ActiveProcess(false, 0);
                mProcessIsShowing = false;
                return;
            }

            Progress.transform.GetChild(0).GetComponent<Slider>().value = valueProcess;
            Progress.transform.GetChild(1).GetComponent<Slider>().value = valueProcess;
        }
    }


    void CheckVideoStuckAndShowPopup()
    {
        // Runs 6 s after a stall was flagged, and clearing the flag first lets Update flag a later
        // stall. mPreviousVidTime changes only when the time moves, so equality here means the
        // clock has not moved since the stall was detected.
        mIsVideoStuck = false;

        if (vp.time == mPreviousVidTime && !popupErrorInternet.activeSelf)
        {
            // Stops the frozen player before OnVideoStucked chooses between a rebuild and the
            // error popup.
            vp.Stop();
            OnVideoStucked();
        }
        else
        {
            mLoadingIcon.SetActive(false);
            mLoadingTxt.SetActive(false);
        }
    }

    void ActiveProcess(bool isActive, float totalTime)
    {
        // Both sliders get the same maximum and start full, then Update drains them. Calling with
        // false hides the bar.
        Progress.SetActive(isActive);
        Progress.transform.GetChild(0).GetComponent<Slider>().maxValue = totalTime;
        Progress.transform.GetChild(0).GetComponent<Slider>().value = totalTime;
        Progress.transform.GetChild(1).GetComponent<Slider>().maxValue = totalTime;
        Progress.transform.GetChild(1).GetComponent<Slider>().value = totalTime;
    }

    /// <summary>
    /// timePause and videoTime are written on pause and read on resume; mTimeVideoStuck and
    /// mCurrentVideoTime hold the stall moment for OnVideoPrepared.
    /// </summary>
    DateTime timePause;
    DateTime timeCurrent;
    DateTime mTimeVideoStuck;
    double videoTime = 0;
    double mCurrentVideoTime = 0;
    /// <summary>
    /// Treats the class as live: time spent in the background is added to the video position on
    /// resume. The countdown bar and both step indices are then recomputed for the new position.
    /// For example, paused at 100 s and resumed 30 s later, the video seeks to 130 s.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            timePause = DateTime.Now;
            videoTime = vp.time;
            Debug.Log($" LiveClass Pause App videoTime: {videoTime}");
        }
        else
        {
            timeCurrent = DateTime.Now;
            TimeSpan totalTimeSleepApp = timeCurrent - timePause;
            float totalTimeSleepAppToFloat = (float)totalTimeSleepApp.TotalSeconds;
            vp.time = videoTime + totalTimeSleepAppToFloat;

            //Code mới: Dùng index để xử lý
            Debug.Log($" LiveClass Resume App videoTime: {videoTime + totalTimeSleepAppToFloat}");

            if (mProcessIsShowing)
            {
                //Sữa lại khi video dừng lại thì thanh time game phải đủng lại
                //Để thời gian bắt đầu chạy đúng . Thời gian sẽ không bị trôi, max chỉ bị lệch 0.5 giây
                var valueProcess = Progress.transform.GetChild(0).GetComponent<Slider>().value;
                // If the time away outlasts the bar, the value reaches 0 here and Update hides the
                // bar on the next frame.
                valueProcess -= totalTimeSleepAppToFloat;
                valueProcess = Mathf.Clamp(valueProcess, 0, 20);
                Progress.transform.GetChild(0).GetComponent<Slider>().value = valueProcess;
                Progress.transform.GetChild(1).GetComponent<Slider>().value = valueProcess;
            }

            //Calc lại Mini Game hiển thị
            var minigameCount = listAppearanceTime.Count - 1;
            // This finds the last game whose appearance time is already past. For example, with
            // times [50, 120, 200] and a resume at 130, i is 1, so the next game index becomes 2.
            // Clamping keeps it at or below the game count.
            for (var i = minigameCount; i >= 0; i--)
            {
                // The comparison is strict, so a resume exactly at an appearance time leaves that
                // game unpassed. If no time has passed, the loop finds nothing and mStepGameIndex
                // keeps its value.
                if (videoTime + totalTimeSleepAppToFloat > listAppearanceTime[i])
                {
                    mStepGameIndex = i + 1;
                    mStepGameIndex = Mathf.Clamp(mStepGameIndex, 0, minigameCount + 1);
                    Debug.Log("Live Class Resume: update game step to: " + mStepGameIndex);
                    break;
                }
            }

            //Calc lại Ranking hiển thị
            var rankingCount = listRankingTime.Count - 1;
            // Same backward search for rankings; if no ranking time has passed, mStepRankIndex is
            // left as it was.
            for (var i = rankingCount; i >= 0; i--)
            {
                if (videoTime + totalTimeSleepAppToFloat > listRankingTime[i])
                {
                    mStepRankIndex = i + 1;
                    mStepRankIndex = Mathf.Clamp(mStepRankIndex, 0, rankingCount + 1);
                    Debug.Log("Live Class Resume: update rank step to: " + mStepRankIndex);
                    break;
                }
            }

            //Update lại game dựa trên ranking. Game nào ranking xuất hiện rồi thì ẩn đi 
            for (var i = 0; i < mStepRankIndex; i++)
            {
                // Games whose ranking has passed are hidden. The game at the new step is
                // untouched, and ShowGameOrRanking opens it if its window is still open.
                listGame[i].SetActive(false);
            }
        }
    }

    //Game start  ===============================

    private float m_LastPressTime;
    /// <summary>
    /// Debounce: a press within 0.5 s of the last accepted one is ignored. For example, after a
    /// press accepted at 3.0 s, one at 3.3 s is dropped because 3.0 + 0.5 &gt; 3.3. Unscaled time
    /// keeps this working when timeScale changes.
    /// </summary>
    private float m_PressDelay = 0.5f;
    public void OnClickButtonTangHoa()
    {
        if (m_LastPressTime + m_PressDelay > Time.unscaledTime)
        {
            return;
        }

        m_LastPressTime = Time.unscaledTime;
        StartCoroutine(DelayTimeTangHoa());
    }

    IEnumerator DelayTimeTangHoa()
    {
        // Sends the reaction to the server and plays the flower effect locally without waiting for
        // the reply; nothing follows the trailing wait.
        StartCoroutine(APIRequest.instance.ApiPushReact(DataManager.Instance.jalnenixKeyProfile.token,
            DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS,
            DataManager.Instance.jalnenixKeyProfile.profileid, LiveClassController.mIdTopicLiveClass));
        Instantiate(EffectHoa, gameObject.transform);
        yield return new WaitForSeconds(0.5f);
    }

    public void OnClickItemVote()
    {
        // Spawns a local like item under ParentItemLike; nothing is sent to the server.
        GameObject ImgVote = Instantiate(ItemLike, ParentItemLike.transform);
    }

    //Add Effect End Game

    IEnumerator AddPanelRanking()
    {
        // Each call builds a fresh ranking panel. Step 1 shows the score stars only when the last
        // game set isShowEffectStar; step 2 fills in the top players after fixed waits.
        GameObject PanelXepHang = Instantiate(PanelXepHangPrefab, ParentUI.transform);
        Debug.Log($"[lc] AddPanelRanking");

        if (DataManager.Instance.jalnenixKeyBool.isShowEffectStar)
        {
            Debug.Log($"[lc] isShowEffectStar: true");
            //Add Effect End Game
            PanelXepHang.GetComponent<PanelXepHangLiveClass>().step1.SetActive(true);

            // A zero id means no scored game has run since the last reset in ShowGameOrRanking, so
            // nothing is added to the totals or posted.
            if (LiveClassController.GameIdLiveClass != 0)
            {
                scoreLiveClass += LiveClassController.scroreLiveClass;
                numberGameLiveClass += 1;
                Debug.Log($"[lc] numberGame add :" + numberGameLiveClass);
                Debug.Log("[lc] GameIdLiveClass :" + LiveClassController.GameIdLiveClass);
                Debug.Log("[lc] scroreLiveClass :" + LiveClassController.scroreLiveClass);
                StartCoroutine(APIRequest.instance.ApiUpPointLiveClass(DataManager.Instance.jalnenixKeyProfile.profileid,
                    DataManager.Instance.jalnenixKeyProfile.token, LiveClassController.mIdTopicLiveClass,
                    LiveClassController.GameIdLiveClass.ToString(), LiveClassController.scroreLiveClass.ToString(),
                    LiveClassController.timeLiveClass.ToString(), EndUpPoint));

                if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
                {
                    UsingFirebaseAnalytic.instance.UpPointLiveClass(LiveClassController.scroreLiveClass.ToString());
                }
            }
            // Score bands: below 30 gives one star, 30 up to 70 gives two, and 70 or more gives
            // three. For example, 45 gives ListSpriteKhen[1], the Perfect clip and two stars.
            if (LiveClassController.scroreLiveClass < 30)
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite =
                    PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[0];
                SoundManager.instance.fxSource.clip = GoodJob;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject
                    .SetActive(true);
                yield return new WaitForSeconds(0.5f);
            }
            else if (30 <= LiveClassController.scroreLiveClass && LiveClassController.scroreLiveClass < 70)
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite =
                    PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[1];
                SoundManager.instance.fxSource.clip = Perfect;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject
                    .SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[1].transform.GetChild(0).gameObject
                    .SetActive(true);
            }
            else
            {
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ImgKhen.sprite =
                    PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSpriteKhen[2];
                SoundManager.instance.fxSource.clip = Excelient;
                SoundManager.instance.fxSource.Play();
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[0].transform.GetChild(0).gameObject
                    .SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[1].transform.GetChild(0).gameObject
                    .SetActive(true);
                yield return new WaitForSeconds(0.8f);
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListSao[2].transform.GetChild(0).gameObject
                    .SetActive(true);
            }
        }

        // The ranking request runs whether or not stars were shown.
        StartCoroutine(APIRequest.instance.ApiGetRankingGameLiveClass(LiveClassController.mIdTopicLiveClass,
            LiveClassController.GameIdLiveClass.ToString(), DataManager.Instance.jalnenixKeyProfile.profileid,
            CallbackApiGetRankingLiveClass));


        // After fixed waits, the panel reads whatever APIRequest.instance.rankingLiveClass holds
        // at that moment; it does not wait for CallbackApiGetRankingLiveClass.
        yield return new WaitForSeconds(3);

        PanelXepHang.GetComponent<PanelXepHangLiveClass>().step1.SetActive(false);

        // Hides every game child, including ones not yet reached.
        foreach (Transform x in listGameObject.transform)
        {
            x.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);

        PanelXepHang.GetComponent<PanelXepHangLiveClass>().step2.SetActive(true);

        // Entry i fills slot i of the panel, so the ranking list must not be longer than the
        // panel's avatar and name arrays.
        for (var i = 0; i < APIRequest.instance.rankingLiveClass.data.Count; i++)
        {
            if (APIRequest.instance.rankingLiveClass.data[i].image != null)
            {
                Define.LoadImage(APIRequest.instance.rankingLiveClass.data[i].image,
                    PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata[i]);
            }

            PanelXepHang.GetComponent<PanelXepHangLiveClass>().listTextName[i].text =
                APIRequest.instance.rankingLiveClass.data[i].name;

        }

        yield return new WaitForSeconds(2);

        // Copies the panel's avatars into the top score strip, so ListImgTopScore needs at least
        // as many entries as ListImgAvata.
        for (var i = 0; i < PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata.Length; i++)
        {
            ListImgTopScore[i].GetComponent<Image>().sprite =
                PanelXepHang.GetComponent<PanelXepHangLiveClass>().ListImgAvata[i].GetComponent<Image>().sprite;
        }

        TopScore.SetActive(true);

        // With the flag cleared, a later ranking with no scored game in between shows no stars.
        DataManager.Instance.jalnenixKeyBool.isShowEffectStar = false;

    }

    private void EndUpPoint(bool result, string res2)
    {
        // Logs the server reply for the score upload; success and failure are handled the same
        // way.
        if (result)
        {
            Debug.Log(res2);

        }
        else
        {
            Debug.Log(res2);

        }
    }

    private void CallbackApiGetRankingLiveClass(bool callback)
    {
        // On success, downloads each ranked player's image to the persistent data path, using the
        // image string appended to that path as the file name.
        if (callback)
        {
            for (var i = 0; i < APIRequest.instance.rankingLiveClass.data.Count; i++)
            {
                Define.DownloadImage(APIRequest.instance.rankingLiveClass.data[i].image, Application.persistentDataPath + APIRequest.instance.rankingLiveClass.data[i].image, null);
            }
        }
    }

    // Game end ===============================

    private void OnDestroy()
    {
        // Stops the pending prepare and the three repeating timers so they do not touch this
        // destroyed object.
        UseCancellationTokenSource();
        CancelInvoke();
    }

    private void OnApplicationQuit()
    {
        UseCancellationTokenSource();
    }

    private void UseCancellationTokenSource()
    {
        // Quit and destroy can both run; this check skips a second Cancel and Dispose after the
        // first.
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }

    private async UniTaskVoid StartGameLiveClass()
    {
        // Runs once from Start. It clears reactInfo so GetReactInfo starts from the initial count,
        // and loads the avatar from a source chosen by build type. It then builds the video
        // prefab: child 0 is the VideoPlayer, child 1 a button, and child 2 a cover image showing
        // the class thumbnail.
        Debug.Log("[lc] StartGameLiveClass");
        btnPause.SetActive(false);
        APIRequest.instance.reactInfo = null;
        numberOfFlower = APIRequest.instance.dataGameLiveClass.data.info.numReact;
        textNumberOfFlower.text = numberOfFlower.ToString();
        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            Define.LoadImage(APIRequest.instance.userInfo.users[0].avatar, AvataUser);
        }
        else
        {
            Define.LoadImage(LiveClassController.mLinkAvatar, AvataUser);
        }

        if (!LiveClassController.mIsReplay)
        {
            ImgLive.SetActive(true);
        }
        mLoadingIcon.SetActive(true);
        mShadowBGVid.SetActive(true);

        VideoLiveClass = Instantiate(Video, VideoLiveClassParent.transform);
        Define.LoadImage(APIRequest.instance.dataGameLiveClass.data.info.imagePath, VideoLiveClass.transform.GetChild(2).gameObject);
        vp = VideoLiveClass.transform.GetChild(0).GetComponent<VideoPlayer>();
        vp.loopPointReached += EndVideo;
        VideoLiveClass.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(OnClickShowBackTitle);

        // If the source is cancelled during preparation, the await throws and nothing below runs.
        var isPreparedVideo = await PrepareTimeCountdown().AttachExternalCancellation(_cancellationTokenSource.Token);
        if (isPreparedVideo)
        {
            maxTimeVideo = vp.length;
            // Joins the class at the server's current position, parsed from playingTime.
            vp.time = double.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime);
            vp.Play();
            mLoadingIcon.SetActive(false);
            mShadowBGVid.SetActive(false);
            VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
            // Setting this flag and filling the lists below happen in one continuation with no
            // await between, so ShowGameOrRanking cannot run against empty lists once the video is
            // ready.
            isVideoReady = true;
        }
        else
        {
            // Remembered for analytics; the server error popup offers the way home.
            isShowErrorConnectServerWhenStart = true;
            mPopupFakeServerError.SetActive(true);
        }

        VideoLiveClass.transform.GetChild(0).GetComponent<RawImage>().enabled = true;

        // Adds one entry per game child, reading the server's games in the same order, so the
        // server list needs at least as many entries as there are children.
        for (var i = 0; i < listGameObject.transform.childCount; i++)
        {
            listAppearanceTime.Add(APIRequest.instance.dataGameLiveClass.data.games[i].appearanceTime);
            listGame.Add(listGameObject.transform.GetChild(i).gameObject);
            listRankingTime.Add(APIRequest.instance.dataGameLiveClass.data.games[i].rankingTime);

            // Games whose appearance or ranking time is before the join position are dropped.
            // RemoveAt(0) removes the entry just added only when all earlier ones were removed
            // too, which holds when times ascend. For example, with playingTime 100 and appearance
            // times [50, 80, 200], the first two are dropped and only the third remains.
            // playingTime must be an integer string here, unlike the double parse above.
            if (APIRequest.instance.dataGameLiveClass.data.games[i].appearanceTime < int.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime) ||
                APIRequest.instance.dataGameLiveClass.data.games[i].rankingTime < int.Parse(APIRequest.instance.dataGameLiveClass.data.info.playingTime))
            {
                listAppearanceTime.RemoveAt(0);
                listRankingTime.RemoveAt(0);
                listGame.RemoveAt(0);
            }
        }

        // Shows the class title for 3 s at start.
        OnClickShowBackTitle();
    }

    void FakeVideoStuck()
    {
        // Pausing freezes vp.time, which the stall check in Update reads as a stall.
        vp.Pause();
    }

    void OnVideoStucked()
    {
        // Retry policy: the first two stalls in a row rebuild the player through DetectVideoStuck,
        // first on videoPath and then on videoPath2. The third shows the server error popup and
        // stops the video. OnVideoPrepared resets the count, so a successful rebuild starts the
        // sequence over. Nothing happens once the count reaches 4 or while the internet popup is
        // up.
        if (mNumOfTryReloadWhilePlaying == 4 || popupErrorInternet.activeSelf)
        {
            return;
        }

        UsingFirebaseAnalytic.instance.LiveClassVideoStuck();
        mNumOfTryReloadWhilePlaying++;
        if (mNumOfTryReloadWhilePlaying <= 2)
        {
            StartCoroutine(DetectVideoStuck());
        }
        else
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoDie(); // Live class video die
            mPopupFakeServerError.SetActive(true);
            mLoadingIcon.SetActive(false);
            mLoadingTxt.SetActive(false);
            vp.Stop();
        }
    }

    IEnumerator DetectVideoStuck()
    {
        // Pauses stall detection while the replacement loads; the old object stays until
        // OnVideoPrepared destroys it.
        mIsTryingReloadVid = true;

        Debug.Log("=== Video stucked, trying to creat new once");

        oldLiveClassObj = VideoLiveClass;

        isVideoReady = false;
        mCheckVidTimer = 0;
        // Resetting the sample avoids comparing the new player with the old one's last time.
        mPreviousVidTime = 0;
        VideoLiveClass = Instantiate(Video, VideoLiveClassParent.transform);
        VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
        vp = VideoLiveClass.transform.GetChild(0).GetComponent<VideoPlayer>();
        // The first retry reuses the main URL; later ones use the second URL.
        if (mNumOfTryReloadWhilePlaying == 1)
        {
            vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath;
        }
        else
        {
            vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath2;
        }
        // Starts from the time recorded when the stall was detected; OnVideoPrepared seeks again
        // to add the time spent reloading.
        vp.time = mCurrentVideoTime;
        vp.loopPointReached += EndVideo;
        VideoLiveClass.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(OnClickShowBackTitle);

        maxTimeVideo = vp.length;

        if (!LiveClassController.mIsReplay)
        {
            ImgLive.SetActive(true);
        }

        vp.prepareCompleted += OnVideoPrepared;

        // Play prepares the player first, and prepareCompleted then calls OnVideoPrepared.
        vp.Play();

        VideoLiveClass.transform.GetChild(0).GetComponent<RawImage>().enabled = true;
        // If the player has not reported prepared within 15 s, this counts as another stall and
        // OnVideoStucked escalates.
        var stuckTimeout = 15.0f;
        yield return new WaitForSeconds(stuckTimeout);

        if (!isVideoReady)
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoStuckThenRetry(mNumOfTryReloadWhilePlaying, 0);
            vp.Stop();
            OnVideoStucked();
        }
        else
        {
            UsingFirebaseAnalytic.instance.LiveClassVideoStuckThenRetry(mNumOfTryReloadWhilePlaying, 1);
        }
    }

    void OnVideoPrepared(VideoPlayer source)
    {
        Debug.Log("=== OnVideoPrepared Done");

        // The replacement is ready, so the old player and cached assets are released.
        Destroy(oldLiveClassObj);
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        VideoLiveClass.transform.GetChild(2).gameObject.SetActive(false);
        isVideoReady = true;
        mIsTryingReloadVid = false;
        // Resetting the retry count lets a later stall start again from the first retry.
        mNumOfTryReloadWhilePlaying = 0;
        // Seeks to the stall time plus the wall-clock time since the stall; for example, a stall
        // at 300 s with 20 s of reloading seeks to 320 s.
        var totalSleepTime = DateTime.Now - mTimeVideoStuck;
        var timeAround = totalSleepTime.TotalSeconds;
        double totalTime = mCurrentVideoTime + timeAround;

        vp.time = Convert.ToSingle(totalTime);

        mLoadingIcon.SetActive(false);
        mLoadingTxt.SetActive(false);
    }

    private void EndVideo(VideoPlayer vp)
    {
        Debug.Log($"[lc] Video End");
        // Clearing readiness stops the schedule, clock and stall check before the final panel.
        isVideoReady = false;
        StartCoroutine(AddPanelFinalLiveClass());
    }

    private async UniTask<bool> PrepareTimeCountdown()
    {
        // Each URL gets up to 16 checks one second apart, as the counter goes from 15 down to 0,
        // so failing on both takes about 32 s. The delays do not use the cancellation token; only
        // the awaiting caller is cancelled.
        vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath;
        vp.Prepare();

        var elapsedTime1st = 15;
        while (elapsedTime1st >= 0)
        {
            if (vp.isPrepared)
            {
                break;
            }

            await UniTask.Delay(TimeSpan.FromSeconds(1));
            elapsedTime1st--;
        }
        Debug.Log("===elapsedTime1st val: " + elapsedTime1st);

        if (vp.isPrepared == false)
        {
            // Stops the first attempt before switching to the second URL.
            vp.Stop();
            vp.url = APIRequest.instance.dataGameLiveClass.data.info.videoPath2;
            vp.Prepare();
            var elapsedTime2nd = 15;
            while (elapsedTime2nd >= 0)
            {
                if (vp.isPrepared)
                {
                    break;
                }
                await UniTask.Delay(TimeSpan.FromSeconds(1));
                elapsedTime2nd--;
            }
            Debug.Log("===elapsedTime2nd val: " + elapsedTime2nd);
        }

        return vp.isPrepared == true;
    }

    IEnumerator AddPanelFinalLiveClass()
    {
        Debug.Log($"[lc] scoreLiveClass:" + scoreLiveClass);
        Debug.Log($"[lc] numberGameLiveClass:" + numberGameLiveClass);
        // When no game was scored and game children exist, the divisor becomes their count, so the
        // average is 0 rather than a division by zero.
        if (numberGameLiveClass == 0)
        {
            numberGameLiveClass = listGameObject.transform.childCount;
        }

        Debug.Log($"[lc] listGameObject.transform.childCount:" + listGameObject.transform.childCount);
        // Average per scored game; for example, totals of 40 + 80 over 2 games give 60, which
        // selects the middle cup.
        float pScoreLiveClass = scoreLiveClass / numberGameLiveClass;
        yield return new WaitForSeconds(1);

        GameObject PanelFinalHand = Instantiate(PanelFinalLiveClass, ParentUI.transform);
        if (pScoreLiveClass < 30)
        {
            PanelFinalHand.GetComponent<PanelFinalLiveClass>().listCupFinal[0].SetActive(true);

        }
        else if (30 <= pScoreLiveClass && pScoreLiveClass < 70)
        {
            PanelFinalHand.GetComponent<PanelFinalLiveClass>().listCupFinal[1].SetActive(true);


        }
        else
        {
            PanelFinalHand.GetComponent<PanelFinalLiveClass>().listCupFinal[2].SetActive(true);
        }

        // The cup stays for 8 s. A native build then quits the app; otherwise the home scene loads
        // and the banner flag is set once loading completes.
        yield return new WaitForSeconds(8.0f);

        if (DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            Application.Quit();
        }
        else
        {
            SceneManager.LoadSceneAsync(Define.SCENE_HOME).completed += UnloadSceneGameCompleted;
        }
    }

    void UnloadSceneGameCompleted(AsyncOperation operation)
    {

        Debug.LogError("async");

        // Searches inactive children too, so a hidden component under the popup root is still
        // found.
        var LiveClassControl = GameObject.FindGameObjectWithTag("PopupRoot").GetComponentInChildren<LiveClassController>(true);

        if (LiveClassControl)
        {
            LiveClassControl._IsShowBannerUpgradeVIPUser = true;
        }

    }
    void OnClickShowBackTitle()
    {
        Debug.Log($"Kiet timeeee");
        // Reached from the video's overlay button and at the end of start-up.
        StartCoroutine(DelayTime());
    }

    IEnumerator DelayTime()
    {
        // Shows the class name for 3 s; overlapping calls each hide it after their own 3 s.
        TitlePause.SetActive(true);
        TextTitleLiveClass.text = APIRequest.instance.dataGameLiveClass.data.info.name;
        yield return new WaitForSeconds(3.0f);
        TitlePause.SetActive(false);
    }

    void GetReactInfo()
    {
        // Polled every 10 s. Once a reply exists, the next request sends its number. Before that,
        // the request sends the local count and is made only while that count still equals the
        // server's initial numReact.
        if (APIRequest.instance.reactInfo != null)
        {
            StartCoroutine(APIRequest.instance.ApiGetReactInfo(LiveClassController.mIdTopicLiveClass, DataManager.Instance.jalnenixKeyProfile.profileid, APIRequest.instance.reactInfo.data.number.ToString(), CallbackReactInfo));
        }
        else
        {
            if (numberOfFlower == APIRequest.instance.dataGameLiveClass.data.info.numReact)
            {
                StartCoroutine(APIRequest.instance.ApiGetReactInfo(LiveClassController.mIdTopicLiveClass, DataManager.Instance.jalnenixKeyProfile.profileid, numberOfFlower.ToString(), CallbackReactInfo));
            }

        }
    }
    void CallbackReactInfo(bool callback)
    {
        if (callback)
        {
            StartCoroutine(DelayTimeReactInfo());
        }
    }

    IEnumerator DelayTimeReactInfo()
    {
        // Shows one like item per reaction, 0.4 s apart, adding one to the flower count after
        // each.
        if (APIRequest.instance.reactInfo.data.list.Count > 0)
        {
            for (var i = 0; i < APIRequest.instance.reactInfo.data.list.Count; i++)
            {
                GameObject ImgVote = Instantiate(ItemLike, ParentItemLike.transform);
                ImgVote.transform.GetChild(1).GetComponent<Text>().text = APIRequest.instance.reactInfo.data.list[i];
                yield return new WaitForSeconds(0.4f);
                numberOfFlower += 1;
                textNumberOfFlower.text = numberOfFlower.ToString();
            }
        }
    }

    string GetTimeMoveStr(double time)
    {
        // Formats seconds as two-digit minutes and seconds; for example, 125.7 gives 2 and 5,
        // returned as 02:05. From 100 minutes up, the minute part has three digits.
        int number1 = (int)(time / 60);
        int number2 = (int)(time % 60);

        string s1;
        if (number1 < 10)
        {
            s1 = "0" + number1.ToString();
        }
        else
        {
            s1 = number1.ToString();
        }

        string s2;
        if (number2 < 10)
        {
            s2 = "0" + number2.ToString();
        }
        else
        {
            s2 = number2.ToString();
        }

        return s1 + ":" + s2;
    }

    public void OnClickBackLiveClass()
    {
        Debug.Log("On Click Back Live Class");
        // The first dialog callback leaves the class. Outside the native build it resets the game
        // step, notifies LiveClassController and unloads the game scene; in the native build it
        // quits the app.
        if (!DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS)
        {
            PopupManager.PopUpDialog("Hoàn thành bài học", "Con hãy hoàn thành bài học Live Class và có cơ hội nhận món quà tuyệt vời nhé!", "", "Rời đi", "Đã hiểu",
                PopupManager.DialogType.YesNoDialog, Canvas2.transform, () =>
                {
                    mStepGameIndex = 0;
                    UsingFirebaseAnalytic.instance.ClickBackLessonFromLiveClass();   // End livelesson
                    FindObjectOfType<LiveClassController>().OnClickBackFromLiveClassGame();
                    Define.unloadSceneAddtive(Define.SCENE_GAME);
                }, null, null);
        }
        else
        {
            PopupManager.PopUpDialog("Hoàn thành bài học", "Con hãy hoàn thành bài học Live Class và có cơ hội nhận món quà tuyệt vời nhé!", "", "Rời đi", "Đã hiểu",
                PopupManager.DialogType.YesNoDialog, Canvas2.transform,
                () => { Application.Quit(); }, null, null);
        }
    }


    IEnumerator WaittingProgress()
    {

        // Drains both sliders from 1 to 0 over the whole video length with DOTween, keeps the
        // tweens in tweenCountDown, and waits for the first one to finish.
        Debug.Log("MaxTime" + maxTimeVideo);
        Progress.SetActive(true);
        Progress.transform.GetChild(0).GetComponent<Slider>().value = 1;

        Progress.transform.GetChild(1).GetComponent<Slider>().value = 1;
        tweenCountDown[0] = Progress.transform.GetChild(0).GetComponent<Slider>()
            .DOValue(0, (float)maxTimeVideo);
        tweenCountDown[1] = Progress.transform.GetChild(1).GetComponent<Slider>()
            .DOValue(0, (float)maxTimeVideo);
        yield return tweenCountDown[0].WaitForCompletion();
    }


}
