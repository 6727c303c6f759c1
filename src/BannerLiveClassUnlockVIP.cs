/*
 * Live class banner that closes by destroying itself or, on register, shows a waiting indicator,
 * logs an analytics click, records the live class as the source and loads the home account scene
 * after 0.5 s.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class BannerLiveClassUnlockVIP : MonoBehaviour
{
    LiveClassController liveClassController;

    void Start()
    {
        liveClassController = GetComponentInParent<LiveClassController>();
    }

    public void CloseBanner()
    {
        Destroy(gameObject);
    }

    public void RegisterNow()
    {
        WaitingCycle.WaitingForResponse(FindObjectOfType<LiveClassController>().canvas2.transform);
        UsingFirebaseAnalytic.instance.ClickBannerUnlockVIPFromLiveclass();
        
        // Both source fields are written before the delayed scene load runs.
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.LiveClass;
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS;

        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_ACCOUNT);
        }, 0.5f);
    }
}
