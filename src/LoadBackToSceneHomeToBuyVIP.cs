/*
 * Sends the user from a story to the home account scene to register VIP. It shows a waiting
 * indicator on Canvas2, logs an analytics event and records story and category as the source in
 * DataManager and analytics. The scene loads after 0.5 s.
 */
using UnityEngine;

public class LoadBackToSceneHomeToBuyVIP : MonoBehaviour
{
    [SerializeField]
    private GameObject Canvas2;
    readonly string eventName = "story_register_vip_buttonClick";
    public void LoadBack()
    {
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        UsingFirebaseAnalytic.instance.LogEvent(eventName);
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Story);
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Story;
        TaskUtil.Delay(this, () =>
        {
            Define.loadScene(Define.SCENE_HOME_ACCOUNT);
        }, 0.5f);
    }
}
