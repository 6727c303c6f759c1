using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using EAbTestingIAP = ENGLISH_JALNENIX.AB_TESTING_OPTIMIZE_IAP;
public class RegisterPopupCtrl : MonoBehaviour
{

   public InputField mInputName;
    public InputField mInputPhone;
    public InputField mInputAddress;
    string mAB_Key;
    RegisterPanelCtrl mParentPanle;
    public GameObject mErrorText;
    public GameObject mCountDownTxt;

    public GameObject mSucessPopupDefault;
    public GameObject mSucessPopupNew;
    public bool mIsPopup;
    public RegisterPanelCtrl mStaticRegisterPanel;
    public GameObject mMainObj;
    List<InputField> mInputFieldsInSection;
    public bool isFromBackground;
    public Image mImageBody;
    public TextMeshProUGUI textTime;
    public TextMeshProUGUI textTimeHours;
    public TextMeshProUGUI textTimeMinutes;
    public TextMeshProUGUI textTimeSeconds;
    // Use this for initialization
    void Start()
    {
        string phoneString = APIRequest.instance.userInfo.info.phone;
        mInputPhone.text = phoneString;
        int childCount = mErrorText.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        mInputFieldsInSection = new List<InputField>();
        mInputFieldsInSection.Add(mInputName);
        mInputFieldsInSection.Add(mInputPhone);
        mInputFieldsInSection.Add(mInputAddress);
        textTime = mCountDownTxt.GetComponent<TextMeshProUGUI>();

    }
    String mTrackingLine = "";
    public void SetTrackingLine(string line)
    {
        mTrackingLine = line;
    }
    public void SetABTest(string ab)
    {
        mAB_Key = ab;
    }
    public void OnEnter(RegisterPanelCtrl parrent, string abKey, string fromWhich)
    {
        mTrackingLine = fromWhich;
        UsingFirebaseAnalytic.instance.OpenRegisterPopup(fromWhich, abKey);
        mParentPanle = parrent;
        mAB_Key = abKey;
        gameObject.SetActive(true);
        int childCount = mErrorText.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        string phoneString = APIRequest.instance.userInfo.info.phone;
        mInputPhone.text = phoneString;

        mInputName.text = "";
        mInputAddress.text = "";
    }

    public void OnClose()
    {
        UsingFirebaseAnalytic.instance.CloseRegisterPopup(mTrackingLine, mAB_Key, mIsFocused, mNumOfTry);
        mParentPanle.OnEnter();
        gameObject.SetActive(false);
        mIsFocused = false;
        mNumOfTry = 0;
    }

    public void OnRegister()
    {
        int childCount = mErrorText.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        string nameString = mInputName.text;
        string phoneString = mInputPhone.text;
        string addressString = mInputAddress.text;

        bool isVaild = true;
        if (nameString == "")
        {
            mErrorText.transform.GetChild(0).gameObject.SetActive(true);
            isVaild = false;
        }
        if (phoneString == "")
        {
            mErrorText.transform.GetChild(1).gameObject.SetActive(true);
            isVaild = false;
        }
        if (addressString == "")
        {
            mErrorText.transform.GetChild(2).gameObject.SetActive(true);
            isVaild = false;
        }
        if (isVaild)
        {
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            String access_Token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 1);
            StartCoroutine(APIRequest.instance.ApiBuyPackage(nameString, phoneString, addressString, "1", "1", userId.ToString(), access_Token, "", "", "", "", CallBackBuyPackage));
        }
        else
        {
            UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 0);
            mNumOfTry++;
        }
    }

    void CallBackBuyPackage(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                PlayerPrefs.SetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.YES);
                UsingFirebaseAnalytic.instance.TrackingRegisterResultPhaser1();
                if (PlayerPrefs.GetString(DataInfo.RESET_US_7, DataInfo.NO).Equals(DataInfo.NO))
                {
                    PlayerPrefs.SetString(DataInfo.RESET_US_7, DataInfo.YES);
                    CasePushNotificationCtrls.instance.CancelNotification_RegisterVip();
                    CasePushNotificationCtrls.instance.SendNotification_BecameVip();
                }
                if (mParentPanle == null)
                {
                    GameObject gameObject = this.gameObject.transform.parent.gameObject;
                    mParentPanle = gameObject.GetComponent<RegisterPanelCtrl>();
                }
                if (DataManager.Instance.isRemoteRegisterMHBLForm2())
                {
                    PlayerPrefs.SetString(DataInfo.NAME_MHBL, mInputName.text);
                    PlayerPrefs.SetString(DataInfo.ADDRESS_MHBL, mInputAddress.text);
                    PlayerPrefs.SetString(DataInfo.PHONE_MHBL, mInputPhone.text);
                    PanelAccountDetail.instance.OpenMHBLForm2();
                }
                else if (mIsPopup)
                {
                    gameObject.SetActive(false);
                    if (DataManager.Instance.jalnenixRemoteConfig.abTestingIAP != default(EAbTestingIAP))
                    {
                        mSucessPopupNew.GetComponent<RewardConfirmationPopup>().OnEnter(mParentPanle);
                        mSucessPopupNew.GetComponent<RewardConfirmationPopup>().SetData(mInputName.text, mInputPhone.text, mInputAddress.text);
                    }
                    else
                    {
                        mSucessPopupDefault.GetComponent<RewardConfirmationPopup>().OnEnter(mParentPanle);
                        mSucessPopupDefault.GetComponent<RewardConfirmationPopup>().SetData(mInputName.text, mInputPhone.text, mInputAddress.text);
                    }
                    mParentPanle.OnUserRegistered();
                }
                else {
                    if (DataManager.Instance.jalnenixRemoteConfig.abTestingIAP != default(EAbTestingIAP))
                    {
                        mSucessPopupNew.GetComponent<RewardConfirmationPopup>().OnEnter(mStaticRegisterPanel);
                        mSucessPopupNew.GetComponent<RewardConfirmationPopup>().SetData(mInputName.text, mInputPhone.text, mInputAddress.text);
                    }
                    else
                    {
                        mSucessPopupDefault.GetComponent<RewardConfirmationPopup>().OnEnter(mStaticRegisterPanel);
                        mSucessPopupDefault.GetComponent<RewardConfirmationPopup>().SetData(mInputName.text, mInputPhone.text, mInputAddress.text);
                    }
                    mStaticRegisterPanel.OnUserRegistered();
                }
                UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 0);
            }
            else
            {
                UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 1);
                PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, delegate () { });
            }
        }
        else
        {
            UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 2);
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, delegate () { });
        }
    }

    // Update is called once per frame
    void Update()
    {
        System.DateTime currentDate = System.DateTime.Now;
        int currentHour = 23 - currentDate.Hour;
        int currentMin = 59 - currentDate.Minute;
        int currentSec = 59 - currentDate.Second;

        if (textTimeHours)
        {
            textTimeHours.text = currentHour.ToString("00");
        }

        if (textTimeMinutes)
        {
            textTimeMinutes.text = currentMin.ToString("00");
        }

        if (textTimeSeconds)
        {
            textTimeSeconds.text = currentSec.ToString("00");
        }
        if (DataManager.Instance.isRemoteConfigMHBL())
        {
            if (!isFromBackground)
            {
                textTime.text = ("00:" + currentHour.ToString("00") + ":" + currentMin.ToString("00") + ":" + currentSec.ToString("00"));
                if (textTimeHours)
                {
                    textTimeHours.gameObject.SetActive(false);
                }

                if (textTimeMinutes)
                {
                    textTimeMinutes.gameObject.SetActive(false);
                }

                if (textTimeSeconds)
                {
                    textTimeSeconds.gameObject.SetActive(false);
                }
            }
            else {
                textTime.gameObject.SetActive(true);
            }
            
        }
        else {
            if (isFromBackground)
            {
                textTime.text = "00:" + currentHour.ToString("00") + ":" + currentMin.ToString("00") + ":" + currentSec.ToString("00");
            }
            else
            {
                textTime.text = "00:" + currentHour.ToString("00") + ":" + currentMin.ToString("00") + ":" + currentSec.ToString("00");
            }
        }


        bool isFocus = false;
        float yHub = 0;

        if (mInputName.isFocused)
        {
            isFocus = true;
            yHub = 800;
        }
        if (mInputPhone.isFocused)
        {
            isFocus = true;
            yHub = 750;
        }
        if (mInputAddress.isFocused)
        {
            isFocus = true;
            yHub = 680;
        }

        if (isFocus)
        {
            mIsFocused = true;
            float heigh = GetKeyboardHeight();
            float hub = heigh - yHub;
            hub = Mathf.Clamp(hub, 0, hub);
            hub *= Screen.width / 750f;

            Debug.Log("virtual keyboard hight: " + heigh);
            Vector2 xx = mMainObj.GetComponent<RectTransform>().anchoredPosition;
            xx.y = hub;
            mMainObj.GetComponent<RectTransform>().anchoredPosition = xx;
            HideImageBackgroundFromiOS(true, xx);
        }
        else {
            mMainObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            HideImageBackgroundFromiOS(false, Vector2.zero);
        }
    }
    private void HideImageBackgroundFromiOS(bool isFocused, Vector2 currentPos)
    {
#if UNITY_IOS
        if(isFocused)
        {
            mImageBody.color = new Color(mImageBody.color.r, mImageBody.color.g, mImageBody.color.b, 0.0f);
        }
        else
        {
            mImageBody.color = new Color(mImageBody.color.r, mImageBody.color.g, mImageBody.color.b, 1.0f);
        }
#endif
    }

    bool mIsFocused;
    int mNumOfTry;
    public int GetKeyboardHeight()
    {
        return 0;
    }
}
