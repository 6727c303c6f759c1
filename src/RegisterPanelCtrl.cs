/*
 * Runs the registration panel. Start hides the three popups, optionally plays the video and,
 * unless isRemoteConfigMHBL is true, picks one of four layouts from abTestingIAP, setting the
 * body, transMain, the scroll content and mBottomForm. The OnShow methods pause the video and hand
 * this panel to a popup, which calls back OnEnter or OnScrollToBottom. Update auto-scrolls
 * transMain, pauses the video outside its band and toggles mBottom_New. OnQuit offers the
 * keep-user popup once, then ForceQuitPanel loads a scene chosen from the channel state.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class RegisterPanelCtrl : MonoBehaviour
{
    public GameObject mRegisterPopup;
    public GameObject mDetailPopup;
    public GameObject mKeepUserPopup;
    public GameObject mVideoPlayer;
    public GameObject mPos1Obj;
    public GameObject mPos6Obj;
    public GameObject mPopupImageObj;
    public GameObject mKeepUsetImageObj;
    public GameObject mBodyDefault;
    public GameObject mBody_Op1;
    public GameObject mBody_Op2;
    public GameObject mBody_Op3;

    public GameObject mPopupNotice;
    public GameObject mKeepUserNEW;
    public GameObject mBottom_New;
    public GameObject mHeader;
    public Image mImageBodyImage_Op1;
    public Image mImageBodyImage_Op2;
    public Image mImageBodyImage_Op4;
    public MyScrollRect scrollRect;
    public RectTransform transMain;

    /// <summary>
    /// Counts OnShowKeepUserPopup calls; OnQuit shows that popup only while this is zero.
    /// </summary>
    private int mUserLeftCounter;
    /// <summary>
    /// Set only by Init and passed to every popup and to mBottomForm, so it stays null until Init
    /// runs.
    /// </summary>
    private string mAB_Key;
    /// <summary>
    /// Set by OnUserRegistered; once it is true, OnQuit goes straight to ForceQuitPanel.
    /// </summary>
    private bool mIsRegistered;
    public GameObject mScrollRect;
    public bool mIsAutoPlayVideo;
    /// <summary>
    /// Together with mLimitUpVideo, this bounds the anchored y of transMain. Update pauses a
    /// playing video when y goes below mLimitUpVideo or above mLimitDownVideo.
    /// </summary>
    public float mLimitUpVideo;
    public float mLimitDownVideo;

    // global
    public RegisterPopupCtrl mBottomCore;
    public RegisterPopupCtrl mBottom_Op1;
    public RegisterPopupCtrl mBottom_Op2;
    public RegisterPopupCtrl mBottom_Op4;
    /// <summary>
    /// In A/B mode, InitABTestingOptimizeIAP replaces this. OnScrollToBottom writes the tracking
    /// line and the key into it.
    /// </summary>
    public RegisterPopupCtrl mBottomForm;

    /// <summary>
    /// Starts true, so the first OnClickVideo sets it to false and pauses, whether or not Start
    /// played the video.
    /// </summary>
    private bool mIsVideoPlaying = true;
    private float previousMatch;
    private bool portrait;
    private bool mMatchRecorded;

    // Start is called before the first frame update
    void Start()
    {
        mRegisterPopup.SetActive(false);
        mDetailPopup.SetActive(false);
        mKeepUserPopup.SetActive(false);

        if (mIsAutoPlayVideo)
        {
            if (mVideoPlayer)
                mVideoPlayer.GetComponent<VideoPlayer>().Play();
        }

        InitABTestingOptimizeIAP();
    }

    private IEnumerator MatchWidthHeight()
    {
        //wait 1 frame to update to correct orientation size
        yield return null;
        // Read after the one-frame wait. The match value of scalers[0] is the single value
        // OnDisable later restores to every scaler.
        portrait = Screen.orientation == ScreenOrientation.Portrait;
        previousMatch = FullScreen.instance.scalers[0].matchWidthOrHeight;
        mMatchRecorded = true;
        FullScreen.instance.ShowLandScapeLeft(false);

        foreach (var c in FullScreen.instance.scalers)
        {
            c.matchWidthOrHeight = 0;
        }
    }

    private void OnDisable()
    {
        // Restores landscape only if portrait was not recorded. If MatchWidthHeight never ran,
        // nothing was recorded and the current settings are left as they are.
        if (!mMatchRecorded)
            return;
        mMatchRecorded = false;
        // Landscape-left is turned back on only if the recorded orientation was not portrait.
        FullScreen.instance.ShowLandScapeLeft(!portrait);

        foreach (var c in FullScreen.instance.scalers)
        {
            c.matchWidthOrHeight = previousMatch;
        }
    }

    void InitABTestingOptimizeIAP()
    {
        
        Debug.Log("HOME AB TEST: " + DataManager.Instance.jalnenixRemoteConfig.abTestingIAP);

        // Activated before the remote-config check, so it is also on in MHBL mode.
        mKeepUserNEW.SetActive(true);
        if (!DataManager.Instance.isRemoteConfigMHBL())
        {
            // Each case activates one body and points transMain at it. A value that matches no
            // case changes no body and leaves transMain and mBottomForm as they were.
            switch (DataManager.Instance.jalnenixRemoteConfig.abTestingIAP)
            {
                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_DEFAULT:
                    Debug.Log("40 % OLD");
                    mBodyDefault?.SetActive(true);
                    mBody_Op1?.SetActive(false);
                    mBody_Op2?.SetActive(false);
                    mBody_Op3?.SetActive(false);
                    mBottom_New?.SetActive(false);

                    // end exit popup 
                    mKeepUserNEW?.SetActive(true);

                    // The default layout and option 3 reuse mBottomCore. Options 1 and 2 use their
                    // own form and give it the matching body image.
                    mBottomForm = mBottomCore;
                    transMain = mBodyDefault.GetComponent<RectTransform>();
                    break;

                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_OPTION_1:
                    Debug.Log("20 % Job 1");
                    mBottomForm = mBottom_Op1;
                    mBodyDefault?.SetActive(false);
                    mBody_Op1?.SetActive(true);
                    mBody_Op2?.SetActive(false);
                    mBody_Op3?.SetActive(false);
                    mBottom_New?.SetActive(true);

                    // end exit popup 
                    mKeepUserNEW?.SetActive(true);

                    mBottomForm.mImageBody = mImageBodyImage_Op1;
                    transMain = mBody_Op1.GetComponent<RectTransform>();
                    break;

                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_OPTION_2:
                    Debug.Log("20 % Job 2");
                    mBottomForm = mBottom_Op2;
                    mBodyDefault?.SetActive(false);
                    mBody_Op1?.SetActive(false);
                    mBody_Op2?.SetActive(true);
                    mBody_Op3?.SetActive(false);
                    // Only option 2 turns mPopupNotice on, and no case here turns it off.
                    mPopupNotice?.SetActive(true);
                    mBottom_New?.SetActive(true);

                    // end exit popup 
                    mKeepUserNEW?.SetActive(true);

                    mBottomForm.mImageBody = mImageBodyImage_Op2;
                    transMain = mBody_Op2.GetComponent<RectTransform>();
                    break;

                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_OPTION_3:
                    Debug.Log("20 % Job 3");
                    mBottomForm = mBottomCore;
                    mBodyDefault?.SetActive(false);
                    mBody_Op3?.SetActive(true);
                    mBody_Op1?.SetActive(false);
                    mBody_Op2?.SetActive(false);

                    // end exit popup 
                    mKeepUserNEW?.SetActive(true);
                    mBottom_New?.SetActive(false);

                    transMain = mBody_Op3.GetComponent<RectTransform>();
                    break;
            }

            // After this, user dragging and Update's auto-scroll move the same RectTransform.
            scrollRect.content = transMain;

        }
    }

    public void Init(string abTestKey)
    {
        // Call this before any OnShow method or OnScrollToBottom, since they all pass this key on.
        mAB_Key = abTestKey;
    }

    public void OnClickVideo()
    {
        // The video player's children form the visual guide. They are hidden while the video plays
        // and shown while it is paused.
        mIsVideoPlaying = !mIsVideoPlaying;
        if (mIsVideoPlaying)
        {
            mVideoPlayer.GetComponent<VideoPlayer>().Play();
            // cancel all visual guide
            for (int i = 0, n = mVideoPlayer.transform.childCount; i < n; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(false);
        }
        else
        {
            mVideoPlayer.GetComponent<VideoPlayer>().Pause();
            // open all visual guide
            for (int i = 0, n = mVideoPlayer.transform.childCount; i < n; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void OnUserRegistered()
    {
        mIsRegistered = true;
    }

    public void OnShowRegisterPopup(string from = "null")
    {
        // Pauses the video and shows the guide before the popup opens; the popup later calls
        // OnEnter to resume.
        OnExit();
        mRegisterPopup.GetComponent<RegisterPopupCtrl>().OnEnter(this, mAB_Key, from);
    }

    public void OnShowDetailPopup()
    {
        OnExit();
        mDetailPopup.GetComponent<DetailPopupCtrl>().OnEnter(this, mAB_Key);
    }

    public void OnShowKeepUserPopup()
    {
        OnExit();
        // Incremented before the popup shows, so OnQuit shows it at most once. The first OnQuit
        // sees 0 and shows it, leaving the counter at 1; the next OnQuit calls ForceQuitPanel.
        mUserLeftCounter++;
        mKeepUserPopup.GetComponent<KeepUserPopupCtrl>().OnEnter(this, mAB_Key);
    }

    public void OnQuit()
    {
        // Both conditions must hold; registration or an earlier keep-user popup skips straight to
        // quitting.
        if (mUserLeftCounter == 0 && !mIsRegistered)
        {
            OnShowKeepUserPopup();
        }
        else
        {
            ForceQuitPanel();
        }
    }

    public void ForceQuitPanel()
    {
        // Shows the waiting indicator on the first PanelAccountDetail found, then calls
        // CheckLockReport on a PanelLessonReport if one exists.
        WaitingCycle.WaitingForResponse(FindObjectOfType<PanelAccountDetail>().Canvas2.transform);

        PanelLessonReport report = FindObjectOfType<PanelLessonReport>();

        if (report)
        {
            report.CheckLockReport();
        }

        // The scene choice runs 0.5 s later through TaskUtil.Delay. MATH selects math education
        // and the math scene. LIVECLASS, CATEGORY and STICKER select English and their own scenes.
        // Any other value, NONE included, goes to the English home scene.
        TaskUtil.Delay(this, () =>
        {
            if (DataManager.Instance.jalnenixState.channelMHBLFromAnother == CHANNEL_TO_MHBL_FROM_SCENE.MATH)
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                Define.loadScene(Define.SCENE_MATH);
            }
            else if (DataManager.Instance.jalnenixState.channelMHBLFromAnother ==
                     CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS)
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_HOME_LIVE_CLASS);
            }
            else if (DataManager.Instance.jalnenixState.channelMHBLFromAnother ==
                     CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY)
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_CATEGORIES);
            }
            else if (DataManager.Instance.jalnenixState.channelMHBLFromAnother ==
                     CHANNEL_TO_MHBL_FROM_SCENE.STICKER)
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_HOME_STICKER);
            }
            else
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_HOME);
            }

            // Reset after the load is requested, so the next quit without a new channel lands on
            // the home scene.
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }, 0.5f);
    }

    public void OnEnter()
    {
        // Resumes playback and hides the guide; does nothing when no video player is assigned.
        if (mVideoPlayer)
        {
            mIsVideoPlaying = true;
            mVideoPlayer.GetComponent<VideoPlayer>().Play();

            // close all visual guide
            for (int i = 0, n = mVideoPlayer.transform.childCount; i < n; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void OnExit()
    {
        if (mVideoPlayer)
        {
            mIsVideoPlaying = false;
            mVideoPlayer.GetComponent<VideoPlayer>().Pause();

            // open all visual guide
            for (int i = 0, n = mVideoPlayer.transform.childCount; i < n; i++)
                mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void OnScrollToBottom(string trackingLine = "null")
    {
        // In MHBL mode, mBottomForm receives neither the tracking line nor the key.
        if (!DataManager.Instance.isRemoteConfigMHBL())
        {
            mBottomForm.SetTrackingLine(trackingLine);
            mBottomForm.SetABTest(mAB_Key);
        }

        // User dragging stays off during auto-scroll; Update turns it back on when the limit is
        // reached.
        mScrollRect.GetComponent<MyScrollRect>().vertical = false;

        GetMaxPositionScrollView();

        mIsActiveAutoScroll = true;
    }

    private void GetMaxPositionScrollView()
    {
        if (!DataManager.Instance.isRemoteConfigMHBL())
        {
            // The limit is 5 for the default layout and options 1 and 2. For option 3 it is the
            // height of the scroll rect's first child, and in MHBL mode it is 10. A value that
            // matches no case leaves limitPos unchanged.
            switch (DataManager.Instance.jalnenixRemoteConfig.abTestingIAP)
            {
                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_DEFAULT:
                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_OPTION_1:
                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_OPTION_2:

                    limitPos = 5;
                    break;

                case ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_OPTION_3:
                    limitPos = mScrollRect.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.y;
                    break;
            }
        }
        else if (DataManager.Instance.isRemoteConfigMHBL())
        {
            limitPos = 10;
        }
    }

    private bool mIsActiveAutoScroll;
    public float mAutoScrollSpd;
    /// <summary>
    /// Starts at -1. Update clamps only when this is positive, so at -1 or 0 the content keeps
    /// moving while mIsActiveAutoScroll stays true.
    /// </summary>
    private float limitPos = -1;

    // Update is called once per frame
    void Update()
    {
        if (mIsActiveAutoScroll)
        {
            var pos = transMain.anchoredPosition;
            // Moves up by speed times frame time. For example, speed 200 at 0.02 s adds 4, so from
            // y 3 with a limit of 5 one frame gives 7, which is clamped to 5 and ends the
            // auto-scroll.
            pos.y += mAutoScrollSpd * Time.deltaTime;

            if (limitPos > 0 && pos.y > limitPos)
            {
                pos.y = limitPos;
                mIsActiveAutoScroll = false;

                mScrollRect.GetComponent<MyScrollRect>().vertical = true;
            }

            transMain.anchoredPosition = pos;
        }

        // This only pauses. The video resumes through OnEnter or OnClickVideo, not when the
        // content returns inside the band.
        if (mIsVideoPlaying && mVideoPlayer)
        {
            var pos = transMain.anchoredPosition;
            if (pos.y < mLimitUpVideo || pos.y > mLimitDownVideo)
            {
                mIsVideoPlaying = false;
                mVideoPlayer.GetComponent<VideoPlayer>().Pause();

                // open all visual guide
                for (int i = 0, n = mVideoPlayer.transform.childCount; i < n; i++)
                    mVideoPlayer.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        // Reads abTestingIAP even in MHBL mode. For every layout except option 3, mBottom_New
        // shows when transMain's anchored y is above 400 and hides at 400 or below.
        if (DataManager.Instance.jalnenixRemoteConfig.abTestingIAP != ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP.UI_OPTION_3)
        {
            if (transMain.anchoredPosition.y > 400)
                mBottom_New.SetActive(true);
            else
                mBottom_New.SetActive(false);
        }
    }
}
