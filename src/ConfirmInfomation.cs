/*
 * Runs the phone-confirmation flow after activation. GoToConfirmUserPanel sets up the first panel
 * from active_state. The user then either accepts the attached phone directly or requests an OTP
 * for the attached number or a typed one. A typed number is entered on the first or second panel,
 * the OTP panel checks the code, and ActiveCodeUpdateInfo submits the verified phone. The
 * phoneNumbers field carries the chosen number between these steps. A successful submit and the
 * cancel-then-exit path both log activation and load Home, whose load completion hides the waiting
 * cycle.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ConfirmInfomation : MonoBehaviour
{
    public ConfirmPanel1st panel_1st;
    public ConfirmPanel2nd panel_2nd;
    public ConfirmPanel3rd panel_3rd;
    public ConfirmPanel4th cancelConfirmPhone;

    /// <summary>
    /// Holds the number chosen by the latest accept or OTP request; later steps read this field
    /// rather than the inputs.
    /// </summary>
    string phoneNumbers = "";

    /// <summary>
    /// Both active_state and is_voucher must parse as integers. When active_state is empty, the
    /// panel stays inactive.
    /// </summary>
    public void GoToConfirmUserPanel()
    {
        MainInfo info = APIRequest.instance.userInfo.info;
        if (!string.IsNullOrEmpty(info.active_state))
        {
            int state = int.Parse(info.active_state);
            int vourcher = int.Parse(info.is_voucher);
            panel_1st.SetInputStyleByActiveState(state, vourcher, info.attach_phone);
            this.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Confirms the already attached phone without an OTP. It uses the uid and token from
    /// PlayerPrefs (-1 and an empty string when missing) and passes an empty attach-phone argument.
    /// </summary>
    public void AcceptNow()
    {
        MainInfo info = APIRequest.instance.userInfo.info;
        phoneNumbers = info.attach_phone;
        int uid = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);

        if (CheckInternetConnection.CheckConnectionNow())
        {
            WaitingCycle.WaitingForResponse();

            StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(
                phoneNumbers, uid, token, info.active_code, info.voucher_id, "", AcceptNowSuccess));
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// On success the cycle is left for LoadSceneCompleted to hide. On failure a non-empty message
    /// is shown on the first panel, and the cycle is hidden.
    /// </summary>
    void AcceptNowSuccess(bool res, string mess)
    {
        if (res)
        {
            UsingFirebaseAnalytic.instance.FB_Actived();
            GoToHomeScene();
        }
        else
        {
            if (!string.IsNullOrEmpty(mess))
            {
                panel_1st.errorText.text = mess;
                panel_1st.errorText.gameObject.SetActive(true);
            }
            WaitingCycle.HideCycle();
        }
    }

    /// <summary>
    /// Requests an OTP for the attached phone; a number shorter than seven characters sends no
    /// request.
    /// </summary>
    public void VerifyPhoneNow()
    {
        phoneNumbers = APIRequest.instance.userInfo.info.attach_phone;
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(phoneNumbers))
            {
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (bool res, string res2) =>
                {
                    if (!res)
                    {
                        panel_1st.errorText.text = res2;
                        panel_1st.errorText.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Clears any previous OTP and error, then shows the target number on the
                        // OTP panel.
                        panel_3rd.inputOTP.text = "";
                        panel_3rd.errorOTP.gameObject.SetActive(false);
                        panel_3rd.SetTextToPhoneNumbers(phoneNumbers);
                        panel_3rd.gameObject.SetActive(true);
                    }
                    WaitingCycle.HideCycle();
                }));
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Resets the alternative-number panel before showing it.
    /// </summary>
    public void ChangeAnotherPhoneNumbers()
    {
        panel_2nd.intputNumbers.text = "";
        panel_2nd.errorPhone.gameObject.SetActive(false);
        panel_2nd.gameObject.SetActive(true);
    }

    /// <summary>
    /// Step 0 reads the first panel's input and any other value reads the second panel's. Errors
    /// are shown on the same panel the number came from.
    /// </summary>
    public void VerifyPhoneFromUserInput(int step)
    {
        string _phoneNumbers = "";
        if (step == 0)
        {
            _phoneNumbers = panel_1st.inputNumbers.text;
        } else
        {
            _phoneNumbers = panel_2nd.intputNumbers.text;
        }
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputPhoneNumbers(_phoneNumbers))
            {
                WaitingCycle.WaitingForResponse();
                // Stored before the request, so ReSendOTP and Auth_ActiveCode target this number.
                phoneNumbers = _phoneNumbers;
                WaitingCycle.WaitingForResponse();
                
                StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (bool res, string res2) =>
                {
                    if (!res)
                    {
                        if (step == 0)
                        {
                            panel_1st.errorText.text = res2;
                            panel_1st.errorText.gameObject.SetActive(true);
                        }
                        else
                        {
                            panel_2nd.errorPhone.text = res2;
                            panel_2nd.errorPhone.gameObject.SetActive(true);
                        }
                        
                    }
                    else
                    {
                        panel_3rd.inputOTP.text = "";
                        panel_3rd.errorOTP.gameObject.SetActive(false);
                        panel_3rd.SetTextToPhoneNumbers(phoneNumbers);
                        panel_3rd.gameObject.SetActive(true);
                    }
                    WaitingCycle.HideCycle();
                }));
            } else
            {
                // A number that is too short shows a fixed error text on the panel matching step,
                // and no request is sent.
                if (step == 0)
                {
                    panel_1st.errorText.text = "Số điện thoại không đúng";
                    panel_1st.errorText.gameObject.SetActive(true);
                } else
                {
                    panel_2nd.errorPhone.text = "Số điện thoại không đúng";
                    panel_2nd.errorPhone.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Sends a new OTP to the stored number; only a failure changes the OTP panel.
    /// </summary>
    public void ReSendOTP()
    {

        if (CheckInternetConnection.CheckConnectionNow())
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (bool res, string res2) =>
            {
                if (!res)
                {
                    panel_3rd.errorOTP.text = res2;
                    panel_3rd.errorOTP.gameObject.SetActive(true);
                }
                WaitingCycle.HideCycle();
            }));
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// An OTP shorter than four characters shows a fixed error without contacting the server. A
    /// valid OTP is checked against phoneNumbers, and if it is accepted the update request follows.
    /// </summary>
    public void Auth_ActiveCode()
    {
        string otp = panel_3rd.inputOTP.text;
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (ValidateInputOTP(otp))
            {
               
                WaitingCycle.WaitingForResponse();
                StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (bool res, string res2) =>
                {
                    if (res)
                    {
                        ActiveCodeUpdateInfo();
                    }
                    else
                    {
                        panel_3rd.errorOTP.text = res2;
                        panel_3rd.errorOTP.gameObject.SetActive(true);
                    }
                    WaitingCycle.HideCycle();
                }));
            }
            else
            {
                panel_3rd.errorOTP.text = "Mã xác thực không đúng";
                panel_3rd.errorOTP.gameObject.SetActive(true);
            }
        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// Same submission as AcceptNow, but with the phone that passed OTP verification; the result
    /// goes to AcceptPhoneSuccess.
    /// </summary>
    void ActiveCodeUpdateInfo()
    {
        MainInfo info = APIRequest.instance.userInfo.info;
        int uid = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
        StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(
            phoneNumbers, uid, token, info.active_code, info.voucher_id, "", AcceptPhoneSuccess));
    }

    /// <summary>
    /// Behaves like AcceptNowSuccess, except that errors appear on the OTP panel.
    /// </summary>
    void AcceptPhoneSuccess(bool res, string mess)
    {
        if (res)
        {
            UsingFirebaseAnalytic.instance.FB_Actived();
            GoToHomeScene();
        }
        else
        {
            if (!string.IsNullOrEmpty(mess))
            {
                panel_3rd.errorOTP.text = mess;
                panel_3rd.errorOTP.gameObject.SetActive(true);
            }
            WaitingCycle.HideCycle();
        }
    }

    /// <summary>
    /// Opens the cancel confirmation: OnClickExitConfirmPhone leaves for Home, and
    /// OnClickStayConfirmPhone closes it.
    /// </summary>
    public void CancelUpdateUserInfo()
    {
        cancelConfirmPhone.gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaving without confirming still logs activation before loading Home.
    /// </summary>
    public void OnClickExitConfirmPhone()
    {
        UsingFirebaseAnalytic.instance.FB_Actived();
        NextToSceneHome();
    }

    public void OnClickStayConfirmPhone()
    {
        cancelConfirmPhone.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the cycle that LoadSceneCompleted hides once Home has loaded.
    /// </summary>
    private void NextToSceneHome()
    {
        WaitingCycle.WaitingForResponse();
        GoToHomeScene();
    }

    void GoToHomeScene()
    {
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("Home");
        asyncOperation.completed += LoadSceneCompleted;
    }

    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// The back steps only deactivate their panel; the inputs are reset when the panel is next
    /// opened.
    /// </summary>
    public void Back_Active_Step1()
    {
        panel_2nd.gameObject.SetActive(false);
    }

    public void Back_Active_Step2()
    {
        panel_3rd.gameObject.SetActive(false);
    }

    #region SUPPORT METHOD

    /// <summary>
    /// A missing int key returns -1 and a missing string key returns an empty string.
    /// </summary>
    int GetIntPlayerPref(string key)
    {
        return PlayerPrefs.GetInt(key, -1);
    }

    string GetStringPlayerPref(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }

    /// <summary>
    /// Length-only checks: a phone needs at least seven characters and an OTP at least four.
    /// </summary>
    bool ValidateInputPhoneNumbers(string numbers)
    {
        if (numbers.Length < 7) return false;
        return true;
    }

    bool ValidateInputOTP(string otp)
    {
        if (otp.Length < 4) return false;
        return true;
    }

    /// <summary>
    /// Shows a single-button localized network-error dialog with a callback that does nothing.
    /// </summary>
    void PopupNetworkingWarning()
    {
        string textTitle = LeanLocalization.GetTranslationText("common/notification");
        string textWarning = LeanLocalization.GetTranslationText("message/unknownNetworkError");
        string textBtn = LeanLocalization.GetTranslationText("common/close");
        PopupManager.PopUpDialog(textTitle, textWarning, textBtn, "", "", PopupManager.DialogType.OkDialog,
            null, () => { });
    }
    #endregion
}
