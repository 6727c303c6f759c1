/*
 * Second confirmation step of a registration. It keeps the name, phone and address from the first
 * form and asks for two more fields. OnEnter plays a voice clip, shows the popup and clears the
 * inputs. OnRegister checks that both inputs are filled, sends everything in a V2 purchase
 * request, sends the became-VIP notification once, then hides itself and opens the success popup.
 * Update shifts the main panel while an input has focus.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class RewardConfirmationPopup : MonoBehaviour
{
    public InputField mInputFild1;
    public InputField mInputFild2;
    string mAB_Key;
    RegisterPanelCtrl mParentPanle;
    public GameObject mErrorText;
    public GameObject mCountDownTxt;

    public GameObject mSucessPopup;
    public RegisterPanelCtrl mStaticRegisterPanel;
    public GameObject mMainObj;

    List<InputField> mInputFieldsInSection;

    public AudioClip mConfirmVoice;

    /// <summary>
    /// Customer details from the first form, stored by SetData and read only in OnRegister.
    /// RegisterPopupCtrl calls SetData right after OnEnter, which is before any OnRegister.
    /// </summary>
    string mName;
    string mPhoneNumbers;
    string mAddres;
    // Use this for initialization
    void Start()
    {
        int childCount = mErrorText.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        mInputFieldsInSection = new List<InputField>();
        mInputFieldsInSection.Add(mInputFild1);
        mInputFieldsInSection.Add(mInputFild2);
    }

    public void SetData(string name, string phone, string address) {
        mName = name;
        mPhoneNumbers = phone;
        mAddres = address;
    }

    /// <summary>
    /// Clears the error markers and both inputs every time it opens, so earlier entries do not
    /// carry over.
    /// </summary>
    public void OnEnter(RegisterPanelCtrl parrent)
    {
        SoundManager.instance.PlayClip(mConfirmVoice);
        mParentPanle = parrent;
        gameObject.SetActive(true);
        int childCount = mErrorText.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }

        mInputFild1.text = "";
        mInputFild2.text = "";
    }

    public void OnClose()
    {
        // Closing only hides the popup and logs a denial. No parent panel is reopened here.
        gameObject.SetActive(false);
        UsingFirebaseAnalytic.instance.SendTrackingEvent("COD_confirm2_Denied");
    }

    public void OnRegister()
    {
        int childCount = mErrorText.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        }
        string nameString = mInputFild1.text;
        string phoneString = mInputFild2.text;

        bool isVaild = true;
        // Error child 0 marks an empty first field and child 1 an empty second field. Both can
        // show at once.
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

        if (isVaild)
        {
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            String access_Token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            // The three stored details plus both inputs go to the V2 purchase request. Its result
            // arrives later in CallBackBuyPackage.
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2(mName, mPhoneNumbers, mAddres, "1", mInputFild1.text, mInputFild2.text, "1", userId.ToString(), access_Token, "", "", "", "", CallBackBuyPackage));
            // The RESET_US_7_1 flag persists in PlayerPrefs, which limits the notification to one
            // time across sessions. Because this line sets the flag before the request returns,
            // the same check in CallBackBuyPackage then finds it already set.
            if (PlayerPrefs.GetString(DataInfo.RESET_US_7_1, DataInfo.NO).Equals(DataInfo.NO))
            {
                Debug.Log("Send Notification Became Vip 22222");
                PlayerPrefs.SetString(DataInfo.RESET_US_7_1, DataInfo.YES);
                CasePushNotificationCtrls.instance.CancelNotification_BecameVip();
                CasePushNotificationCtrls.instance.SendNotification_BecameVip();
            }

            // The success popup opens immediately, before the server answers, and receives the
            // parent panel passed to OnEnter.
            gameObject.SetActive(false);
            mSucessPopup.GetComponent<RegisterSuccessCtrl>().OnEnter(mParentPanle);
            UsingFirebaseAnalytic.instance.SendTrackingEvent("COD_confirm2_success");
        }
    }

    void CallBackBuyPackage(bool callback)
    {
        if (callback)
        {
            // Reached only if the flag is still unset when the callback arrives.
            if (PlayerPrefs.GetString(DataInfo.RESET_US_7_1, DataInfo.NO).Equals(DataInfo.NO))
            {
                Debug.Log("Send Notification Became Vip 22222");
                PlayerPrefs.SetString(DataInfo.RESET_US_7_1, DataInfo.YES);
                CasePushNotificationCtrls.instance.CancelNotification_BecameVip();
                CasePushNotificationCtrls.instance.SendNotification_BecameVip();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        bool isFocus = false;
        float yHub = 0;

        // If both fields report focus, the later check wins, so the second field's offset of 750
        // is used.
        if (mInputFild1.isFocused)
        {
            isFocus = true;
            yHub = 800;
        }
        if (mInputFild2.isFocused)
        {
            isFocus = true;
            yHub = 750;
        }

        if (isFocus)
        {
            mIsFocused = true;
            float heigh = GetKeyboardHeight();
            // With GetKeyboardHeight returning 0, hub starts at -800 or -750. The clamp lifts any
            // negative value to 0, so the panel stays at y 0.
            float hub = heigh - yHub;
            hub = Mathf.Clamp(hub, 0, hub);
            // Scales from a 750-wide reference to the real screen width. For example, an offset of
            // 100 on a 1500-pixel-wide screen becomes 200.
            hub *= Screen.width / 750f;
            Vector2 xx = mMainObj.GetComponent<RectTransform>().anchoredPosition;
            xx.y = hub;
            mMainObj.GetComponent<RectTransform>().anchoredPosition = xx;
        }
        else
        {
            // When no field has focus, the panel returns to its resting position.
            mMainObj.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
    }

    bool mIsFocused;
    public int GetKeyboardHeight()
    {
        return 0;
    }
}
