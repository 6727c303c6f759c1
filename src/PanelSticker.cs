/*
 * Sticker topic screen. Each enable requests the topic list through APIRequest, and the callback
 * rebuilds one TopicSticker item per topic under TopicStickerParent. Each item gets the user's
 * progress level, taken from profileUser level info, along with its unlock level, id, name and
 * background URL. InitData then does one of two things, depending on isClickButtonSticker: it
 * records an entry into the list and schedules a banner for non-VIP users, or it opens the topic
 * that holds LocalStickerProfile's unpinned sticker. BackToHome leaves through a delayed scene
 * load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class PanelSticker : MonoBehaviour {
    public Image btnBack;

    public GameObject mListContent;
    public GameObject mStickerTopicPref;
    public GameObject TopicStickerParent;
    public GameObject BannerSticker;
    public GameObject Canvas2;
    public GameObject Canvas;
    public GameObject Loading;

    public GameObject PanelStickerDetail;

    /// <summary>
    /// Every enable starts a fresh fetch and turns on Loading, which the fetch callback or InitData
    /// turns off again.
    /// </summary>
    void OnEnable() {
        WaitingCycle.HideCycle();
        Loading.SetActive(true);
        CallApiListStickerTopic(CallbackListStickerTopic);
    }

    public void CallApiListStickerTopic(Action<bool> callback) {
        StartCoroutine(APIRequest.instance.ApiGetStickerTopic(callback));
    }

    /// <summary>
    /// When the fetch reports false, only Loading is turned off.
    /// </summary>
    public void CallbackListStickerTopic(bool callback) {
        if (callback) {
            // Walks levelInfos in enumeration order and keeps the key of the last finished level
            // before the first unfinished one: finished "1" and "2", then unfinished "3", gives 2.
            // With no finished level it stays 0; a non-numeric key makes int.Parse throw.
            int profileLevelIndex = 0;
            if (APIRequest.instance.profileUser.data != null) {
                foreach (var level in APIRequest.instance.profileUser.data.levelInfos) {
                    if (!level.Value.isFinishedLevel) break;
                    profileLevelIndex = int.Parse(level.Key);
                }
            }

            // Topic items from an earlier enable are removed before the new set is added.
            for (int i = TopicStickerParent.transform.childCount - 1; i >= 0; i--) {
                // Iterating from the end keeps the remaining indices valid as children are
                // detached.
                Transform child = TopicStickerParent.transform.GetChild(i);
                // The template and any child without a TopicSticker are kept.
                if (child.gameObject == mStickerTopicPref || child.GetComponent<TopicSticker>() == null) continue;
                // Detaching first matters because Destroy only takes effect at frame end;
                // otherwise InitData's childCount loop would still count the stale items.
                child.SetParent(null, false);
                Destroy(child.gameObject);
            }

            for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++) {
                TopicSticker mTopicSticker = Instantiate(mStickerTopicPref, TopicStickerParent.transform)
                    .GetComponent<TopicSticker>();

                if (mTopicSticker != null) {
                    mTopicSticker.SetProfileLevel(profileLevelIndex);
                    mTopicSticker.SetUnlockLvl(APIRequest.instance.dataListStickerTopic[i].levelUnlock);

                    mTopicSticker.idTopic = APIRequest.instance.dataListStickerTopic[i].id;
                    mTopicSticker.nameTopic = APIRequest.instance.dataListStickerTopic[i].name;
                    mTopicSticker.urlBgTopicDetail = APIRequest.instance.dataListStickerTopic[i].background;

                    // The background is requested with no target object; the item keeps its URL
                    // for the detail view.
                    Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].background, null);
                    mTopicSticker.gameObject.SetActive(true);
                    // icon2 is preferred; icon is used only when icon2 is null or empty.
                    if (string.IsNullOrEmpty(APIRequest.instance.dataListStickerTopic[i].icon2)) {
                        Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].icon, mTopicSticker.gameObject);
                    } else {
                        Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].icon2, mTopicSticker.gameObject);
                    }
                }
            }

            InitData();
        }
        else {
            Loading.SetActive(false);
        }
    }

    void InitData() {
        // GetInt returns 0 when CompleteUnitTrial is unset, so the sound needs both the VIP-day
        // flag and a stored 1.
        if (DataManager.Instance.jalnenixKeyBool.checkVipDay &&
            PlayerPrefs.GetInt("CompleteUnitTrial") == 1) {
            SoundManager.instance.PlayFxSound(SoundManager.instance.SIEU_TAP_STICKER);
        }

        Debug.Log("is click sticker: " + DataManager.Instance.jalnenixKeyBool.isClickButtonSticker.ToString());
        if (DataManager.Instance.jalnenixKeyBool.isClickButtonSticker) {
            UsingFirebaseAnalytic.instance.EnterStickerList();


            // Non-VIP users get background music paused and, outside the Thai and Indonesian
            // versions, a banner 3 seconds later.
            if (!Define.isUserVip()) {
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
                if (!Define.isThailanVersion() && !Define.isIndoVersion()) {
                    StartCoroutine(DelayShowBannerSticker());
                }
            }

            // Loading stays up for another 0.5 s here, while the other branch hides it at once.
            TaskUtil.Delay(this, () => { Loading.SetActive(false); }, 0.5f);
        }
        else {
            for (int i = 0; i < TopicStickerParent.transform.childCount; i++) {
                // Resolves the same topic id on every pass; -1 means the unpinned sticker belongs
                // to no listed topic, so no item matches unless a topic's id is -1.
                int idTopic = GetStickerTopicByStickerId(LocalStickerProfile.Instance.mUnpinedSticker);
                Debug.Log("choosed topic: " + idTopic + " ---id in list: " +
                          TopicStickerParent.transform.GetChild(i).GetComponent<TopicSticker>().idTopic);
                if (TopicStickerParent.transform.GetChild(i).GetComponent<TopicSticker>().idTopic == idTopic) {
                    // Opens the matching topic, then repeats the first branch's music pause and
                    // banner scheduling for non-VIP users.
                    TopicStickerParent.transform.GetChild(i).GetComponent<TopicSticker>().OnClickTopic(true);
                    if (!Define.isUserVip()) {
                        SoundManager.instance.PauseIsPlayMusicBackGround(true);
                        if (!Define.isThailanVersion() && !Define.isIndoVersion()) {
                            StartCoroutine(DelayShowBannerSticker());
                        }
                    }
                }
            }
            Loading.SetActive(false);
        }
    }

    IEnumerator DelayShowBannerSticker() {
        // Runs as a coroutine on this component, so deactivating the panel within the 3 seconds
        // cancels the banner.
        yield return new WaitForSeconds(3f);
        GameObject.Instantiate(BannerSticker, Canvas2.transform);
    }

    public void OnEnter() {
        // Asset unloading is deferred by 0.5 s through Invoke, while the orientation switch is
        // requested at once.
        Invoke(nameof(TryToFreeResource), 0.5f);
        FullScreen.instance.ShowLandScapeLeft(true);
    }

    /// <summary>
    /// Linear scan of every topic's stickers; the first hit wins, and -1 is returned when there is
    /// none.
    /// </summary>
    private int GetStickerTopicByStickerId(int stickerId) {
        foreach (var dataTopic in APIRequest.instance.dataListStickerTopic) {
            foreach (var sticker in dataTopic.stickers) {
                if (sticker.id == stickerId) {
                    return dataTopic.id;
                }
            }
        }

        return -1;
    }

    void InitListSticker() {
        // Starts from 24, not 0, so with no profile data or no finished level every item gets
        // profile level 24. Items go to mListContent, and images load through HomeManager rather
        // than Define.
        int profileLevelIndex = 24;
        if (APIRequest.instance.profileUser.data != null) {
            foreach (var level in APIRequest.instance.profileUser.data.levelInfos) {
                if (!level.Value.isFinishedLevel) break;
                profileLevelIndex = int.Parse(level.Key);
            }
        }

        Debug.Log("Profile level: " + profileLevelIndex);

        for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++) {
            TopicSticker mTopicSticker = Instantiate(mStickerTopicPref, mListContent.transform)
                .GetComponent<TopicSticker>();

            if (mTopicSticker != null) {
                mTopicSticker.SetProfileLevel(profileLevelIndex);
                mTopicSticker.SetUnlockLvl(APIRequest.instance.dataListStickerTopic[i].levelUnlock);

                mTopicSticker.idTopic = APIRequest.instance.dataListStickerTopic[i].id;
                mTopicSticker.nameTopic = APIRequest.instance.dataListStickerTopic[i].name;
                mTopicSticker.urlBgTopicDetail = APIRequest.instance.dataListStickerTopic[i].background;

                HomeManager.instance.LoadImage(APIRequest.instance.dataListStickerTopic[i].background, null);
                mTopicSticker.gameObject.SetActive(true);
                if (string.IsNullOrEmpty(APIRequest.instance.dataListStickerTopic[i].icon2)) {
                    HomeManager.instance.LoadImage(APIRequest.instance.dataListStickerTopic[i].icon,
                        mTopicSticker.gameObject);
                }
                else {
                    HomeManager.instance.LoadImage(APIRequest.instance.dataListStickerTopic[i].icon2,
                        mTopicSticker.gameObject);
                }
            }
        }

        // Unloads assets that are no longer referenced once all items exist.
        Resources.UnloadUnusedAssets();
    }

    public void TryToFreeResource() {
        // Unloads unreferenced assets and then empties Unity's asset bundle cache.
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
    }

    public void BackToHome() {
        // The flag reset and waiting indicator happen at once; the home data reset, channel reset
        // and scene load follow 0.5 s later through TaskUtil.Delay.
        DataManager.Instance.jalnenixKeyBool.isClickReportFirst = false;
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () => {
            DataManager.Instance.ResetDataHome();
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);
    }
}
