/*
 * Limit popup: Start logs two analytics events and wires buttonPopUp2 to OnClickButtonHocNgay.
 * OpenLimitPopup chooses between popUp2 and popUp3 by product version. The remaining handlers
 * either stop the effect sound or route to the parent info screen, and each then destroys the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPopUpThongBaoUnLock : MonoBehaviour
{
    public GameObject popUp1;
    public GameObject popUp2;
    public GameObject popUp3;
    public Button buttonPopUp2;
    public Button buttonPopUp2RemoteTrue;
    public Text textPopUp1;

    public Sprite popupEN;

    private void Start()
    {

        UsingFirebaseAnalytic.instance.UnlockPopupOpen();
        UsingFirebaseAnalytic.instance.TrackingShowUpPopupLimit();

        buttonPopUp2.onClick.AddListener(OnClickButtonHocNgay);
    }

    private void OnDestroy()
    {
        popupEN = null;
    }

    public void OpenLimitPopup()
    {
        // Outside the Vietnamese version, popUp2's image is replaced with popupEN before it is
        // shown; the Vietnamese version hides popUp2 and shows popUp3 instead.
        if (!Define.isVietNamVersion())
        {
            popUp2.GetComponent<Image>().sprite = popupEN;
            popUp2.SetActive(true);
        }
        else
        {
            popUp2.SetActive(false);
            popUp3.SetActive(true);
        }
    }
    public void OnClickPanelUnlock()
    {
        SoundManager.instance.StopfxSource();
        Destroy(this.gameObject);

    }

    public void OnClickButtonHocNgay()
    {
        // The banner source and registration source are set before
        // HomeManager.OnClickInfoParent(1) runs.
        APIRequest.source_banner = "popupCorona";
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.PopupLimit);
        UsingFirebaseAnalytic.instance.UnlockPopupClick();
        HomeManager.instance.OnClickInfoParent(1);
        Destroy(this.gameObject);
    }

}
