/*
 * Runs a loading screen whose progress is timed rather than measured, then hands off to panels
 * that depend on the player's daily play count. Start launches FakeLoading, a coroutine that moves
 * the slider and fill toward 0.99 in timed steps while swapping Owl and PhiThuyen between two
 * points. Update writes the slider value into a percentage label each frame and also counts how
 * long the device has been offline while the panel is visible. Once isStartGetResourcesGame is
 * raised, Update starts doneLoading, which kills those tweens, stops the coroutine, fills the bar
 * to 100 percent and hides the panel. OnCheckPlayFree uses a saved flag and the daily play count
 * to choose which of three prefab panels to spawn under GameRoot.
 */
using DG.Tweening;
using Lean.Localization;
using NativeGalleryNamespace;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MarketGamesLoader : MonoBehaviour
{
    #region LOADING
    /// <summary>
    /// Holds the slider, fill image, label, Owl, PhiThuyen and the PointTo and PointFrom markers
    /// that every loading method reads. A null reference here throws on the first Update.
    /// </summary>
    public PanelLoading panelLoading;
    public GameObject PanelPopUpPanelThongBao;
    /// <summary>
    /// Polled in Update. Each time it is set to true, Update clears it and starts one doneLoading
    /// run, so raising it again starts another run.
    /// </summary>
    public bool isStartGetResourcesGame = false;
    protected bool isLoadding1Lan = false;
    /// <summary>
    /// Handle of the fake progress coroutine started in Start, kept so that doneLoading can stop
    /// it.
    /// </summary>
    protected Coroutine cortinFakeLoading;
    protected Coroutine coroutineContinueWaiting;
    protected bool isSlowNetworkSpeed = false;
    protected bool isStopDownload = false;
    /// <summary>
    /// Seconds spent offline while the loading panel is active. It goes back to zero only after a
    /// lost-connection popup is shown.
    /// </summary>
    protected float timerNetworkError;
    protected float timerLoading;
    protected float timerLoad99;
    /// <summary>
    /// Records which way Owl and PhiThuyen last moved. FakeLoading flips it on each step so that
    /// the two swap places between PointTo and PointFrom.
    /// </summary>
    private bool OwlVotLen;
    /// <summary>
    /// Eases every move toward PointTo. curveLui eases every move toward PointFrom.
    /// </summary>
    public AnimationCurve curveLen;
    public AnimationCurve curveLui;
    #endregion
    [SerializeField] private GameObject PanelOutOfPlayCategory;
    [SerializeField] private GameObject PanelEarnPlayCategory;
    [SerializeField] private GameObject PanelEarnEnoughCategory;
    [SerializeField] private GameObject PanelLoadingQuit;
    [SerializeField] private GameObject _playTotal;
    [SerializeField] private TextMeshProUGUI _numPlay;


    /// <summary>
    /// Parent for the category panels spawned by the three Show methods.
    /// </summary>
    [SerializeField] private Transform GameRoot;
    // Start is called before the first frame update
    void Start()
    {
        // Timers start at zero and the fake progress begins at once. Nothing here reads a real
        // download value.
        timerNetworkError = 0;
        timerLoading = 0;
        timerLoad99 = 0;
        cortinFakeLoading = StartCoroutine(FakeLoading(false));
    }

    public void ActiveLoadingQuit()
    {
        PanelLoadingQuit.SetActive(true);
    }


    // Update is called once per frame
    void Update()
    {
        // Offline time is counted only while the loading panel is visible. After 30 accumulated
        // seconds one popup is spawned and the count restarts, so a device that stays offline gets
        // another popup every 30 seconds.
        if (CheckInternetConnection.CheckConnectionNow() == false)
        {
            if (panelLoading.gameObject.activeSelf == true)
            {
                timerNetworkError += Time.deltaTime;
                if (timerNetworkError >= 30f)
                {
                    ShowMessageLostInternetConnection();
                    timerNetworkError = 0;
                }
            }
        }

        // Clearing the flag first means doneLoading starts once for each raise rather than on
        // every frame.
        if (isStartGetResourcesGame)
        {
            isStartGetResourcesGame = false;
            StartCoroutine(doneLoading());
        }
        // Runs every frame so the label follows the slider's tween. Floor and then the int cast
        // turn 0.4567 into 45, which shows as Loading...45%.
        panelLoading.textLoading.text = "Loading..." + (int)(Mathf.Floor(panelLoading._slider.value * 100)) + "%";

    }

    void UpdateNumPlay()
    {
        // Formats the text as count/max, for example 2/5, using the category config.
        _numPlay.text = DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay + "/" + DataManager.Instance.jalnenixCategoryConfig.getMaxGamePerDay();
    }

    /// <summary>
    /// With false, progress starts from zero, adds 0.1 per step while below 0.3 and 0.01 per step
    /// after that, so about sixty slow steps follow the quick start before the 0.99 cap. With true,
    /// it starts from the slider's current value and adds 0.004 per step; from 0.5 that takes about
    /// 123 steps. The bar never reaches 1 here, because only doneLoading fills it. The coroutine
    /// ends early if this object becomes inactive in the hierarchy.
    /// </summary>
    protected IEnumerator FakeLoading(bool isSlowNetworkSpeed)
    {
        if (isSlowNetworkSpeed == false)
        {
            float totalPhanTram = 0;
            while (totalPhanTram < 0.99f)
            {
                if (this.gameObject.activeInHierarchy == false)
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
                // The slider and the fill get the same target over 2.5 seconds, so they stay in
                // step.
                panelLoading._slider.DOValue(totalPhanTram, 2.5f);
                panelLoading.FillFake.GetComponent<Image>().DOFillAmount(totalPhanTram, 2.5f);
                
                // Odd steps send Owl to PointTo and PhiThuyen to PointFrom; even steps reverse
                // them. One odd/even pair waits 0.85 s, then for fly_2, then 0.85 s, then for
                // fly_2 again, then 2.7 s.
                if (OwlVotLen == false)
                {
                    OwlVotLen = true;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    yield return new WaitForSeconds(0.85f);
                    // The first child of Owl must carry a SkeletonAnimation. fly_2 plays once on
                    // track 0, and the coroutine waits for it to finish before looping fly_1.
                    TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(trackEntry);
                    panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
                }
                else
                {
                    OwlVotLen = false;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(trackEntry);
                    panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
                }

                if (OwlVotLen)
                {
                    yield return new WaitForSeconds(0.85f);
                }
                else
                {
                    yield return new WaitForSeconds(2.7f);
                }
            }
        }
        else
        {
            // Continues from the bar's present fill instead of restarting from zero.
            float totalPhanTram = panelLoading._slider.value;
            while (totalPhanTram < 0.99f)
            {
                if (this.gameObject.activeInHierarchy == false)
                {
                    yield break;
                }
                totalPhanTram = totalPhanTram + 0.004f;
                panelLoading._slider.DOValue(totalPhanTram, 2.5f);
                panelLoading.FillFake.GetComponent<Image>().DOFillAmount(totalPhanTram, 2.5f);
                if (OwlVotLen == false)
                {
                    OwlVotLen = true;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    yield return new WaitForSeconds(0.85f);
                    TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(trackEntry);
                    panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
                }
                else
                {
                    OwlVotLen = false;
                    panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 2.5f).SetEase(curveLui);
                    panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 2.5f).SetEase(curveLen);
                    TrackEntry trackEntry = panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_2", false);
                    yield return new WaitForSpineAnimationComplete(trackEntry);
                    panelLoading.Owl.transform.GetChild(0).GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, "fly_1", true);
                }

                if (OwlVotLen)
                {
                    yield return new WaitForSeconds(0.85f);
                }
                else
                {
                    yield return new WaitForSeconds(2.7f);
                }
            }

        }
    }

    /// <summary>
    /// Finishes the bar. After 0.3 s it kills the fake-progress tweens and coroutine, fills the
    /// slider and fill to 1 over 1 s and sends the two sprites to opposite points. 1.5 s later it
    /// hides the panel and calls SetActiveNumPlay.
    /// </summary>
    IEnumerator doneLoading()
    {
        yield return new WaitForSeconds(.3f);
        if (cortinFakeLoading != null)
        {
            // Killing tweens by target removes those still running from FakeLoading, so they do
            // not compete with the new 1-second tweens below.
            DOTween.Kill(panelLoading.Owl.transform);
            DOTween.Kill(panelLoading.PhiThuyen.transform);
            DOTween.Kill(panelLoading._slider);
            DOTween.Kill(panelLoading.FillFake.GetComponent<Image>());
            StopCoroutine(cortinFakeLoading);
            panelLoading._slider.DOValue(1, 1f).OnComplete(() => { });
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1, 1f);
            // The slider tween has only just started, so this writes the value at that moment.
            // Update overwrites the label on later frames.
            panelLoading.textLoading.text = "Loading..." + (int)(panelLoading._slider.value * 100) + "%";
            // Absolute x values compare how far each sprite is from x = 0. For example, Owl at
            // -120 and PhiThuyen at 40 give 120 > 40, so Owl is sent to PointFrom and PhiThuyen to
            // PointTo; otherwise the moves are reversed.
            float locX1 = panelLoading.PhiThuyen.transform.localPosition.x;
            if(locX1 < 0)
            {
                locX1 *= -1;
            }
            float locX2 = panelLoading.Owl.transform.localPosition.x;
            if (locX2 < 0)
            {
                locX2 *= -1;
            }
            if (locX2 > locX1)
            {
                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 1f).SetEase(curveLui);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointTo.localPosition, 1f).SetEase(curveLen);
            }
            else
            {
                panelLoading.Owl.transform.DOLocalMove(panelLoading.PointTo.localPosition, 1f).SetEase(curveLen);
                panelLoading.PhiThuyen.transform.DOLocalMove(panelLoading.PointFrom.localPosition, 1f).SetEase(curveLui);
            }
        }
        else
        {
            // With no stored coroutine handle, only the bar is filled and the sprites stay where
            // they are.
            panelLoading._slider.DOValue(1, 1f).OnComplete(() => { });
            panelLoading.FillFake.GetComponent<Image>().DOFillAmount(1, 1f);
        }

        // Waits past the 1-second fill so that the panel hides after the bar has shown 100
        // percent.
        yield return new WaitForSeconds(1.5f);
        panelLoading.gameObject.SetActive(false);
        SetActiveNumPlay(true);
        
    }

    public void SetActiveNumPlay(bool isActive)
    {
        Debug.Log("is Active Numplay: " + isActive);
        _playTotal.SetActive(false);
    }

    public void OnCheckPlayFree()
    {

        // The saved string decides the path. If it equals DataInfo.NO, the earn panel is spawned.
        // Otherwise a daily count of zero spawns the out-of-free panel and any other count spawns
        // the earn-enough panel. Each call instantiates a new panel.
        string val = PlayerPrefs.GetString(DataInfo.KEY_HAS_LEARNED_A_DAY);
        Debug.Log("val learn: " + val);
        if (val.Equals(DataInfo.NO))
        {
            ShowPanelEarnPlayCategory();
        }
        else
        {
            if (DataManager.Instance.jalnenixCategoryConfig.categoryGamePerDay == 0)
            {
                ShowPanelOutOfFreeCategory();
            }
            else
            {
                ShowPanelEarnEnoughCategory();
            }
        }

    }

    void ShowMessageLostInternetConnection()
    {
        // Needs an active object tagged PopupRoot, because FindGameObjectWithTag returns null
        // otherwise and the .transform access throws. SetAsLastSibling draws the popup above its
        // siblings.
        GameObject panel = Instantiate(PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
        panel.transform.SetAsLastSibling();
        panel.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
        panel.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        // A blank or whitespace-only translation falls back to a fixed English message.
        if (panel.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text.Trim().Equals(string.Empty))
        {
            panel.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = "Download failed.";
        }
    }

    public void ShowPanelOutOfFreeCategory()
    {
        // Instantiate with a parent keeps the prefab's local transform, so scale and rotation are
        // reset to identity under GameRoot. Each call adds another copy.
        GameObject _panel = Instantiate(PanelOutOfPlayCategory, GameRoot.transform);
        _panel.transform.localScale = Vector3.one;
        _panel.transform.localRotation = Quaternion.identity;
    }

    public void ShowPanelEarnPlayCategory()
    {
        GameObject _panel = Instantiate(PanelEarnPlayCategory, GameRoot.transform);
        _panel.transform.localScale = Vector3.one;
        _panel.transform.localRotation = Quaternion.identity;
    }

    public void ShowPanelEarnEnoughCategory()
    {
        GameObject _panel = Instantiate(PanelEarnEnoughCategory, GameRoot.transform);
        _panel.transform.localScale = Vector3.one;
        _panel.transform.localRotation = Quaternion.identity;
    }
}
