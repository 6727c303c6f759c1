/*
 * Drives the loading screen shown while a part's game resources download, and hands control to
 * gameplay once they are in. Start either finishes at once for a part whose resources are already
 * marked done, or starts a fake progress coroutine that moves the slider toward 99% while the Owl
 * and PhiThuyen objects animate back and forth. Each frame, Update reads the file counters in
 * DataGameMapper to detect completion, switch to slower fake progress, give up after too many
 * errors or a long offline spell, or ask the user to quit or keep waiting when stuck at 99%. On
 * completion doneLoading finishes the bar and sets _StartInstantiateGames on the gameplay
 * controller, while failures send the user to the home scene with a popup.
 */
using System;
using System.Collections;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections.Generic;
using Firebase.Analytics;
using System.Net.NetworkInformation;
using System.Security.Principal;
using Spine.Unity;

public class LoadingPanelController : MonoBehaviour
{
    public StatusManagerWhilePlayingGame gameplayController;
    public PanelLoading panelLoading;
    public GameObject loadingCirclePrefab;
    public GameObject PanelPopUpPanelThongBao;
    /// <summary>
    /// Only set to false in this class; Update tracks download progress only while it is true.
    /// </summary>
    public bool isStartGetResourcesGame = false;
    /// <summary>
    /// Guards doneLoading; it is never cleared, so even if tracking is restarted on this component,
    /// doneLoading starts once.
    /// </summary>
    protected bool isLoadding1Lan = false;
    protected Coroutine cortinFakeLoading;
    protected Coroutine coroutineContinueWaiting;
    /// <summary>
    /// Set once slow fake progress has replaced the normal mode, so Update switches at most once
    /// per load.
    /// </summary>
    protected bool isSlowNetworkSpeed = false;
    /// <summary>
    /// Latches the too-many-errors failure so its popup and report are triggered once.
    /// </summary>
    protected bool isStopDownload = false;
    /// <summary>
    /// Seconds offline while the panel is shown; only Start resets it, so separate drops add up
    /// toward the 30 s limit.
    /// </summary>
    protected float timerNetworkError = 0;
    /// <summary>
    /// Seconds spent tracking the download; passed to the gameplay controller's failure and timeout
    /// reports and to load-time analytics.
    /// </summary>
    protected float timerLoading = 0;
    /// <summary>
    /// Seconds the slider has spent at or above 0.99 while files are still missing; reaching 60
    /// raises the quit-or-wait dialog.
    /// </summary>
    protected float timerLoad99 = 0;
    /// <summary>
    /// Flips on every FakeLoading step so the Owl and PhiThuyen swap direction between PointTo and
    /// PointFrom each time.
    /// </summary>
    private bool OwlVotLen = false;
    /// <summary>
    /// Easing used for every move toward PointTo (curveLen) and every move toward PointFrom
    /// (curveLui).
    /// </summary>
    public  AnimationCurve curveLen;
    public  AnimationCurve curveLui;

    private void Start()
    {
        // A part already marked as resources-done skips fake progress and finishes straight away,
        // leaving cortinFakeLoading null so doneLoading fills the bar to 100% instead of 95%.
        PartResourcesStatus partPlayed = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == DataManager.Instance.getIdPart());
        if (partPlayed != null && partPlayed.statusDoneResources)
        {
            StartCoroutine(doneLoading());
        }
        else
        {
            // Resetting here means each fresh load starts its 30 s, 50 s and 60 s limits from
            // zero.
            timerNetworkError = 0;
            timerLoading = 0;
            timerLoad99 = 0;
            cortinFakeLoading = StartCoroutine(FakeLoading(false));
        }

    }

    private void Update()
    {
        // Offline time counts only while the loading panel is visible; after 30 accumulated
        // seconds the user is sent home and the gameplay controller is told the download failed.
        if (!CheckInternetConnection.CheckConnectionNow() && panelLoading.gameObject.activeSelf)
        {
            timerNetworkError += Time.deltaTime;
            if (timerNetworkError >= 30)
            {
                ShowMessageLostInternetConnection();
                if (gameplayController)
                {
                    gameplayController.OnDownloadFail_NoInternet(timerLoading);
                }
            }
        }

        // A zero total means the file count is not set yet; without this check fileLoaded < 0
        // would be false and the completion branch would run at once.
        if (isStartGetResourcesGame && DataGameMapper.totalFileLoad != 0)
        {
            timerLoading += Time.deltaTime;
            if (DataGameMapper.fileLoaded < DataGameMapper.totalFileLoad)
            {
                // After 50 s, if even the non-video files are not all loaded, fake progress
                // restarts in slow mode; e.g. 20 files with 4 videos switches while fileLoaded is
                // below 16.
                if (!isSlowNetworkSpeed && timerLoading > 50 && (DataGameMapper.fileLoaded < (DataGameMapper.totalFileLoad - DataGameMapper.videoFilesNumber)))
                {
                    isSlowNetworkSpeed = true;
                    Debug.Log("Chuyen sang fake loading mang cham!!!");
                    StopCoroutine(cortinFakeLoading);
                    cortinFakeLoading = StartCoroutine(FakeLoading(true));
                }

                // Gives up once download errors exceed twice the file count, e.g. more than 40
                // errors for 20 files.
                if (!isStopDownload && DataGameMapper.errorTimesDownload > DataGameMapper.totalFileLoad * 2)
                {
                    isStopDownload = true;
                    ShowMessageLostInternetConnection();
                    if (gameplayController)
                    {
                        gameplayController.OnDownloadFail_NoInternet(timerLoading);
                    }
                }

                // Counts time stuck at 99%; the <= 60 guard stops the timer growing once past the
                // limit, so the dialog is not raised on every later frame.
                if (panelLoading._slider.value >= 0.99f && timerLoad99 <= 60)
                {
                    timerLoad99 += Time.deltaTime;
                    if (timerLoad99 >= 60)
                    {
                        ShowPanelQuitOrContinueWaiting();
                    }
                }
            }
            else
            {
                // All files are in, so any pending 120 s extra wait is cancelled before it can
                // report failure.
                if (coroutineContinueWaiting != null)
                {
                    StopCoroutine(coroutineContinueWaiting);
                }

                // Load-time analytics are skipped for reloads, when isBuildAndroidNative_IOS is
                // set, and for live classes; the reload flag is then cleared for the next load.
                if (!AuditLoadGamePart.reloadOrLearnAgain && !DataManager.Instance.jalnenixKeyBool.isBuildAndroidNative_IOS && !gameplayController._isLiveClass)
                {
                    UsingFirebaseAnalytic.instance.PartLoadDone(DataManager.Instance.jalnenixKeyString.part_Code, timerLoading.ToString());
                }
                AuditLoadGamePart.reloadOrLearnAgain = false;

                isSlowNetworkSpeed = false;
                isStartGetResourcesGame = false;
                if (!isLoadding1Lan)
                {
                    isLoadding1Lan = true;
                    StartCoroutine(doneLoading());
                }
            }
        }

        // Refreshed every frame from the slider and floored, e.g. a value of 0.987 shows
        // Loading...98%.
        panelLoading.textLoading.text = "Loading..." + (int)Math.Floor(panelLoading._slider.value * 100) + "%";
    }

    /// <summary>
    /// Fake progress, independent of the real file counts: normal mode starts from 0 with 0.1 steps
    /// until about 0.3, then 0.01 steps; slow mode continues from the current slider value. Both
    /// stop once the target reaches 0.99, so only other calls fill the bar.
    /// </summary>
    protected IEnumerator FakeLoading(bool isSlowNetworkSpeed)
    {
        float totalPhanTram;
        if (!isSlowNetworkSpeed)
        {
            totalPhanTram = 0;
            while (totalPhanTram < 0.99f)
            {
                if (!gameObject.activeInHierarchy)
                {
                    yield break;
                }

                if (totalPhanTram < 0.3f)
                {
                    totalPhanTram += 0.1f;
                }
                else
                {
                    totalPhanTram += 0.01f;
                }
                // Each step tweens both the slider and the FillFake image to the new target over
                // 2.5 s.
                panelLoading._slider.DOValue(totalPhanTram, 2.5f);
                panelLoading.FillFake.GetComponent<Image>().DOFillAmount(totalPhanTram, 2.5f);

       
                // Outward steps send the Owl to PointTo and PhiThuyen to PointFrom, wait 0.85 s,
                // play fly_2 once and then loop fly_1; return steps reverse the moves and play
                // fly_2 without the first wait.
                if (!OwlVotLen){
                    OwlVotLen = true;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    yield return new WaitForSeconds(0.85f);
                    var skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    var a = skeletonAnimation.AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(a);
                    skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    skeletonAnimation.AnimationState.SetAnimation(0, "fly_1", true);
                }else{
                    OwlVotLen = false;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    var skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    var a = skeletonAnimation.AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(a);
                    skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    skeletonAnimation.AnimationState.SetAnimation(0, "fly_1", true);
                    
                }

                // OwlVotLen was just set true on an outward step, so it waits 0.85 s more; a
                // return step waits 2.7 s.
                if (OwlVotLen){
                    yield return new WaitForSeconds(0.85f);
                }else{
                    yield return new WaitForSeconds(2.7f);
                }
            }
        }
        else
        {
            // Starts from the displayed slider value so switching modes does not jump the bar back
            // to 0.
            totalPhanTram = panelLoading._slider.value;
            while (totalPhanTram < 0.99f)
            {
                if (!gameObject.activeInHierarchy)
                {
                    yield break;
                }

                // Slow step of 0.004 instead of 0.01, e.g. from 0.5 it takes about 123 steps to
                // reach 0.99.
                totalPhanTram += 0.004f;
                panelLoading._slider.DOValue(totalPhanTram, 2.5f);
                panelLoading.FillFake.GetComponent<Image>().DOFillAmount(totalPhanTram, 2.5f);
                
                // Same alternating Owl and PhiThuyen animation as the normal mode.
                if (!OwlVotLen){
                    OwlVotLen = true;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    yield return new WaitForSeconds(0.85f);
                    var skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    var a = skeletonAnimation.AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(a);
                    skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    skeletonAnimation.AnimationState.SetAnimation(0, "fly_1", true);
                }else{
                    OwlVotLen = false;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    var skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    var a = skeletonAnimation.AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(a);
                    skeletonAnimation = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>();
                    skeletonAnimation.AnimationState.SetAnimation(0, "fly_1", true);
                }

                if (OwlVotLen){
                    yield return new WaitForSeconds(0.85f);
                }else{
                    yield return new WaitForSeconds(2.7f);
                }
            }
        }
    }

    /// <summary>
    /// Fills the bar to 100% over 0.5 s; the text shows the value at call time, and Update rewrites
    /// it each frame as the tween runs.
    /// </summary>
    public void OnListGameLoadingDone()
    {
        panelLoading._slider.DOValue(1, 0.5f).OnComplete(() => { });
        panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1, 0.5f);
        panelLoading.textLoading.text = "Loading..." + (int)(panelLoading._slider.value * 100) + "%";
    }

    private IEnumerator doneLoading()
    {
        yield return new WaitForSeconds(0.3f);

        // cortinFakeLoading is null only when Start took the already-done path; otherwise running
        // tweens and fake progress are stopped first so they cannot pull against the final tweens.
        if (cortinFakeLoading != null)
        {
            panelLoading.Owl.transform.DOKill();
            panelLoading.PhiThuyen.transform.DOKill();
            panelLoading._slider.DOKill();
            panelLoading.FillFake.GetComponent<Image>().DOKill();
            StopCoroutine(cortinFakeLoading);

            // In this path the bar is tweened to 0.95 rather than 1.
            panelLoading._slider.DOValue(0.95f, 1f).OnComplete(() => { });
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(0.95f, 1f);

            panelLoading.textLoading.text = "Loading..." + (int)(panelLoading._slider.value * 100) + "%";


            // Compares absolute x positions: if the Owl is farther from x = 0 than PhiThuyen, the
            // Owl returns to PointFrom and PhiThuyen to PointTo, otherwise the reverse; e.g. Owl
            // at -120 and PhiThuyen at 80 gives 120 > 80, so the Owl goes to PointFrom.
            float owlandphiThuyenBeHone = panelLoading.PhiThuyen.transform.localPosition.x;
            if (owlandphiThuyenBeHone < 0)
                owlandphiThuyenBeHone *= -1;

            float owlandphiThuyenSoSanh = panelLoading.Owl.transform.localPosition.x;
            if (owlandphiThuyenSoSanh < 0)
                owlandphiThuyenSoSanh *= -1;


            if (owlandphiThuyenSoSanh > owlandphiThuyenBeHone){
                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 1f).SetEase(curveLui);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 1f).SetEase(curveLen);
            }else{
                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 1f).SetEase(curveLen);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 1f).SetEase(curveLui);
            }
        }
        else
        {
            panelLoading._slider.DOValue(1f, 1f).OnComplete(() => { });
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1f, 1f);
        }
        // Lets the 1 s tweens finish before handing over.
        yield return new WaitForSeconds(1.3f);

        // Only these two part codes send an extra log report before handover.
        if (DataManager.Instance.jalnenixKeyString.part_Code == "L1U01B01P01")
        {
            StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), DataManager.Instance.getIdPart().ToString(), "", "10"));
        }
        else if (DataManager.Instance.jalnenixKeyString.part_Code == "L1U01B01P02")
        {
            StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId, DataManager.Instance.jalnenixKeyProfile.deviceId, DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), DataManager.Instance.getIdPart().ToString(), "", "10"));
        }
        // Signals the gameplay controller to begin instantiating games.
        gameplayController._StartInstantiateGames = true;
    }

    /// <summary>
    /// Failure path shared by the offline timer, the error limit and the extended wait: shows the
    /// home panel, adds the localized disconnected popup and loads the home scene.
    /// </summary>
    public void ShowMessageLostInternetConnection()
    {
        HomeManager.instance.PanelHome.SetActive(true);
        // Needs an object tagged PopupRoot in the current scene to parent the popup.
        GameObject panelthongbao = Instantiate(PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
        // Last sibling so the popup draws above its siblings.
        panelthongbao.transform.SetAsLastSibling();
        panelthongbao.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
        panelthongbao.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        Define.loadScene(Define.SCENE_HOME);
    }
    private void ShowPanelQuitOrContinueWaiting()
    {
        // The first callback cancels: it records part id and download time to analytics, stops
        // tracking, goes home and reports a timeout with true; the second keeps waiting up to 120
        // s more and reports a timeout with false.
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/retryConnection"), "", LeanLocalization.GetTranslationText("common/close"), LeanLocalization.GetTranslationText("common/wait"), PopupManager.DialogType.YesNoDialog, gameplayController.canvas_2,
            () =>
            {
                Dictionary<string, string> eventValue = new Dictionary<string, string>();
                eventValue["PartId"] = DataManager.Instance.getIdPart().ToString();
                eventValue["DownloadTime"] = FindObjectOfType<StatusManagerWhilePlayingGame>().getTimeDownload().ToString();
                Debug.Log("Alex log tracking: " + DataManager.Instance.getIdPart().ToString() + " " + FindObjectOfType<StatusManagerWhilePlayingGame>().getTimeDownload().ToString());
                UsingFirebaseAnalytic.instance.TriggerCancelDownloadPartWhileLoading(eventValue);
                isStartGetResourcesGame = false;
                Define.loadScene(Define.SCENE_HOME);
                if (gameplayController)
                {
                    gameplayController.OnDownloadReachTimeout(timerLoading, true);
                }
            }, () =>
            {
                coroutineContinueWaiting = StartCoroutine(WaitMoreTimesToLoadResource());
                gameplayController.OnDownloadReachTimeout(timerLoading, false);
            }, null
        );
    }
    /// <summary>
    /// Runs only after the user chose to wait; if Update sees all files loaded first, it stops this
    /// before failure is shown.
    /// </summary>
    private IEnumerator WaitMoreTimesToLoadResource()
    {
        yield return new WaitForSeconds(120);
        ShowMessageLostInternetConnection();
        if (gameplayController)
        {
            gameplayController.OnDownloadFailLastTry();
        }
    }
    /// <summary>
    /// StopAllCoroutines also ends doneLoading, which neither stored field tracks.
    /// </summary>
    private void OnDestroy()
    {
        if (cortinFakeLoading != null)
        {
            StopCoroutine(cortinFakeLoading);
        }
        if (coroutineContinueWaiting != null)
        {
            StopCoroutine(coroutineContinueWaiting);
        }
        StopAllCoroutines();
    }
}
