/*
 * Offers a VIP unlock from a live class. The unlock button shows a waiting indicator on the
 * controller's canvas2, records analytics and the source channel, and loads the home account scene
 * after 0.5 seconds.
 */
using UnityEngine;

public class PopupLiveClassUnlockVIP : MonoBehaviour
{
    private LiveClassController liveClassController;


    void Start()
    {
        liveClassController = GetComponentInParent<LiveClassController>();
    }

 

    public void UnlockLiveClassNow()
    {
        WaitingCycle.WaitingForResponse(FindObjectOfType<LiveClassController>().canvas2.transform);
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Liveclass);
        
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS;
        UsingFirebaseAnalytic.instance.ClickPopupUnlockVIPFromLiveclass();
        TaskUtil.Delay(this, () => {Define.loadScene(Define.SCENE_HOME_ACCOUNT);}, 0.5f);
        
    }

    public void ClosePopup()
    {
        Destroy(gameObject);
    }
}
