/*
 * Holds the references for an offline username and password prompt. ClearInput resets both fields
 * and hides the error text before the prompt is reused.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

public class OfflineInputUserNameAndPassword : MonoBehaviour
{
    public TMP_InputField username;
    public TMP_InputField password;
    public TMP_Text errror;
    public Button accept;
    public Button cancel;

    public void ClearInput()
    {
        username.text = null;
        password.text = null;
        errror.gameObject.SetActive(false);
    }
}
