/*
 * Runs the sign-in screens through the panels in form: it switches which panel is visible, checks
 * that inputs are not blank, starts APIRequest coroutines for username login, activation-code
 * login and profile updates, and shows the server's message in the panel's error object on
 * refusal. Successful login and a successful address update both go through NextToSceneHome, which
 * fetches the config before loading the home scene.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class PCRegisterLogin : MonoBehaviour
{
    public PCForm form;

    /// <summary>
    /// Returns an empty string when Unity reports "n/a", meaning the platform has no unique device
    /// identifier.
    /// </summary>
    string GetDeviceID()
    {
        string deviceId = "";
        if (SystemInfo.deviceUniqueIdentifier != "n/a")
        {
            deviceId = SystemInfo.deviceUniqueIdentifier;
        }
        else 
        { 
            Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform."); 
        }
        return deviceId;
    }

    public void PCLoginByUserNameAndPassword()
    {
        PCLoginForm _loginForm = form.login;
        string username = _loginForm.GetUserName();
        string password = _loginForm.GetPassword();
        // A blank username or password shows the fixed failure message without contacting the
        // server.
        if (!ValidateInputText(username) || !ValidateInputText(password))
        {
            _loginForm._errorObj.GetComponentInChildren<TMP_Text>().text = "Đăng nhập không thành công. Vui lòng thử lại";
            _loginForm._errorObj.SetActive(true);
            return;
        }
        StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(username, password, PCLoginSuccess));
    }
    
    void PCLoginSuccess(int res, string res1, string res2)
    {
        // Result 1 logs analytics and moves on; 0 shows res1; any other value changes nothing.
        if (res == 1)
        {
            UsingFirebaseAnalytic.instance.LoginSuccess("login_by_username_and_password_success");
            UsingFirebaseAnalytic.instance.LoginAccountSuccess();
            NextToSceneHome();
        }
        else if (res == 0)
        {
            form.login._errorObj.GetComponentInChildren<TMP_Text>().text = res1;
            form.login._errorObj.SetActive(true);
        }
    }


    public void PCShowActiveCode()
    {
        form.activeCode.gameObject.SetActive(true);
        form.login.gameObject.SetActive(false);
    }
    public void PCBackToLogin()
    {
        form.login.gameObject.SetActive(true);
        form.activeCode.gameObject.SetActive(false);
    }

    /// <summary>
    /// Missing keys read as -1 and "" respectively.
    /// </summary>
    private int GetIntPlayerPref(string key) { return PlayerPrefs.GetInt(key, -1); }
    private string GetStringPlayerPref(string key) { return PlayerPrefs.GetString(key, ""); }

    public void PCLoginByActiveCode()
    {
        string code = form.activeCode.GetActiveCode();
        var userId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        // The user id is read before validation but only sent when the code is non-blank.
        if (!ValidateInputText(code))
        {
            return;
        }
        // Only 1 signs in; 0 (refused) and 2 (already used) show the server's message.
        StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(code, userId, (res, res1, phone) => PCActiveCodeSuccess(res == 1, res1)));
    }

    void PCActiveCodeSuccess(bool res, string res1)
    {
        if (res)
        {
            form.activeCode._panelSuccess.SetActive(true);      
            UsingFirebaseAnalytic.instance.LoginSuccess("login_by_active_code_success");
            // The VIP label depends on is_voucher being exactly "1"; any other value logs VIP1.
            UsingFirebaseAnalytic.instance.ActivedCode("Login_Scene", APIRequest.instance.userInfo.info.is_voucher.Equals("1") ? "VIP2" : "VIP1");
        }
        else
        {
            // A refusal with an empty message leaves the error object as it was.
            if (!string.IsNullOrEmpty(res1))
            {
                form.activeCode._error.GetComponentInChildren<TMP_Text>().text = res1;
                form.activeCode._error.SetActive(true);
            }
        }
    }

    public void GoToConfirmPanel() {
        form.confirmInfo.gameObject.SetActive(true);
        form.activeCode.gameObject.SetActive(false);
    }

    public void ConfirmUserInfo() {
        PCConfirmUserInfo _confirmUserInfo = form.confirmInfo;
        string fullname = _confirmUserInfo.GetFullName();
        string phone = _confirmUserInfo.GetPhoneNumbers();
        string address = _confirmUserInfo.GetAddress();
        var userId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
        string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
        StartCoroutine(UpdateUserInfo(userId, token, fullname, phone, address));
    }

    /// <summary>
    /// ApiUpdateUserInfo sends one field a request: the full name, the phone, then the address.
    /// A refusal stops there.
    /// </summary>
    IEnumerator UpdateUserInfo(int userId, string token, string fullname, string phone, string address)
    {
        bool updated = true;
        // updated starts true and only a callback can change it, so each check reads the result of
        // the most recent request.
        Action<bool, string> next = (res, res1) => updated = res;
        yield return APIRequest.instance.ApiUpdateUserInfo(userId, token, 0, next, fullName: fullname);
        if (updated) yield return APIRequest.instance.ApiUpdateUserInfo(userId, token, 1, next, phone);
        // Only this last request reports to UpdateUserInfoSuccess, so the home scene loads only
        // after the address update succeeds.
        if (updated) yield return APIRequest.instance.ApiUpdateUserInfo(userId, token, 4, UpdateUserInfoSuccess, address: address);
    }

    void UpdateUserInfoSuccess(bool res, string res1)
    {
        if (res)
        {
            NextToSceneHome();
        }
    }

    /// <summary>
    /// Callers regain control at the await; the scene loads only after TaskGetConfig completes,
    /// with Gender and Sub_UnSub defaulting to "0".
    /// </summary>
    public async void NextToSceneHome() {
        await APIRequest.instance.TaskGetConfig(SystemInfo.deviceUniqueIdentifier, PlayerPrefs.GetString("Gender", "0"),
         PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString());
        Define.loadScene(Define.SCENE_HOME);
    }

    public void OnClickPCForgotPassword() {
        form.forgotPass.SetActive(true);
        form.login.gameObject.SetActive(false);
    }
    public void OnClickBackBtn() {
        form.login.gameObject.SetActive(true);
        form.forgotPass.SetActive(false);
    }


    private bool ValidateInputText(string text) {
        // Rejects null, empty and whitespace-only text.
        if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        return true;
    }

}
