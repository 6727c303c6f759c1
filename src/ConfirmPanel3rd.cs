/*
 * OTP entry panel that shows the target number and runs a sixty-second countdown, after which the
 * resend button reappears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmPanel3rd : MonoBehaviour
{
    public TMP_Text content;
    public TMP_InputField inputOTP;
    public TMP_Text errorOTP;
    public TMP_Text timer;
    public TMP_Text timerPa;
    public Button resendOTP;

    public void SetTime(float _time)
    {
        // Seconds are not zero-padded: 59 gives "00:59s" and 5 gives "00:5s".
        string text = "00:" + _time % 60 + "s";
        timer.text = text;
    }

    /// <summary>
    /// Starts at "01:00s", then subtracts one each second and redraws until it reaches 0 ("00:0s").
    /// At that point it hides the timer and shows resend.
    /// </summary>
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

    public void SetHideBtnReSend()
    {
        resendOTP.gameObject.SetActive(false);
        // Each call starts its own countdown coroutine.
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input)
    {
        string s = PhoneNumberFormat.ConvertPhoneNumberToString(input);
        content.text = string.Format("{0} <b>{1}</b>.",
            Lean.Localization.LeanLocalization.GetTranslationText("OTP_content"), s);
    }
}
