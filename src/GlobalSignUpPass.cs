/*
 * Handles the password step for an email passed in by GlobalSignUp. It resets the form whenever
 * the panel is shown, sends the email and password to the login API, and loads the Home scene on
 * success. It can also open the reset-password panel or return to the email step.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalSignUpPass : MonoBehaviour
{
    public TMP_InputField password;
    public GameObject panelSigUp;
    public TMP_Text error;
    /// <summary>
    /// Set by GlobalSignUp before this panel is activated, and sent as the login name.
    /// </summary>
    public string username;
    public GameObject imgError;

    public TMP_Text textEmail;
    public GameObject panelResetPass;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Runs on every activation, so coming back from the email step always clears the old password
    /// and error.
    /// </summary>
    private void OnEnable()
    {
        this.textEmail.text = username;
        this.password.text = "";
        this.error.text = "";
        this.imgError.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickBack()
    {
        this.panelSigUp.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void LoginUserNameAndPasswordGlobal()
    {
        error.text = "";
        imgError.SetActive(false);
        if (CheckInternetConnection.CheckConnectionNow())
        {
            // The password is sent untrimmed; only an empty or whitespace-only value is rejected.
            if (!ValidateInputText(this.password.text))
            {
                error.text = LeanLocalization.GetTranslationText("global/Enter_your_pass", null, true);
                this.error.gameObject.SetActive(true);
                imgError.SetActive(true);
                return;
            }
            WaitingCycle.WaitingForResponse();
            StartCoroutine(APIRequest.instance.ApiLoginByEmailAndPassword(username, this.password.text, LoginGlobalSuccess));
            return;
        }

        PopupNetworkingWarning();
    }

    #region  Login global

    /// <summary>
    /// 0 shows the server's message, 1 starts loading Home, and any other result only hides the
    /// waiting cycle.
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
                this.GoToHomeScene();
                break;
        }
        WaitingCycle.HideCycle();
    }

    void GoToHomeScene()
    {
        // LoadSceneCompleted hides the cycle once more when the scene has finished loading.
        SceneManager.LoadSceneAsync("Home").completed += LoadSceneCompleted;
    }

    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }
    #endregion

    bool ValidateInputText(string text)
    {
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

    /// <summary>
    /// The reset panel opens on top, and this panel stays active behind it.
    /// </summary>
    public void OnClickResetPass()
    {
        UsingFirebaseAnalytic.instance.ResetPassword();
        this.panelResetPass.SetActive(true);
    }
}
