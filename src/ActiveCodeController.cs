/*
 * Drives the activation-code screen. A confirm click checks connectivity and the code, disables
 * the button, shows the waiting cycle and calls APIRequest.ApiLoginByActiveCode, whose result
 * arrives in CallbackActiveCode. That callback opens the failed, success or already-used panel,
 * and in every case re-enables the button and hides the cycle. Closing the success panel branches
 * on the server's active_state: it loads the Home scene, opens the phone-update panel, or hands
 * off to a ConfirmInfomation instance and destroys this object. The phoneNumbers field is written
 * by the already-used branch and by CheckPhoneThai.
 */
using DG.Tweening;
using Lean.Localization;
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ActiveCodeController : MonoBehaviour
{
    //info input-button
    public InputField activeCode;
    public Button confirm;

    //display panel
    public ActiveCodeSuccessPanel successPanel;
    public ActiveOldCodePanel oldCodePanel;
    public ActiveCodeFailedPanel activeFail;
    //confirm info
    public GameObject ConfirmInfoPrefab;
    public PanelUsedCode_GetOTP otpPanel;

    //thái lan
    public ActiveCodeUpdatePhoneThai updatePhoneThai;

    /// <summary>
    /// Destroys the whole activation screen, not just one of its panels.
    /// </summary>
    public void OnClickBack()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Checks in order: with no connection the network popup shows; with an invalid code the failed
    /// panel shows a localized message; otherwise the request starts.
    /// </summary>
    public void OnClickXacNhan()
    {

        string _code = activeCode.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputCode(_code))
            {
                // Blocks a second request while one is pending; CallbackActiveCode re-enables the
                // button.
                confirm.enabled = false;
                WaitingCycle.WaitingForResponse();
                // The user id comes from PlayerPrefs and is -1 when the key is missing.
                StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(activeCode.text, GetIntPlayerPref(DataInfo.KEY_USER_ID), CallbackActiveCode));
            }
            else
            {
                activeFail.ShowPanelFailed(LeanLocalization.GetTranslationText("activeCode/activatedFail_message"));
            }
        }
        else
        {
            PopupNetworkingWarning();
        }

    }

    /// <summary>
    /// Handles the server result code: 0 shows the server message as a failure, 1 is success and 2
    /// means the code was already used. Any other value only restores the button and hides the
    /// cycle.
    /// </summary>
    public void CallbackActiveCode(int callback, string message, string phone)
    {
        switch (callback)
        {
            case 0:
                activeFail.ShowPanelFailed(message);
                break;
            case 1:
                // kích hoạt thành công
                string _name = APIRequest.instance.userInfo.info.is_voucher.Equals("1") ? "VIP2" : "VIP1";
                UsingFirebaseAnalytic.instance.ActivedCode("Home_Scene", _name);
                
                MainInfo info = APIRequest.instance.userInfo.info;
                // When active_state is empty, the success panel keeps its previous content
                // visibility and button label.
                if (!string.IsNullOrEmpty(info.active_state))
                {
                    int state = int.Parse(info.active_state);
                    // States 0 and 5 hide the content and set the button to start studying. These
                    // are the same states for which OnClickClosePanelKickHoatThanhCong goes
                    // straight to Home.
                    if (state == 0 || state == 5)
                    {
                        successPanel.content.gameObject.SetActive(false);
                        successPanel.btnLabel.text = LeanLocalization.GetTranslationText("activeCode/studyingNow");
                    }
                    else
                    {
                        successPanel.content.gameObject.SetActive(true);
                        successPanel.btnLabel.text = LeanLocalization.GetTranslationText("common/check");
                        
                    }
                }
                successPanel.ShowPanelSuccess(message);

                // Copies the new VIP day count into DataManager and flags it. It then refreshes
                // the PanelAccountDetail found on this object or one of its parents, which must
                // exist for the call to succeed.
                DataManager.Instance.jalnenixKeyProfile.vipDay = APIRequest.instance.userInfo.info.days_vip;
                DataManager.Instance.jalnenixKeyBool.checkVipDay = true;
                GetComponentInParent<PanelAccountDetail>().Initialize(info.full_name, info.id.ToString(), APIRequest.instance.userInfo.info.days_vip.ToString());
                break;
            case 2:
                //đã kích hoạt code
                oldCodePanel.SetupPhoneTextInContent(true, phone);
                oldCodePanel.gameObject.SetActive(true);
                // Kept so the number is available after the already-used panel closes.
                phoneNumbers = phone;
                break;
        }
        // Runs for every result code, so the button and the waiting cycle are restored even after
        // a failure.
        confirm.enabled = true;
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Decides what follows a successful activation from active_state; when it is empty, only the
    /// panel closes. int.Parse requires the value to be numeric text.
    /// </summary>
    public void OnClickClosePanelKickHoatThanhCong()
    {
        MainInfo info = APIRequest.instance.userInfo.info;
        successPanel.gameObject.SetActive(false);
        if (!String.IsNullOrEmpty(info.active_state))
        {
            int state = int.Parse(info.active_state);
            if (state == 0 || state == 5)
            {

                UsingFirebaseAnalytic.instance.FB_Actived();
                // The cycle shown here is hidden by LoadSceneCompleted once Home has finished
                // loading.
                WaitingCycle.WaitingForResponse();
                GoToHomeScene();
            }
            else if(state == 6)
            {
                // Clears the earlier input and error before showing the phone-update panel.
                updatePhoneThai.ToDefault();
                updatePhoneThai.gameObject.SetActive(true);
                successPanel.gameObject.SetActive(false);
            }
            else
            {
                // Creates the confirmation flow under this object's parent, so it outlives the
                // Destroy below, then lets it configure itself from active_state.
                GameObject go = Instantiate(ConfirmInfoPrefab, this.transform.parent);
                ConfirmInfomation comfirm = go.GetComponent<ConfirmInfomation>();
                comfirm.GoToConfirmUserPanel();
                Destroy(this.gameObject);
            }
        }
    }

    public void OnClickCloasePanelKichHoatThatBai()
    {
        activeFail.gameObject.SetActive(false);
    }

    public void ConfirmUsedActiveCode()
    {
        oldCodePanel.gameObject.SetActive(false);
    }

    #region THÁI LAN
    /// <summary>
    /// Submits the number typed in the phone-update panel. Without a connection, or with fewer than
    /// seven characters, nothing happens.
    /// </summary>
    public void CheckPhoneThai()
    {
        string _phone = updatePhoneThai.inputPhone.text;

        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(_phone))
            {
                WaitingCycle.WaitingForResponse();
                phoneNumbers = _phone;
                UserInfo user = APIRequest.instance.userInfo;
                // A missing voucher id or attached phone is sent as an empty string.
                string _ma_voucher = "";
                if (!string.IsNullOrEmpty(user.info.voucher_id))
                {
                    _ma_voucher = user.info.voucher_id;
                }
                string _attach_phone = "";
                if (!string.IsNullOrEmpty(user.info.attach_phone))
                {
                    _attach_phone = user.info.attach_phone;
                }
                // Sends the first access token held in userInfo; the result goes to
                // SendPhoneThaiSuccess.
                StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(
                    phoneNumbers, user.info.id, user.access_token[0].token, 
                    user.info.active_code, _ma_voucher, _attach_phone, SendPhoneThaiSuccess));
            }
        }
    }
    
    /// <summary>
    /// On success the cycle stays visible until Home finishes loading. On failure a non-empty
    /// server message is shown under the input, and the cycle is hidden.
    /// </summary>
    void SendPhoneThaiSuccess(bool res, string mess)
    {
        if (res)
        {
            GoToHomeScene();
        }
        else
        {
            if (!string.IsNullOrEmpty(mess))
            {
                updatePhoneThai.errorPhone.text = mess;
                updatePhoneThai.errorPhone.gameObject.SetActive(true);
            }
            WaitingCycle.HideCycle();
        }
    }

    public void BackUpdatePhoneThai()
    {
        updatePhoneThai.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Opens the platform dialer with a fixed support number through a tel: URI.
    /// </summary>
    public void OnclickCallPhone()
    {
        Application.OpenURL("tel:" + "+84900000000");
    }


    #region Local DATA
    /// <summary>
    /// Holds the last phone number, taken from the already-used result or from CheckPhoneThai.
    /// </summary>
    string phoneNumbers = "";
    #endregion

    #region SUPPORT METHOD
    int GetIntPlayerPref(string key)
    {
        return PlayerPrefs.GetInt(key, -1);
    }

    /// <summary>
    /// Returns the device's unique identifier, or an empty string when the platform reports it as
    /// unsupported, logging the result either way.
    /// </summary>
    string GetDeviceID()
    {
        string result = "";
        if (SystemInfo.deviceUniqueIdentifier != SystemInfo.unsupportedIdentifier)
        {
            result = SystemInfo.deviceUniqueIdentifier;
            Debug.Log("result: " + result);
        }
        else
        {
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
        }
        Debug.Log(result.ToString());
        return result;
    }

    bool ValidateInputCode(string code)
    {
        // The pattern is unanchored, so one letter or digit anywhere is enough: "  a-" passes
        // after trimming, while "" and "   " fail.
        Regex rg = new Regex(@"[a-zA-Z0-9]");
        if (string.IsNullOrEmpty(code) || string.IsNullOrWhiteSpace(code) || !rg.IsMatch(code.Trim()))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only length counts: "1234567" passes and "123456" fails.
    /// </summary>
    bool ValidateInputPhoneNumbers(string numbers)
    {
        if (numbers.Length < 7) return false;
        return true;
    }

    /// <summary>
    /// Only length counts; four or more characters pass.
    /// </summary>
    bool ValidateInputOTP(string otp)
    {
        if (otp.Length < 4) return false;
        return true;
    }

    /// <summary>
    /// Loads Home asynchronously; the completion handler hides the waiting cycle that callers show
    /// before calling this.
    /// </summary>
    void GoToHomeScene()
    {
        AsyncOperation loadSceneAsync = SceneManager.LoadSceneAsync("Home");
        loadSceneAsync.completed += LoadSceneCompleted;
    }

    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Shows a single-button localized network-error dialog whose callback does nothing.
    /// </summary>
    void PopupNetworkingWarning()
    {
        string textTitle = LeanLocalization.GetTranslationText("common/notification");
        string textWarning = LeanLocalization.GetTranslationText("message/unknownNetworkError");
        string textBtn = LeanLocalization.GetTranslationText("common/close");
        PopupManager.PopUpDialog(textTitle, textWarning, textBtn, "", "", PopupManager.DialogType.OkDialog, null, () => { });
    }
    #endregion
}
