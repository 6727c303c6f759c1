/*
 * Plays a video file stored under persistentDataPath/VideoGame/, with its own play, loop and seek
 * controls, for as long as its GameObject exists. Awake hides the tagged back button, and both
 * exit paths re-activate it before destroying this object. Start prepares the clip and caches its
 * length, then starts playback. Update auto-hides the control panel after 3 s and refreshes the
 * slider, the elapsed time text and the play icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoGameTT : MonoBehaviour
{
    public GameObject Video_Game;

    private VideoPlayer vp;

    public float time;
    /// <summary>
    /// File name relative to the VideoGame folder in persistentDataPath.
    /// </summary>
    public string url;

    bool check = false;

    GameObject btnBack;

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
        vp = Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>();
        // Hidden for the whole playback. OnMovieFinished and OnClickButtonBack both show it again
        // before destroying this object.
        btnBack = GameObject.FindGameObjectWithTag("BtnBackActivity");
        btnBack.SetActive(false);
    }

    IEnumerator Start()
    {
        vp.url = UnityEngine.Application.persistentDataPath + "/VideoGame/" + url;

        vp.Prepare();

        // Polls the same player as vp until preparation finishes, so Duration is valid on the next
        // line.
        yield return new WaitUntil(() => Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().isPrepared);
        // Must be set before PlayVideoAndGame, whose GetTimeStr call reads this field.
        video_duration = Duration;
        StartCoroutine(PlayVideoAndGame());
    }

    IEnumerator PlayVideoAndGame()
    {
        Debug.Log(Duration);
        txtTime.text = GetTimeStr(Duration);
        vp.Play();
        Video_Game.transform.GetChild(0).GetComponent<RawImage>().enabled = true;
        vp.loopPointReached += OnMovieFinished;
        yield return null;
    }
    void OnMovieFinished(VideoPlayer player)
    {
        // While looping, the end of a pass is ignored and playback continues.
        if (player.isLooping)
            return;
        player.Stop();
        btnBack.SetActive(true);
        // Frees the render texture's contents and GPU memory before the player object is
        // destroyed.
        vp.targetTexture.DiscardContents();
        vp.targetTexture.Release();
        Destroy(gameObject);
    }

    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    /// <summary>
    /// Lets the user leave mid-clip, restoring the back button in the same way as the end-of-clip
    /// path.
    /// </summary>
    public void OnClickButtonBack()
    {
        btnBack.SetActive(true);
        Destroy(gameObject);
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
            // Whole seconds, truncated: 1501 frames at 30 fps gives 50.
            return (ulong)(Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().frameCount / Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().frameRate);
        }
    }

    public float NTime
    {
        get
        {
            // Fraction played against the truncated cached length; 25 s into a 50 s clip gives
            // 0.5.
            return (float)VideoTime / video_duration;
        }
    }

    private void Update()
    {
        // timeHide is not reset when the panel hides. ShowHidePlayer and the control handlers
        // reset it, giving 3 s from the last interaction.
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

        // Guards NTime against dividing by a zero length.
        if (video_duration != 0)
        {
            slider.value = NTime;
        }

        txtTimeMove.text = GetTimeMoveStr(VideoTime);
        if (Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().isPlaying && imgPlay.sprite != sprPause)
        {
            imgPlay.sprite = sprPause;
        }
    }

    string GetTimeMoveStr(double time)
    {
        // Truncated, zero-padded minutes and seconds: 125.7 s gives 02:05.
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
        // Seconds come from the cached video_duration, so this is correct only when called with
        // that value: 185 gives 03:05.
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
    bool isLoop;
    float timeHide = 0f;
    ulong video_duration;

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
        // Restarts the auto-hide countdown after any control use.
        timeHide = 0;
    }

    public void LoopVideo()
    {
        if (!IsPrepared)
            return;

        isLoop = !isLoop;
        if (isLoop)
        {
            // The loop icon is opaque when looping is on and drawn at 0.3 alpha when it is off.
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

        // The slider value is clamped to 0 to 1 and scaled by the cached length: 0.25 of 200 s
        // seeks to 50 s.
        slider.value = Mathf.Clamp(slider.value, 0, 1f);
        Video_Game.transform.GetChild(0).GetComponent<VideoPlayer>().time = slider.value * video_duration;
        timeHide = 0;
    }

    public void ShowHidePlayer()
    {
        // Visibility is read from the panel itself, so each call flips it.
        if (panelPlayer.activeInHierarchy)
        {
            panelPlayer.SetActive(false);
        }
        else
        {
            panelPlayer.SetActive(true);
            timeHide = 0f;
        }
    }
}
