/*
 * Drives the onboarding carousel. It positions the page dots and buttons, swaps the next button
 * for the login and trial buttons on the last page, and reports each viewed step to analytics. If
 * APIRequest records a failed token check, the carousel opens directly on its last page. It also
 * fetches the game list for a part and moves the current part resource list into a separate list.
 * Finally it starts a background download of a fixed first level and part.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.UI.Extensions;
using TMPro;
using UnityWebGLSpeechDetection;
using System.Diagnostics;
using System;
using Lean.Localization;
using Cysharp.Threading.Tasks;
using Debug = UnityEngine.Debug;

public class OnBoardingForm : MonoBehaviour
{
    public static OnBoardingForm instance;
    public HorizontalScrollSnap HScr;
    public GameObject btnHocThuMienPhi;
    public GameObject btnLogin;
    public GameObject btnTiepTheo;
    public GameObject mPageIndexObj;
    public TMP_Text textLogin;

    private ISpeechDetectionPlugin _mSpeechDetectionPlugin;
    /// <summary>
    /// Fixed level and part ids passed to the first background download in CallbackListGame.
    /// </summary>
    private int levelStart = 243;
    private int partStart = 649;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Runs before the button positions are set. Its HideOrShowBtn call may already have shown
        // the last-page buttons.
        OnFailedValidateToken();
        // The anchored positions are overwritten with fixed y offsets, whatever the layout in the
        // scene.
        Vector3 pos = mPageIndexObj.GetComponent<RectTransform>().anchoredPosition;
        pos.y = -457;
        mPageIndexObj.GetComponent<RectTransform>().anchoredPosition = pos;

        pos = btnLogin.GetComponent<RectTransform>().anchoredPosition;
        pos.y = 153;
        btnLogin.GetComponent<RectTransform>().anchoredPosition = pos;

        pos = btnHocThuMienPhi.GetComponent<RectTransform>().anchoredPosition;
        pos.y = 279;
        btnHocThuMienPhi.GetComponent<RectTransform>().anchoredPosition = pos;
    }
    public void TiepTheo()
    {
        HScr.NextScreen();
        HideOrShowBtn();
        // CurrentPage is zero-based, so page 0 is reported as "step1".
        String page = "step" + (HScr.CurrentPage + 1);
        UsingFirebaseAnalytic.instance.OnboardingView(page);
    }

    /// <summary>
    /// Used for swipes, where the scroll snap has already moved, so it only refreshes the buttons
    /// and the analytics.
    /// </summary>
    public void DragTiepTheo()
    {
        HideOrShowBtn();
        String page = "step" + (HScr.CurrentPage + 1);
        UsingFirebaseAnalytic.instance.OnboardingView(page);
    }

    /// <summary>
    /// Gets the speech plugin, launches its proxy and a browser pointed at a local server, then
    /// waits one frame at a time until the plugin reports it is available. Only then does it set
    /// English as the language.
    /// </summary>
    private IEnumerator InitSpeech()
    {
        if (_mSpeechDetectionPlugin == null)
        {
            _mSpeechDetectionPlugin = ProxySpeechDetectionPlugin.GetInstance();
        }
        _mSpeechDetectionPlugin.ManagementLaunchProxy();
        Process.Start("CHROME.EXE", "http://localhost:5000");
        if (_mSpeechDetectionPlugin != null)
        {
            while (!_mSpeechDetectionPlugin.IsAvailable())
            {
                yield return null;
            }

            _mSpeechDetectionPlugin.SetLanguage("en-US");
            Debug.Log("set speech DONE");
        }
        else
        {
            Debug.LogError("WebGL Speech khong duoc set");
        }
    }

    private void OnFailedValidateToken()
    {
        if (APIRequest.instance.isFailedValidateToken == true)
        {
            HScr.ChangePage(HScr._screens - 1);
            HideOrShowBtn();
        }
    }

    /// <summary>
    /// The last page is _screens - 1. Only there are the trial and login buttons shown and the next
    /// button hidden.
    /// </summary>
    private void HideOrShowBtn()
    {
        if (HScr.CurrentPage == HScr._screens - 1)
        {
            btnHocThuMienPhi.SetActive(true);
            btnLogin.SetActive(true);
            btnTiepTheo.SetActive(false);
        }
        else
        {
            btnHocThuMienPhi.SetActive(false);
            btnLogin.SetActive(false);
            btnTiepTheo.SetActive(true);
        }

    }
    public async UniTaskVoid CallApiListGame(int idPart, System.Action<bool> callback)
    {
        string jalnenixKeyProfileDeviceId = SystemInfo.deviceUniqueIdentifier;
        // A missing user id is sent as "-1", and the subscription state defaults to "0".
        string jalnenixKeyProfileUserId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        Debug.Log("[dl] jalnenixKeyProfile.deviceId" + jalnenixKeyProfileDeviceId + "jalnenixKeyProfile.userId" + jalnenixKeyProfileUserId + "jalnenixKeyInt.idPart" + idPart + "platform" + Application.platform.ToString());

        var isResultListGame = await APIRequest.instance.TaskGetListGame(idPart,
        "start",
        PlayerPrefs.GetString("Sub_UnSub", "0"),
         Application.platform.ToString(),
        jalnenixKeyProfileDeviceId, jalnenixKeyProfileUserId);
        // After the request, the current partIdentity entries are copied into partIdentityNgam and
        // partIdentity is replaced with an empty list, so afterwards the entries live only in
        // partIdentityNgam.
        LessonAndPartIdentity.partIdentityNgam = new List<PartResourcesStatus>();
        foreach (var iter in LessonAndPartIdentity.partIdentity)
        {
            LessonAndPartIdentity.partIdentityNgam.Add(iter);
        }
        LessonAndPartIdentity.partIdentity = new List<PartResourcesStatus>();
        Debug.Log("[dl] part LessonAndPartIdentity.partIdentityNgam" + LessonAndPartIdentity.partIdentityNgam);
        Debug.Log("[dl] part LessonAndPartIdentity.partIdentity" + LessonAndPartIdentity.partIdentity);
        // The callback receives the request result only after this swap.
        callback(isResultListGame);
        return;
    }

    /// <summary>
    /// The bool argument is not read, so the download of levelStart and partStart starts whatever
    /// the list request returned.
    /// </summary>
    public void CallbackListGame(bool callback)
    {
        Debug.Log("[dl] startdownload first levelStart:" + levelStart + ", partStart:" + partStart);
        DataGameMapper dataGameMaper = new DataGameMapper();
        // Forget runs the download without awaiting it, so this method returns at once.
        dataGameMaper.StartNewDataNgam(levelStart, partStart, false).Forget();
        // Any exception from building or sending the analytics event is caught and ignored.
        try
        {
            Dictionary<string, string> analyticParams = new Dictionary<string, string>();
            analyticParams["PartId"] = partStart.ToString();
            UsingFirebaseAnalytic.instance.TriggerEvents("firt_part_pre_download", analyticParams);
            Debug.Log("[dl] firt_part_pre_download" + analyticParams["PartId"]);
        }
        catch (Exception)
        {
        }
    }

}
