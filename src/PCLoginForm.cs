/*
 * Holds the login panel's username and password fields, its buttons and error object; the getters
 * return trimmed text, so spaces around a password are dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class PCLoginForm : MonoBehaviour
{
    public TMP_InputField _inputUsername;
    public TMP_InputField _inputPassword;
    
    public Button _btnLogin;
    public Button _btnForgotPassword;
    public Button _btnActiveCode;
    public GameObject _errorObj;

    public string GetUserName()
    {
        return _inputUsername.text.Trim();
    }

    public string GetPassword()
    {
        return _inputPassword.text.Trim();
    }
}
