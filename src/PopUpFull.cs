/*
 * Full-screen promotional popup. Enabling it logs one of two analytics events, based on the
 * "pop-up-now" PlayerPrefs value, clears that key, and picks the sprite from Lean Localization's
 * current language. OnClickLink routes to the parent info screen through HomeManager, with a
 * channel that records the entry point. OnClickDestroy restores the home buttons before removing
 * the popup.
 */
using UnityEngine;
using DG.Tweening;
using Lean.Localization;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PopUpFull : MonoBehaviour {
    public UnityEngine.UI.Image popUpVn;
    public Sprite PopupEn;
    public Sprite PopupES;
    public GameObject objRemoteTrue;
    public GameObject objRemoteFalse;
    public GameObject btnClose;

    void OnEnable() {
        objRemoteTrue.SetActive(true);
        objRemoteFalse.SetActive(false);
        // A stored 0 logs the live-class event; a missing key or any other value logs the generic
        // popup event.
        if (PlayerPrefs.HasKey("pop-up-now") && PlayerPrefs.GetInt("pop-up-now") == 0) {
            UsingFirebaseAnalytic.instance.LogEvent("Liveclass");
        }
        else {
            UsingFirebaseAnalytic.instance.TrackingShowUpPopupFull();
        }

        // Once deleted, the next enable falls back to the generic event unless the key is set
        // again.
        if (PlayerPrefs.HasKey("pop-up-now")) {
            PlayerPrefs.DeleteKey("pop-up-now");
        }

        string currentLanguage = LeanLocalization.CurrentLanguage;
        switch (currentLanguage) {
            case "English":
                popUpVn.sprite = PopupEn;
                break;
            // Thai and any language not listed keep the sprite already assigned on popUpVn.
            case "Thai" :
                break;
            case "Portuguese":
                popUpVn.sprite = PopupEn;
                break;
            case "Spanish" :
                popUpVn.sprite = PopupES;
                break;
        }
    }

    public void OnClickLink() {
        // GameObject.Find matches only active objects with this exact name.
        GameObject popupGift = GameObject.Find("PopupGiftCategroy(Clone)");
        if (popupGift) {
            Destroy(popupGift);
        }

        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpFull);
        APIRequest.source_banner = "PoupFull";
        btnClose.SetActive(false);
        Debug.Log("On Clickkkkkkkkkkkk: " + PlayerPrefs.GetInt("pop-up-now"));
        // A stored 1 is consumed by writing 0 and selects the live-class channel; otherwise the
        // popup channel is recorded. Both branches start the same HomeManager coroutine on this
        // component.
        if (PlayerPrefs.HasKey("pop-up-now")
            && PlayerPrefs.GetInt("pop-up-now") == 1) {
            PlayerPrefs.SetInt("pop-up-now", 0);
            StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.LiveClass;
        }
        else {
            StartCoroutine(HomeManager.instance.delayOnClickInfoParent(1));
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.ClickPopUpFull;
        }
    }

    public void OnClickDestroy() {
        // Reactivates the live-class and category buttons and refreshes the math entry before
        // destroying this popup.
        if(!HomeManager.instance.BtnLiveClass.activeSelf)
        {
            HomeManager.instance.BtnLiveClass.SetActive(true);
        }
        HomeManager.instance.BtnCategory.SetActive(true);
        HomeManager.instance.ShowOrHideJalnenixMath();
        Destroy(gameObject);
    }

    System.Collections.IEnumerator DelayTime() {
        yield return new WaitForSeconds(0.5f);
        // Hides the root Image and the first two children; GetChild throws if there are fewer than
        // two children.
        this.gameObject.GetComponent<Image>().enabled = false;

        this.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        this.gameObject.transform.GetChild(1).gameObject.SetActive(false);
    }
}
