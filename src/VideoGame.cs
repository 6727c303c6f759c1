/*
 * Plays one video for a game id, taking its URL from pooled game data, and runs the player
 * controls in one of three modes chosen by typeVideo. Awake caches the VideoPlayer under
 * Video_Game and the buttons owned by the parent StatusManagerWhilePlayingGame. The Start
 * coroutine prepares the clip, caches its length, then starts playback and the delayed skip
 * button. Update shows, hides or refreshes controls by mode, and the click handlers restart the
 * shared timeHide countdown. When a non-looping clip ends, OnMovieFinished frees the render
 * texture and either advances the game step or quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoGame : MonoBehaviour
{
    public GameObject Video_Game;

    private VideoPlayer vp;
    /// <summary>
    /// Used both as the key into GameDataPool.resources and as the argument to
    /// gameManager.NextStep.
    /// </summary>
    [HideInInspector] public int gameId;
    StatusManagerWhilePlayingGame gameManager;

    /// <summary>
    /// Countdown used in KetQua mode to hide the pause controls; Awake sets it to 3, which replaces
    /// any value set in the inspector.
    /// </summary>
    public float time;

    /// <summary>
    /// Shared flag: in KetQua mode it records whether the pause controls are shown, and in
    /// XemThemVideo mode it marks that the panel is up and the auto-hide timer is running.
    /// </summary>
    bool check = false;

    GameObject btnPause;
    GameObject btnBack;


    /// <summary>
    /// Compared against EVideoType members cast to int, so the inspector value must be 0, 1 or 2 to
    /// match a mode.
    /// </summary>
    public int typeVideo;

    public Slider slider;
    public Image imgPlay;
    public Image imgLoop;

    public Sprite sprPlay;
    public Sprite sprPause;

    public GameObject panelPlayer;
    public Text txtTime;
    public Text txtTimeMove;


    void Awake()
    {
        // The parent manager must exist before the next lines, which read its buttonPause and
        // btnBack.
        gameManager = GetComponentInParent<StatusManagerWhilePlayingGame>();
        time = 3;
        vp = Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>();
        btnPause = gameManager.buttonPause;
        btnBack = gameManager.btnBack;
    }

    IEnumerator Start()
    {
        Debug.Log("video game id: " + gameId);
        // Uses the first entry of the "video" list stored for this game id.
        vp.url = GameDataPool.resources[gameId.ToString()].allVideo["video"][0].url_Video;
        vp.Prepare();

        // Duration and length are only meaningful once preparation finishes, so everything below
        // waits for it.
        yield return new WaitUntil(() => vp.isPrepared);
        Video_Game.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = vp.length + "";
        // Cached before PlayVideoAndGame runs, because GetTimeStr and NTime read this field rather
        // than the player.
        video_duration = Duration;
        StartCoroutine(PlayVideoAndGame());
        StartCoroutine(ShowSkipButton());
    }
    IEnumerator ShowSkipButton()
    {
        // A value of zero or less means the skip button is never shown by this coroutine.
        if (DataManager.Instance.jalnenixKeyInt.timeEnableSkipVideo > 0)
        {
            yield return new WaitForSeconds(DataManager.Instance.jalnenixKeyInt.timeEnableSkipVideo);
            FindObjectOfType<StatusManagerWhilePlayingGame>().ShowSkipVideoButton();
        }
    }

    IEnumerator PlayVideoAndGame()
    {
        
        // FirstVideo shows the back button's child and hides pause and skip. The other modes hide
        // that child and set check to true, so in XemThemVideo the panel starts visible and its
        // auto-hide timer runs at once.
        if (typeVideo == (int)EVideoType.FirstVideo)
        {
            btnBack.transform.GetChild(0).gameObject.SetActive(true);
            btnPause.SetActive(false);
            if(gameManager.buttonPanelSkip != null)
            {
                gameManager.buttonPanelSkip.SetActive(false);
            }
       
        }
        else
        {
            btnBack.transform.GetChild(0).gameObject.SetActive(false);
            if (typeVideo == (int)EVideoType.XemThemVideo)
            {
                panelPlayer.SetActive(true);
                imgPlay.gameObject.SetActive(false);
            }
            check = true;
        }
        txtTime.text = GetTimeStr(Duration);
        vp.Play();
        Video_Game.transform.GetChild(0).GetComponent<RawImage>().enabled = true;
        // loopPointReached fires at the end of each pass, which is why OnMovieFinished checks
        // isLooping.
        vp.loopPointReached += OnMovieFinished;
        yield return null;
    }

    void Update()
    {
        ShowOrHideUIVideo();
    }

    void ShowOrHideUIVideo()
    {
        switch (typeVideo)
        {
            case (int)EVideoType.KetQua:
               
                // Each mouse release flips the pause and skip controls between shown and hidden,
                // with check recording the current state.
                if (Input.GetMouseButtonUp(0))
                {
                    if (!check)
                    {
                        btnPause.SetActive(true);
                        if (gameManager.buttonPanelSkip != null)
                        {
                            gameManager.buttonPanelSkip.SetActive(true);
                        }
                        check = true;
                    }
                    else
                    {
                        btnPause.SetActive(false);
                        if (gameManager.buttonPanelSkip != null)
                        {
                            gameManager.buttonPanelSkip.SetActive(false);
                        }
                        check = false;
                    }
                }
                // While the pause button is visible, time runs down from 3 s and hides the
                // controls at zero, then resets for the next showing.
                if (btnPause.activeSelf == true)
                {
                    time -= Time.deltaTime;
                    if(time <= 0)
                    {
                        btnPause.SetActive(false);
                        if (gameManager.buttonPanelSkip != null)
                        {
                            gameManager.buttonPanelSkip.SetActive(false);
                        }
                        time = 3;
                    }
                }
              
                break;
            case (int)EVideoType.FirstVideo:
                // timeHide is only reset by the click handlers, so the panel disappears 3 s after
                // the last interaction.
                if (panelPlayer.activeInHierarchy)
                {
                    timeHide += Time.deltaTime;
                    if (timeHide >= 3f)
                    {
                        panelPlayer.SetActive(false);
                    }
                }
              

                if (IsPrepared == false)
                    return;

                // Skipped when the cached length is zero, because NTime divides by it.
                if (video_duration != 0)
                {
                    slider.value = NTime;
                }

                txtTimeMove.text = GetTimeMoveStr(VideoTime);
                // Switches the icon back to the pause sprite whenever the player is running, for
                // example after Repeat restarts it.
                if (Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().isPlaying && imgPlay.sprite != sprPause)
                {
                    imgPlay.sprite = sprPause;
                }
                break;
            case (int)EVideoType.XemThemVideo:
                if (check)
                {
                    timeHide += Time.deltaTime;
                    if (timeHide >= 3f)
                    {
                        panelPlayer.SetActive(false);
                        btnPause.SetActive(false);
                        if (gameManager.buttonPanelSkip != null)
                        {
                            gameManager.buttonPanelSkip.SetActive(false);
                        }
                        timeHide = 0;
                        check = false;
                    }
                }

                if (IsPrepared == false)
                    return;

                if (video_duration != 0)
                {
                    slider.value = NTime;
                }

                txtTimeMove.text = GetTimeMoveStr(VideoTime);
                break;
        }

    }
    void OnMovieFinished(VideoPlayer player)
    {
        Debug.Log("Event for movie end called: " + typeVideo);
        // While looping is on, the end of a pass is ignored and playback continues.
        if (player.isLooping)
            return;
        player.Stop();
        FindObjectOfType<StatusManagerWhilePlayingGame>().HideSkipVideoButton();
        // Drops the texture's contents and releases its GPU memory so the last frame is not left
        // on the render target.
        vp.targetTexture.DiscardContents();
        vp.targetTexture.Release();
        TrackingDataController.Instance.typeGame = "Video";
        // XemThemVideo and KetQua both advance to the next step for this game id, while FirstVideo
        // calls the manager's quit handler instead.
        switch (typeVideo)
        {
            case (int)EVideoType.XemThemVideo:
                gameManager.NextStep(gameId);
                break;
            case (int)EVideoType.KetQua:
                gameManager.NextStep(gameId);
                break;
            case (int)EVideoType.FirstVideo:
                gameManager.OnClickQuitGame();
                break;
        }    
       
    }

    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        // The previously active render texture is restored after clearing so that later rendering
        // is not redirected into the cleared target.
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        // Clears both depth and colour, leaving the texture fully transparent.
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    public void NextStep()
    {
        gameManager.NextStep(gameId);
    }

    public void Repeat()
    {
        Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().Play();
    }

    public bool IsPlaying
    {
        get
        {
            return Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().isPlaying;
        }
    }

    public bool IsPrepared
    {
        get
        {
            return Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().isPrepared;
        }
    }

    public double VideoTime
    {
        get
        {
            return Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().time;
        }
    }

    public ulong Duration
    {
        get
        {
            // Whole seconds, truncated: 1501 frames at 30 fps gives 50.03, stored as 50.
            return (ulong)(Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().frameCount / Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().frameRate);
        }
    }

    public float NTime
    {
        get
        {
            // Fraction of the clip played, using the truncated cached length; at 25 s of a 50 s
            // clip this is 0.5.
            return (float)VideoTime / video_duration;
        }
    }

    string GetTimeMoveStr(double time)
    {
        // Minutes and seconds are both truncated and zero-padded to two digits: 125.7 s gives m =
        // 2, s = 5, shown as 02:05.
        int m = (int)(time / 60);
        int s = (int)(time % 60);

        string str_m;
        string str_s;

        if (m < 10)
        {
            str_m = "0" + m;
        }
        else
        {
            str_m = "" + m;
        }

        if (s < 10)
        {
            str_s = "0" + s;
        }
        else
        {
            str_s = "" + s;
        }

        return str_m + ":" + str_s;
    }
    string GetTimeStr(double time)
    {
        int m = (int)(time / 60);
        // Seconds come from the cached video_duration, not from the argument, so the result is
        // correct only when called with that same value. For 185 s, m = 3 and s = 185 - 180 = 5,
        // giving 03:05.
        int s = (int)video_duration - m * 60;

        string str_m;
        string str_s;

        if (m < 10)
        {
            str_m = "0" + m;
        }
        else
        {
            str_m = "" + m;
        }

        if (s < 10)
        {
            str_s = "0" + s;
        }
        else
        {
            str_s = "" + s;
        }

        return str_m + ":" + str_s;
    }
    /// <summary>
    /// Mirrors the player's isLooping setting and is toggled by LoopVideo.
    /// </summary>
    bool isLoop;
    /// <summary>
    /// Seconds since the last control interaction; the auto-hide checks in Update compare it with
    /// 3.
    /// </summary>
    float timeHide = 0f;
    ulong video_duration;

    /// <summary>
    /// Toggles playback, swaps the icon to match, and restarts the auto-hide countdown.
    /// </summary>
    public void ClickPlayPause()
    {
        if (IsPlaying)
        {
            Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();
            imgPlay.sprite = sprPlay;
        }
        else
        {
            Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().Play();
            imgPlay.sprite = sprPause;
        }
        timeHide = 0;
    }

    public void LoopVideo()
    {
        // Ignored until the clip is prepared.
        if (!IsPrepared)
            return;

        isLoop = !isLoop;
        if (isLoop)
        {
            // The loop icon is drawn fully opaque when looping is on and at 0.3 alpha when it is
            // off.
            imgLoop.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            imgLoop.color = new Color(1f, 1f, 1f, 0.3f);
        }
        Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().isLooping = isLoop;
        timeHide = 0;
    }

    public void Seek()
    {
        if (!IsPrepared)
            return;

        // The slider value is clamped to 0 to 1 and then scaled by the cached length: 0.5 on a 120
        // s clip seeks to 60 s.
        slider.value = Mathf.Clamp(slider.value, 0, 1f);
        Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().time = slider.value * video_duration;
        timeHide = 0;
    }

    public void ShowHidePlayer()
    {
        // KetQua mode handles visibility through mouse releases in Update, so this handler does
        // nothing there.
        if (typeVideo == (int)EVideoType.KetQua)
        {
            return;
        }
        // Opening the panel restarts timeHide and sets check. In XemThemVideo mode the pause and
        // skip buttons are shown and hidden together with the panel.
        if (check == false)
        {
            panelPlayer.SetActive(true);
            if (typeVideo == (int)EVideoType.XemThemVideo)
            {
                btnPause.SetActive(true);
                if (gameManager.buttonPanelSkip != null)
                {
                    gameManager.buttonPanelSkip.SetActive(true);
                }
            }
            timeHide = 0f;
            check = true;
        }
        else
        {
            panelPlayer.SetActive(false);
            if (typeVideo == (int)EVideoType.XemThemVideo)
            {
                btnPause.SetActive(false);
                if (gameManager.buttonPanelSkip != null)
                {
                    gameManager.buttonPanelSkip.SetActive(false);
                }
            }
            timeHide = 0;
            check = false;
        }
    }
}


/// <summary>
/// Mode values compared against typeVideo. KetQua toggles its controls on click, and FirstVideo
/// quits when the clip ends, while the other two modes advance a step.
/// </summary>
public enum EVideoType
{
    XemThemVideo = 0,
    KetQua = 1,
    FirstVideo = 2
}
