/*
 * Holds the login form references for username and password, plus a reference to the offline
 * profile panel. ToShowDefault empties both fields and hides the error.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;
using DG.Tweening;

public class UserNameAndPasswordController : MonoBehaviour
{
    public Button back;
    public Button login;
    public Button forgetPass;
    public TMP_InputField username;
    public TMP_InputField password;
    public TMP_Text errror;
    public UpdateProfileOffline panelUpdateProfileOffline;

    public void ToShowDefault()
    {
        username.text = "";
        password.text = "";
        errror.gameObject.SetActive(false);
    }
}
