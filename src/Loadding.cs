/*
 * On start, the English build runs a timed intro that hides the home panel and moves the Bird
 * object to the centre and then to the right. It then switches the screen to landscape left, shows
 * the repeating background again, runs home setup and starts two API coroutines. The profile
 * request reports back to CallbackApiProfileUser. On success, that callback shows the home panel,
 * copies learning counts into HomeManager, may queue reminder notifications and requests the home
 * lists. On failure, it builds a popup whose button quits the app. Everything depends on the
 * HomeManager, FullScreen, BackGroundRepeat and APIRequest singletons being set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean.Localization;

public class Loadding : MonoBehaviour
{
    /// <summary>
    /// PanelHome is hidden during the intro and shown again only when the profile request succeeds;
    /// ObjLoadding is only ever switched on, by ShowLoadingCircle.
    /// </summary>
    public GameObject PanelHome, ObjLoadding;
    public Image Loading1_bg;
    public Image Loading2_bg;
    public Image Loading3_bg;
    public Image Loading4_bg;
    public Color mDefaultBgColor;
    public Color mThemeBgColor;
    // Start is called before the first frame update
    void Start()
    {
        StartLoadding();
    }

    private void StartLoadding()
    {
        // Only the English branch starts a loading sequence; the Math branch only logs.
        if (Define.isBabilaEnglish())
        {
            StartCoroutine(EnglishLoaddingTime());
        }        
        else if (Define.isBabilaMath())
        {
            Debug.Log("Loadding time v222222222222222222");
        }
    }

    public void ShowLoadingCircle()
    {
        ObjLoadding.SetActive(true);
    }

    IEnumerator EnglishLoaddingTime()
    {
        // Both checks run before any UI change, so if either is missing, nothing gets hidden.
        if (HomeManager.instance == null)
            yield break;
        if (PanelHome == null)
            yield break;
        PanelHome.SetActive(false);

        // A matchWidthOrHeight of 1 makes the first canvas scaler follow screen height while the
        // intro plays in portrait.
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            FullScreen.instance.scalers[0].matchWidthOrHeight = 1;
        }
        HomeManager.instance.BGRepeat.SetActive(false);
        HomeManager.instance.Bird.SetActive(true);
        HomeManager.instance.Bird.transform.position = HomeManager.instance.PointCheckBot.position;

        // A duration of 0 snaps the rotation at once; the 0.65s move then finishes within the
        // 0.75s wait.
        HomeManager.instance.Bird.transform.DOLocalRotate(Vector3.zero, 0);
        HomeManager.instance.Bird.transform.DOLocalMove(Vector3.zero, 0.65f);
        yield return new WaitForSeconds(0.75f);

        // The 0.35s move to PointCheckRight starts only after the 0.2s turn completes.
        HomeManager.instance.Bird.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.2f).OnComplete(() =>
        {
            HomeManager.instance.Bird.transform.DOLocalMove(HomeManager.instance.PointCheckRight.localPosition, 0.35f);
        });

        yield return new WaitForSeconds(0.5f);
        HomeManager.instance.Bird.SetActive(false);
        yield return new WaitForSeconds(0.05f);

        // The WaitUntil has no timeout, so the coroutine stays here until the device reports
        // LandscapeLeft; when isTestQuayManHinh is set, it skips the wait and relies on the 0.6s
        // delay.
        if (!HomeManager.instance.isTestQuayManHinh)
        {
            FullScreen.instance.ShowLandScapeLeft(true);
            yield return new WaitUntil(() => Screen.orientation == ScreenOrientation.LandscapeLeft);
        }
        FullScreen.instance.ShowLandScapeLeft(true);
        yield return new WaitForSeconds(0.6f);
        HomeManager.instance.BGRepeat.SetActive(true);

        // This runs only after the background is reactivated and the orientation switch has been
        // requested.
        BackGroundRepeat.instance.ScreenSize();
        HomeManager.instance.Loadding2.SetActive(true);

        Debug.Log("Tomas thread 5");
        HomeManager.instance.GetCategoryAutomatic();
        HomeManager.instance.CheckUserInfomationExist();
        
        // A missing profile id is sent as "-1" and a missing token as an empty string; the
        // unread-count call passes a null callback, so its result isn't handled here.
        StartCoroutine(APIRequest.instance.ApiProfileUser(PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID,-1).ToString(),PlayerPrefs.GetString(DataInfo.KEY_TOKEN,""), CallbackApiProfileUser));
        StartCoroutine(APIRequest.instance.ApiTotalNotifyUnread(PlayerPrefs.GetInt(DataInfo.KEY_USER_ID,-1).ToString(), null));
    }

    /// <summary>
    /// Sets a 750x1334 portrait reference resolution that matches width, switches to landscape left
    /// and opens the lesson panel 0.5s later.
    /// </summary>
    IEnumerator MathLoaddingTimeV2()
    {
        if (MathManager.instance == null)
            yield break;

        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            FullScreen.instance.scalers[0].referenceResolution = new Vector2(750, 1334);
            FullScreen.instance.scalers[0].matchWidthOrHeight = 0;
        }
        FullScreen.instance.ShowLandScapeLeft(true);
        if (!MathManager.instance.isTestQuayManHinh)
        {
            yield return new WaitUntil(() => Screen.orientation == ScreenOrientation.LandscapeLeft);
        }
        yield return new WaitForSeconds(0.5f);
        MathManager.instance.OpenPanelLesson();
        yield return null;
    }

    

    public void CallbackApiProfileUser(bool callback)
    {
        if (callback)
        {

            PanelHome.SetActive(true);
            // If data exists but has no entry for the current level, both totals keep their
            // previous values; they are reset to zero only when data is null.
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfos != null && APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
                {
                    HomeManager.instance.totalWordLearned = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].totalWordLearned;
                    HomeManager.instance.totalSentenceLearned = APIRequest.instance.profileUser.data.profileStatistical.totalSentenceLearned;
                }
            }
            else
            {
                HomeManager.instance.totalWordLearned = 0;
                HomeManager.instance.totalSentenceLearned = 0;
            }

            int amountLessonLearned = 0;
            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfos != null && APIRequest.instance.profileUser.data.levelInfos.ContainsKey(DataManager.Instance.getIdLevel().ToString()))
                {
                    // The count is the size of lessonFinished for the current level key; for
                    // example, 2 finished lessons leads to the study-reminder branch below.
                    amountLessonLearned = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].lessonFinished.Count;
                }
            }
            // This applies only to users without VIP days. Under 3 lessons, a study reminder is
            // sent unless orderType_1 is set; at 3 or more, a buy-pack reminder is sent unless
            // orderType_2 is set or the build is the Thai version. The trial reminder depends only
            // on a missing phone.
            if (DemoSendNotify.instance != null && APIRequest.instance.userInfo != null && APIRequest.instance.userInfo.info.days_vip <= 0)
            {
                if (amountLessonLearned < 3)
                {
                    if (DemoSendNotify.instance.orderType_1 == false)
                        DemoSendNotify.instance.ClickSendStudyReminder();
                }
                else if (!DemoSendNotify.instance.orderType_2 && !Define.isThailanVersion())
                {
                    DemoSendNotify.instance.ClickSendBuyPackReminder();
                }
                if (string.IsNullOrEmpty(APIRequest.instance.userInfo.info.phone) && !DemoSendNotify.instance.orderType_3)
                {
                    DemoSendNotify.instance.ClickSendStudyTrial();
                }
            }
            HomeManager.instance.CallApiListStickerTopic(HomeManager.instance.CallbackListStickerTopic);
            HomeManager.instance.CheckStatusLevelCurrent();
            HomeManager.instance.CallApiListLevel(HomeManager.instance.CallbackListLevel);
            HomeManager.instance.ActionNotify();
        }
        else
        {
            // The popup's root Button is disabled so a tap outside does nothing; child 2 of popUp1
            // is the only action, labelled from "common/exit".
            GameObject pPopUp = Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
            pPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            pPopUp.GetComponent<Button>().enabled = false;
            pPopUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected_2");
            pPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.transform.GetChild(2).gameObject.SetActive(true);
            pPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = LeanLocalization.GetTranslationText("common/exit");
            pPopUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
            {
                RetryConnect(pPopUp);
            });
        }
    }

    /// <summary>
    /// The obj argument is ignored; Application.Quit does nothing in the editor, so the log line is
    /// what shows up there.
    /// </summary>
    public void RetryConnect(GameObject obj)
    {
        Application.Quit();
        Debug.Log("QUIT APP");
    }
}
