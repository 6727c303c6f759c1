/*
 * Runs the email step of sign-in. It validates the typed address and asks the server whether the
 * email is known, then either logs in by email and shows onboarding or hands the address to the
 * password panel. The two LoginGlobalSuccess overloads are the callbacks for those two requests,
 * and a waiting cycle is shown while each runs.
 */
using System;
using System.Text.RegularExpressions;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GlobalSignUp : MonoBehaviour
{
    public TMP_InputField username;

    public TMP_Text error;
    public GameObject panelFistScene;
    public GameObject panelOnBoarding;
    public GameObject panelSigUpPass;
    public GameObject imgError;


    private const string pattern =
            @"^([0-9a-zA-Z]([\+\-_\.][0-9a-zA-Z]+)*)+@(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]*\.)+[a-zA-Z0-9]{2,17})$";

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A null email returns false before the regex runs.
    /// </summary>
    public static bool validateEmail(string email)
    {
        return (email != null) && Regex.IsMatch(email, pattern);
    }

    public void ToShowDefault()
    {
        this.username.text = "";
        this.error.gameObject.SetActive(false);
    }

    public void OnClickContinue()
    {
        error.text = "";
        imgError.SetActive(false);

        var tmpEmail = this.username.text.Trim();

        // Connectivity is checked first, so offline input is never validated and only the network
        // warning appears.
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (!ValidateInputText(tmpEmail))
            {
                error.text = LeanLocalization.GetTranslationText("global/Enter_your_email", null, true);
                this.error.gameObject.SetActive(true);
                imgError.SetActive(true);
                return;
            }
            if (!validateEmail(tmpEmail))
            {
                error.text = LeanLocalization.GetTranslationText("global/error_please_check_email", null, true);
                this.error.gameObject.SetActive(true);
                imgError.SetActive(true);
                return;
            }

            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.CheckEmail(tmpEmail, LoginGlobalSuccess));
            return;
        }
        PopupNetworkingWarning();
    }

    /// <summary>
    /// Callback for CheckEmail: true logs in by email using the freshly trimmed field, false opens
    /// the password panel.
    /// </summary>
    void LoginGlobalSuccess(bool callback)
    {
        if (callback)
        {
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiLoginByEmail(this.username.text.Trim(), LoginGlobalSuccess));
        }
        else
        {
            // The username is set before SetActive because GlobalSignUpPass.OnEnable copies it
            // into its label; setting it afterwards would show the previous value.
            this.panelSigUpPass.GetComponent<GlobalSignUpPass>().username = (this.username.text.Trim());
            this.panelSigUpPass.SetActive(true);
            this.gameObject.SetActive(false);
        }
        WaitingCycle.HideCycle();
    }

    #region  Login global

    /// <summary>
    /// Callback for the login: 0 shows the server's message, and 1 records the registration and
    /// moves to onboarding; any other result only hides the waiting cycle.
    /// </summary>
    void LoginGlobalSuccess(int result, string res2, string name)
    {
        switch (result)
        {
            case 0:
                error.text = res2;
                this.error.gameObject.SetActive(true);
                imgError.SetActive(true);
                break;
            case 1:
                UsingFirebaseAnalytic.instance.CompletedRegistration();
                this.panelOnBoarding.SetActive(true);
                this.gameObject.SetActive(false);
                break;
        }
        WaitingCycle.HideCycle();
    }


    #endregion
    bool ValidateInputText(string text)
    {
        // IsNullOrWhiteSpace on its own already covers null and empty.
        if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    void PopupNetworkingWarning()
    {
        PopupManager.PopUpDialog
            (
                LeanLocalization.GetTranslationText("common/notification", null, true),
                    LeanLocalization.GetTranslationText("message/unknownNetworkError", null, true),
                    LeanLocalization.GetTranslationText("common/close", null, true),
                    "",
                    "",
                    PopupManager.DialogType.OkDialog,
                    null,
                    (() =>
                    {

                    }),
                    null,
                    null
                );
    }

    public void OnClickBack()
    {
        this.panelFistScene.SetActive(true);
        this.username.text = "";
        error.text = "";
        imgError.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void OnClickTerm()
    {
        // Both links are the base address from GlobalUtils followed by the endpoint string.
        Application.OpenURL(GlobalUtils.TERMS_OF_SERVICE + Define.EndPointJalnenixNew());
    }

    public void OnClickPolicy()
    {
        Application.OpenURL(GlobalUtils.PRIVACY_POLICY + Define.EndPointJalnenixNew());

    }
}
