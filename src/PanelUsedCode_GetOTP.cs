/*
 * OTP panel: shows a masked phone number and runs a 60-second countdown, writing the remaining
 * seconds as "00:Ns". When the countdown ends it reveals the resend button.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Localization;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class PanelUsedCode_GetOTP : MonoBehaviour
{
    public TMP_Text content;
    public TMP_InputField inputOTP;
    public TMP_Text errorOTP;
    public TMP_Text timer;
    public TMP_Text timerPa;
    public Button resendOTP;
    /// <summary>
    /// For example, 59 gives "00:59s"; values are not padded, so 5 gives "00:5s".
    /// </summary>
    public void SetTime(float _time)
    {
        string timmer = "00:" + (_time % 60) + "s";
        timer.text = timmer;
    }

    public IEnumerator StartCountdown()
    {
        timer.text = "01:00s";
        timerPa.gameObject.SetActive(true);
        float timeGame = 60;
        while (timeGame > 0)
        {
            yield return new WaitForSeconds(1f);
            timeGame--;
            SetTime(timeGame);
        }
        timerPa.gameObject.SetActive(false);
        resendOTP.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the resend button and starts a fresh countdown. Calling it again while a countdown
    /// runs starts a second coroutine.
    /// </summary>
    public void SetHideBtnReSend()
    {
        resendOTP.gameObject.SetActive(false);
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input)
    {
        string output = PhoneNumberFormat.ConvertPhoneNumberToString(input);
        content.text = string.Format("{0} <b>{1}</b>.",
        LeanLocalization.GetTranslationText("OTP_content"), output);
    }
    /// <summary>
    /// Replaces the three characters before the last three with '*', so "0912345678" becomes
    /// "0912***678". The input needs at least six characters.
    /// </summary>
    public void ReplaceNumberToSpecialCharacter(string origin)
    {
        char[] test = origin.ToCharArray();
        for (int i = test.Length - 4; i > test.Length - 7; i--)
        {
            test[i] = '*';
        }
        SetTextToPhoneNumbers(new string(test));
    }
}
