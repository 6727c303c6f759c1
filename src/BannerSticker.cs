/*
 * Shows a sticker reward banner that plays a timed sequence, then lets the user close it or follow
 * its link. OnEnable sets the banner art, logs the showing, pauses background music and starts
 * DelayTime. The object destroys itself on disable, and the close handler resumes music before
 * destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BannerSticker : MonoBehaviour
{
    public GameObject buttonX;
    public Sprite BannerEn;
    public Sprite BannerES;
    public UnityEngine.UI.Image imgBanner;
    public Sprite spRemoteTrue;
    public Sprite spRemoteFalse;
    public GameObject objRemoteTrue;

    void OnEnable()
    {
        imgBanner.sprite = spRemoteTrue;
        objRemoteTrue.SetActive(true);
        UsingFirebaseAnalytic.instance.TrackingShowUpPopUpSticker();
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        // The Vietnamese build keeps the banner's existing sprite; other builds pick the Spanish
        // or the English one.
        if (!Define.isVietNamVersion())
        {
            if (!Define.isSpanish())
            {
                gameObject.GetComponent<UnityEngine.UI.Image>().sprite = BannerEn;
            }
            else
            {
                gameObject.GetComponent<UnityEngine.UI.Image>().sprite = BannerES;
            }
        }
        StartCoroutine(DelayTime());
    }
    private void OnDisable()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// The steps run 3 s, 1 s and 3 s apart, so the close button appears 7 s after the banner is
    /// enabled. By then any StickerDetail object has been removed and the collect sound has played.
    /// </summary>
    IEnumerator DelayTime()
    {
        yield return new WaitForSeconds(3);
        if (GameObject.FindGameObjectWithTag("StickerDetail") != null)
            Destroy(GameObject.FindGameObjectWithTag("StickerDetail"));
        yield return new WaitForSeconds(1);
        SoundManager.instance.PlayFxSound(SoundManager.instance.COLLECT_4STICKER);
        yield return new WaitForSeconds(3);
        buttonX.SetActive(true);
    }
    public void OnClickDestroyBanner()
    {
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        Destroy(gameObject);
    }
    public void OnClickLink()
    {

        // Stores the source of this click in the request, analytics and shared data state before
        // the account scene is loaded.
        APIRequest.source_banner = "PopUpSticker";
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopUpSticker);
        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.STICKER;
        DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.ClickPopUpSticker;
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
        Define.loadScene(Define.SCENE_HOME_ACCOUNT);

    }
    IEnumerator DelayTime1()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
        buttonX.SetActive(false);
    }
}
