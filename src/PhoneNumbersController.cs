/*
 * Phone-number login panel. It prefills the number from APIRequest's user data, shows the OTP
 * target, and runs a sixty-second countdown before the resend option returns. A confirmation panel
 * is shown before each resend.
 */
using Lean.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PhoneNumbersController : MonoBehaviour
{
    public GameObject panel_1;
    public GameObject panel_2;
    public GameObject panelConfirmResend;

    public Button back;
    public Button back_2;
    public Button send;
    public Button show;

    public TMP_InputField inputPhone;
    public TMP_InputField otp;
    public TMP_Text errrorPhone;
    public TMP_Text errorOTP;
    public TMP_Text timer;
    public TMP_Text timerPa;
    public TMP_Text toPhoneNumbers;
    // Start is called before the first frame update
    public void Start()
    {
        // Because this runs in Start, the prefill uses whatever userData holds when the object
        // first becomes active.
        inputPhone.text = APIRequest.instance.userData.phone;
    }

    public void SetTime(float _time)
    {
        // Seconds are not zero-padded, so 7 shows as "00:7s".
        string text = "00:" + _time % 60 + "s";
        timer.text = text;
    }

    /// <summary>
    /// Counts down in sixty one-second steps; then the timer hides and the show button returns.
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
        show.gameObject.SetActive(true);
    }

    public void ShowPanelResend()
    {
        panelConfirmResend.gameObject.SetActive(true);
    }

    /// <summary>
    /// Confirming a resend hides the prompt and the show button, then restarts the countdown; each
    /// call starts its own coroutine.
    /// </summary>
    public void SetHidePanelReSend()
    {
        panelConfirmResend.gameObject.SetActive(false);
        show.gameObject.SetActive(false);
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input)
    {
        string s = PhoneNumberFormat.ConvertPhoneNumberToString(input);
        toPhoneNumbers.text = string.Format("{0} <b>{1}</b>.",
            Lean.Localization.LeanLocalization.GetTranslationText("OTP_content"), s);
    }

    public void CancelResend()
    {
        panelConfirmResend.gameObject.SetActive(false);
    }
}
