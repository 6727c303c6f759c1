/*
 * Shows the loading screen for one category exercise while its file downloads, then tells
 * CategoryDetailController to build the game. Start begins the download with the controller's
 * cancellation token and starts the fake progress animation. Update watches connectivity, the
 * download counters in DataGameMapper and the slider, and it opens the lost-connection or
 * wait-or-quit popups. A successful download triggers FinishedLoading2, which sets the
 * controller's start flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Triggers;
using DG.Tweening;
using Lean.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class CategoryDetailLoader : LoadingPanelController
{
    public CategoryDetailController DetailController;

    private void Start()
    {
        DownloadAsset(APIRequest.instance.CategoryExerciseID, APIRequest.instance.CategoryURL).Forget();
        timerNetworkError = 0;
        timerLoading = 0;
        timerLoad99 = 0;
        cortinFakeLoading = StartCoroutine(FakeLoading(false));
    }

    /// <summary>
    /// timerNetworkError grows only while the device is offline and the panel is visible, and it is
    /// never reset here. Offline periods therefore add up toward the 30 s limit.
    /// </summary>
    void Update()
    {
        if (!CheckInternetConnection.CheckConnectionNow() && panelLoading.gameObject.activeSelf)
        {
            timerNetworkError += Time.deltaTime;
            // The network popup is shown after 30 seconds offline while loading shows. It is
            // checked every frame, but shown only once.
            if (!isStopDownload && timerNetworkError >= 30)
            {
                isStopDownload = true;
                ShowMessageLostInternetConnection();
            }
        }

        if (isStartGetResourcesGame && DataGameMapper.totalFileLoad != 0)
        {       
            timerLoading += Time.deltaTime;
            if (DataGameMapper.fileLoaded < DataGameMapper.totalFileLoad)
            {
                // After 50 s with non-video files still pending, the fake progress is restarted
                // once in slow-network mode.
                if (!isSlowNetworkSpeed && timerLoading > 50 && DataGameMapper.fileLoaded < (DataGameMapper.totalFileLoad - DataGameMapper.videoFilesNumber))
                {
                    isSlowNetworkSpeed = true;
                    Debug.Log("Chuyen sang fake loading mang cham!!!");
                    StopCoroutine(cortinFakeLoading);
                    cortinFakeLoading = StartCoroutine(FakeLoading(true));
                }

                // With 10 files, the download stops after 21 errors, that is, more than twice the
                // file count.
                if (!isStopDownload && DataGameMapper.errorTimesDownload > (DataGameMapper.totalFileLoad * 2))
                {
                    isStopDownload = true;
                    ShowMessageLostInternetConnection();
                }
                // The counter runs while the bar is at 99% or more. When it reaches 60 s, the
                // wait-or-quit popup opens, and the <= 60 guard then stops further counting.
                if (panelLoading._slider.value >= 0.99 && timerLoad99 <= 60)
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
                // When every file is loaded, a pending 120 s wait is cancelled so the
                // lost-connection popup doesn't appear.
                if (coroutineContinueWaiting != null)
                {
                    StopCoroutine(coroutineContinueWaiting);
                }
                AuditLoadGamePart.reloadOrLearnAgain = false;
                isSlowNetworkSpeed = false;
                isStartGetResourcesGame = false;
                if (!isLoadding1Lan)
                    isLoadding1Lan = true;
            }
        }
        // The label shows the floored percent. For example, a slider value of 0.456 reads
        // "Loading...45%".
        panelLoading.textLoading.text = "Loading..." + (int) Mathf.Floor(panelLoading._slider.value * 100f) +
                                        "%";
        
    }

    #region Downloader

    /// <summary>
    /// A missing pack_file_window means the exercise is a video, so ".mp4" is added to the save
    /// path. This matches the path that CategoryDetailController.GetDataGameVideo expects.
    /// Cancelling the controller's token source stops this download.
    /// </summary>
    async UniTaskVoid DownloadAsset(int exerciseID, string url)
    {
        // Download asset bundle in local
        string savePath = LocalPathUtils.GetCategoryDetailItemData(exerciseID.ToString());
        CancellationTokenSource tokenSource = DetailController.CancellationTokenSource;
        int assetTypeID = 0;
        var data = APIRequest.instance.dicData[exerciseID.ToString()];
        if (string.IsNullOrEmpty(data.pack_file_window))
        {
            savePath += string.IsNullOrEmpty(data.pack_file_window) ? ".mp4" : "";
        }
        
        Downloader.Instance.DownloadFile(LocalPathUtils.domain + url, savePath, 
            tokenSource, FinishedDownloading, assetTypeID, false).Forget();
    }

    /// <summary>
    /// Only success is acted on. A failed download leaves the Update thresholds to react.
    /// </summary>
    private void FinishedDownloading(bool result, string fileLocalPath, int assetID)
    {
        if (result)
        {
            Debug.Log($"[Category] File [{fileLocalPath}] loaded.");
            StartCoroutine(FinishedLoading2());
        }
    }

    /// <summary>
    /// After a 1.3 s delay, setting _StartInstantiateGames to true starts
    /// CategoryDetailController.CreateListPartGame. Exceptions are caught and logged.
    /// </summary>
    IEnumerator FinishedLoading2()
    {
        yield return new WaitForSeconds(1.3f);
        Debug.Log("[test3]28");
        try
        {
            if (DetailController != null)
            {
                var isYesFalse = DetailController._StartInstantiateGames;
                Debug.Log("[test3]29");
                DetailController._StartInstantiateGames = true;
                Debug.Log("[test3]30");
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("[test3] 9" + e.StackTrace);
        }
        
        Debug.Log("[test3]31");
    }

    void ShowMessageLostInternetConnection()
    {
        GameObject PanelPopUpPanelThongBao = Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
        PanelPopUpPanelThongBao.transform.SetAsLastSibling();
        PanelPopUpThongBaoUnLock scriptPanelThongBao = PanelPopUpPanelThongBao.GetComponent<PanelPopUpThongBaoUnLock>();
        scriptPanelThongBao.popUp1.SetActive(true);
        scriptPanelThongBao.textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        // A blank translation falls back to a fixed English message.
        if (scriptPanelThongBao.textPopUp1.text.Trim().Equals(string.Empty))
        {
            scriptPanelThongBao.textPopUp1.text = "Download failed.";
        }

        DetailController.UnloadCategoryDetail();
    }
    
    /// <summary>
    /// Close cancels the download and goes back to categories. Wait gives the download another 120
    /// s, after which the lost-connection popup appears.
    /// </summary>
    void ShowPanelQuitOrContinueWaiting()
    {
        PopupManager.PopUpDialog(
            LeanLocalization.GetTranslationText("common/notification"), 
            LeanLocalization.GetTranslationText("message/retryConnection"),
            "",
            LeanLocalization.GetTranslationText("common/close"),
            LeanLocalization.GetTranslationText("common/wait"),
            PopupManager.DialogType.YesNoDialog,
            gameplayController.canvas_2,
            new PopupManager.dialogAnswer(() => {
                isStartGetResourcesGame = false;
                DetailController.UseCancellationTokenSource();
                Define.loadScene(Define.SCENE_CATEGORIES);
            }),
            new PopupManager.dialogAnswer(() => {
                coroutineContinueWaiting = StartCoroutine(WaitMoreTimesToLoadResource());
            })
        );
    }

    IEnumerator WaitMoreTimesToLoadResource()
    {
        yield return new WaitForSeconds(120);
        ShowMessageLostInternetConnection();
    }

    #endregion
}
