/*
 * Popup for free users. Start marks it live, logs an analytics event, swaps in English artwork for
 * English or Portuguese, and plays a sound. It then shows either the free-trial button or the
 * purchase button, depending on isShowBtnHocThuMienPhi, and records which layout was used in
 * APIRequest.source_banner. Every close handler clears isPopupUserFreeLive before destroying the
 * object.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;


public class PanelPopUpUserFree : MonoBehaviour
{
    [SerializeField] public GameObject objRemoteTrue;
    [SerializeField] public GameObject objRemoteFalse;

    public GameObject BtnHocThuMienPhi;
    public GameObject BtnMuaGoiCuoc;
    public bool isShowBtnHocThuMienPhi = false;

    [Header("Panel PopUpUserFree")]
    public Image bgVn;

    public Image img1;
    public Image img2;
    public Image img3;

    public Sprite bgTrial2VN;
    public Sprite bgEn;

    public Sprite img1sprt;
    public Sprite img2sprt;
    public Sprite img3sprt;

    void Start()
    {
        // Set to true here and back to false in each button handler, so the flag is true only
        // while this popup exists.
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = true;
        UsingFirebaseAnalytic.instance.TrackingShowUpPopupLimit();       
       
        objRemoteFalse.SetActive(false);
        objRemoteTrue.SetActive(true);

        // Any other language keeps the sprites set in the inspector; English and Portuguese get
        // the same replacements.
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":
                bgVn.sprite = bgEn;
                img1.sprite = img1sprt;
                img2.sprite = img2sprt;
                img3.sprite = img3sprt;
                break;
            case "Portuguese":
                bgVn.sprite = bgEn;
                img1.sprite = img1sprt;
                img2.sprite = img2sprt;
                img3.sprite = img3sprt;
                break;
        }
        SoundManager.instance.PlayFxSound(SoundManager.instance.DANG_KY_KH);

        // This runs after the language switch, so in the two-button layout bgTrial2VN replaces
        // bgEn whatever the language.
        if (isShowBtnHocThuMienPhi)
        {
            bgVn.sprite = bgTrial2VN;
            APIRequest.source_banner = "popup2button";
            BtnHocThuMienPhi.SetActive(true);
            BtnMuaGoiCuoc.SetActive(false);
        }
        else
        {
            BtnHocThuMienPhi.SetActive(false);
            BtnMuaGoiCuoc.SetActive(true);
            APIRequest.source_banner = "popup1button";
        }
    }

    public void OnClickHocThuMienPhi()
    {
        // HomeManager is asked to show the full popup only when the free trial is complete; in
        // every case the popup then closes.
        if(DataManager.Instance.isUserFreeTrialComplete() == true)
        {
            HomeManager.instance.CheckShowPopupFullOnPopupLimit();
        }
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        Destroy(this.gameObject);
    }

    public void OnClose()
    {
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        Destroy(this.gameObject);
    }

    public void OnClickMuaGoiCuoc()
    {
        // HomeManager is called before the flag is cleared and the popup is destroyed.
        HomeManager.instance.OnClickButtonKhuyenMaiFromUserFree();
        DataManager.Instance.jalnenixKeyBool.isPopupUserFreeLive = false;
        Destroy(this.gameObject);
    }
}
