/*
 * Phone entry step. It focuses the phone field whenever it is enabled and exposes the typed number
 * to other components. It runs the same 60-second OTP resend countdown as the OTP panel. It also
 * opens the info popup or the localized privacy policy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Lean.Localization;
using UnityEngine.UI;

public class PhoneForm : MonoBehaviour
{
    public GameObject step1;
    public GameObject step2;
    public OfflineInputUserNameAndPassword formInputUserPass;

    public TMP_InputField inputPhone;
    public TMP_Text errorPhone;

    public TMP_Text toPhoneNumbers;
    public TMP_InputField inputOTP;
    public TMP_Text errorOTP;
    public TMP_Text timerPa;
    public TMP_Text timer;
    public Button reSend;
    public GameObject PopUpPhone;
    private void OnEnable()
    {
        SetActiveInputPhone();
    }
    /// <summary>
    /// Returns the raw field text with no validation; AgeCategoryController sends it with the age
    /// upload.
    /// </summary>
    public string GetPhone() { return inputPhone.text; }
    public void SetActiveInputPhone()
    {
        inputPhone.Select();
        inputPhone.ActivateInputField();
    }
    /// <summary>
    /// Shows the remaining seconds; for example, 42 becomes "00:42s".
    /// </summary>
    public void SetTime(float _time)
    {
        string timmer = "00:" + (_time % 60) + "s";
        timer.text = timmer;
    }

    /// <summary>
    /// Counts down from 60 once per second. At zero it hides the timer text and shows the resend
    /// button.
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
        reSend.gameObject.SetActive(true);
    }

    public void SetHideBtnReSend()
    {
        reSend.gameObject.SetActive(false);
        StartCoroutine(StartCountdown());
    }

    public void SetTextToPhoneNumbers(string input)
    {
        string output = PhoneNumberFormat.ConvertPhoneNumberToString(input);
        toPhoneNumbers.text = string.Format("{0} <b>{1}</b>.",
        LeanLocalization.GetTranslationText("OTP_content"), output);
    }

    /// <summary>
    /// The popup is created as a child of this form, and type tells it whether to return to
    /// onboarding.
    /// </summary>
    public void OnclickWhyPhone(bool type)
    {
        var popUpMenu = Instantiate(PopUpPhone, gameObject.transform);
        popUpMenu.GetComponent<PopUpKetNoiDienThoai>().isBackToOnboarding = type;
    }

    /// <summary>
    /// The Vietnamese build opens one policy path and other builds another, each followed by
    /// Define.EndPointJalnenixNew().
    /// </summary>
    public void OnclickPolicy()
    {
        if (Define.isVietNamVersion())
        {
            Application.OpenURL("https://www.learning-app.example/chinh-sach-bao-mat" + Define.EndPointJalnenixNew());
        }
        else
        {
            Application.OpenURL("https://www.learning-app.example/privacy-policy" + Define.EndPointJalnenixNew());
        }

    }
}
