/*
 * Retention popup that RegisterPanelCtrl.OnQuit opens when the user quits unregistered for the
 * first time. OnEnter stores the panel and the A/B key, then shows the popup. OnClose logs a
 * "close" event, shows a waiting indicator, hides the popup and after 0.5 s loads the scene that
 * matches the channel state. ContinueProcess logs an event, resumes the panel and starts its
 * auto-scroll.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class KeepUserPopupCtrl : MonoBehaviour
{
    private string mAB_Key;
    private RegisterPanelCtrl mParentPanle;

    public void OnEnter(RegisterPanelCtrl parrent, string abKey)
    {
        mParentPanle = parrent;

        mAB_Key = abKey;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        UsingFirebaseAnalytic.instance.UserInteractRemindPopup("close", mAB_Key);

        WaitingCycle.WaitingForResponse(PanelAccountDetail.instance.Canvas2.transform);

        // Hidden by scaling to zero rather than by SetActive(false), so this component, which is
        // passed to TaskUtil.Delay, stays active.
        gameObject.transform.localScale = Vector3.zero;

       TaskUtil.Delay(this, () =>
        {
            // Uses the same channel-to-scene mapping as RegisterPanelCtrl.ForceQuitPanel. MATH
            // selects math education, each other known channel selects English and its own scene,
            // and any other value goes to the English home scene. Unlike ForceQuitPanel, this does
            // not reset the channel.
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
        }, 0.5f);
    }

    public void ContinueProcess()
    {
        UsingFirebaseAnalytic.instance.UserInteractRemindPopup("contiue", mAB_Key);
        mParentPanle.OnEnter();
        // The "RemindPopup" tracking line reaches the bottom form only when isRemoteConfigMHBL is
        // false.
        mParentPanle.OnScrollToBottom("RemindPopup");
        gameObject.SetActive(false);
    }
}
