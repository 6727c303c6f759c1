/*
 * Runs a two-step phone verification: the user enters a number and an OTP is requested, then the
 * OTP is checked and the number is saved to the user's profile. The static fields are set by
 * whoever loads this scene, and ClearData resets them when the scene is left. Each server call
 * shows the WaitingCycle spinner first and hides it in its callback. After the profile update
 * succeeds, a popup is shown, and its OK callback either unloads this scene or loads the home
 * scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Lean.Localization;

public class PhoneValidateController : MonoBehaviour
{

    public PhoneNumbersController updatePhone;
    /// <summary>
    /// Static so it can be set before the scene loads. UnloadSceneByType uses it to choose between
    /// unloading an additive scene and loading the home scene.
    /// </summary>
    public static bool isLoadedAdditiveType = false;
    /// <summary>
    /// When true and phoneNumbers passes the length check, Start requests an OTP at once and skips
    /// the number entry step.
    /// </summary>
    public static bool getOTPDirectly = false;
    /// <summary>
    /// The number used by ResendOTP, ConfirmOTP and the profile update. It is set by
    /// ConfirmPhoneNumbers or by the caller before loading.
    /// </summary>
    public static string phoneNumbers = "";
    void Start()
    {
        GetOTPNow();
    }

    private void GetOTPNow()
    {
        // Both conditions must hold; for example, a preset "12345" has only 5 characters, so no
        // request is made and the scene stays on step 1.
        if(getOTPDirectly && CheckValidInputPhoneNubers(phoneNumbers))
        {
            WaitingCycle.WaitingForResponse(null);
            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers,(res,res2) =>
            {
                if (!res)
                {
                    // Unlike ConfirmPhoneNumbers, a failure here still opens panel 2, with the
                    // server message in the OTP error, so the user can resend from step 2.
                    updatePhone.errorOTP.text = res2;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(phoneNumbers);
                } else
                {
                    updatePhone.otp.text = "";
                    updatePhone.errorOTP.gameObject.SetActive(false);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(phoneNumbers);
                }
                WaitingCycle.HideCycle();
            }));
        }
    }

    public void ConfirmPhoneNumbers()
    {
        string numbers = updatePhone.inputPhone.text.Trim();
        if (CheckValidInputPhoneNubers(numbers))
        {
            WaitingCycle.WaitingForResponse(null);
            // Stored before the request, so it is kept even if the request fails.
            phoneNumbers = numbers;
            StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, (res, res2) =>
            {
                if (!res)
                {
                    updatePhone.errrorPhone.text = res2;
                    updatePhone.errrorPhone.gameObject.SetActive(true);
                } else
                {
                    updatePhone.otp.text = "";
                    updatePhone.errorOTP.gameObject.SetActive(false);
                    updatePhone.panel_2.SetActive(true);
                    updatePhone.SetTextToPhoneNumbers(numbers);
                }
                WaitingCycle.HideCycle();
            }));
        }
        else
        {
            updatePhone.errrorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
            updatePhone.errrorPhone.gameObject.SetActive(true);
        }
    }

    public void ResendOTP()
    {
        WaitingCycle.WaitingForResponse(null);
        // Sends the stored number again without checking its length. On success, only the spinner
        // is hidden.
        StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2) =>
        {
            if (!res)
            {
                updatePhone.errorOTP.text = res2;
                updatePhone.errorOTP.gameObject.SetActive(true);
            }
            WaitingCycle.HideCycle();
        }));
    }

    public void ConfirmOTP()
    {
        string otp = updatePhone.otp.text.Trim();
        if (ValidateInputOTP(otp))
        {
            WaitingCycle.WaitingForResponse(null);
            StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp,(res,res2) =>
            {
                if (res)
                {
                    UpdatePhoneNumbers();
                }
                else
                {
                    updatePhone.errorOTP.text = res2;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                }
                WaitingCycle.HideCycle();
            }));
        }
        else
        {
            updatePhone.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
            updatePhone.errorOTP.gameObject.SetActive(true);
        }
    }

    private void UpdatePhoneNumbers()
    {
        // When no user is stored, these fall back to -1 and "" and are still sent.
        int user_id = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(user_id, token, 1, MesOnUpdatePhoneNumbers, phoneNumbers));
    }

    /// <summary>
    /// Callback for the profile update. On failure with a null or empty message, nothing is shown
    /// apart from the spinner being hidden.
    /// </summary>
    private void MesOnUpdatePhoneNumbers(bool res, string res1)
    {
        if (res)
        {
            // Passing this.transform moves the popup background under this scene's object. The OK
            // callback then leaves the scene.
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/phoneVerified"), LeanLocalization.GetTranslationText("hocthu_inputphone_btn1"), "", "", PopupManager.DialogType.OkDialog, this.transform, () =>
            {
                UnloadSceneByType();
            });

        }
        else if(!string.IsNullOrEmpty(res1))
        {
            updatePhone.errorOTP.text = res1;
            updatePhone.errorOTP.gameObject.SetActive(true);
        }

        WaitingCycle.HideCycle();
    }

    /// <summary>
    /// Only the length is checked. For example, "1234567" passes and "123456" fails; the characters
    /// themselves are never examined.
    /// </summary>
    private bool CheckValidInputPhoneNubers(string numbersInput)
    {
        if(numbersInput.Length < 7)
        {
            return false;
        } else
        {
            return true;
        }
    }

    /// <summary>
    /// An OTP shorter than 4 characters, such as "123", is rejected here with a localized message
    /// and no request is made.
    /// </summary>
    private bool ValidateInputOTP(string otp)
    {
        if(otp.Length < 4)
        {
            return false;
        } else
        {
            return true;
        }
    }

    /// <summary>
    /// Returns to step 1 but keeps the stored phoneNumbers.
    /// </summary>
    public void BackFromStep2()
    {
        updatePhone.errrorPhone.gameObject.SetActive(false);
        updatePhone.panel_2.SetActive(false);
    }

    /// <summary>
    /// ClearData runs first in both branches, so the next load starts from the default static
    /// values.
    /// </summary>
    private void UnloadSceneByType()
    {
        if (isLoadedAdditiveType)
        {
            ClearData();
            // The name must match the scene that was loaded additively.
            SceneManager.UnloadSceneAsync("PhoneValidate");
        }
        else
        {
            ClearData();
            Define.loadScene(Define.SCENE_HOME);
        }
    }

    public void CancelValidatePhone()
    {
        UnloadSceneByType();
    }

    private void ClearData()
    {
        isLoadedAdditiveType = false;
        getOTPDirectly = false;
        phoneNumbers = "";
    }
}
