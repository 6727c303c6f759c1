/*
 * Sets up the first confirmation panel from active_state. It picks the message and decides which
 * of the input, next, verify, accept and switch controls are visible, and it hides close when
 * isVoucher is 1.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmPanel1st : MonoBehaviour
{
    public TMP_Text contentText;
    public Button switchNumbers;
    public Button accept;
    public Button verify;
    public Button next;
    public Button close;

    public TMP_InputField inputNumbers;
    public TMP_Text errorText;

    /// <summary>
    /// State 1 asks for a number through the input and the next button. State 2 offers verify for
    /// the given number, and state 3 offers accept; both states 2 and 3 also allow switching
    /// numbers. Any other state leaves the text and button visibility as they were.
    /// </summary>
    public void SetInputStyleByActiveState(int state, int isVoucher, string numbers = null)
    {
        switch (state)
        {
            case 1:
                ChangeContentText(1, numbers);
                switchNumbers.gameObject.SetActive(false);
                accept.gameObject.SetActive(false);
                verify.gameObject.SetActive(false);
                next.gameObject.SetActive(true);
                inputNumbers.gameObject.SetActive(true);
                break;

            case 2:
                ChangeContentText(2, numbers);
                switchNumbers.gameObject.SetActive(true);
                accept.gameObject.SetActive(false);
                verify.gameObject.SetActive(true);
                next.gameObject.SetActive(false);
                inputNumbers.gameObject.SetActive(false);
                break;
            case 3:
                ChangeContentText(3, numbers);
                switchNumbers.gameObject.SetActive(true);
                accept.gameObject.SetActive(true);
                verify.gameObject.SetActive(false);
                next.gameObject.SetActive(false);
                inputNumbers.gameObject.SetActive(false);
                break;
        }
        // Only isVoucher equal to 1 hides close; every other value shows it.
        if (isVoucher == 1)
        {
            close.gameObject.SetActive(false);
        }
        else
        {
            close.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// States 2 and 3 put the number in bold between a localized opening and ending; state 1 uses
    /// no number.
    /// </summary>
    void ChangeContentText(int state, string numbers = null)
    {
        switch (state)
        {
            case 1:
                //Chúng tôi chưa xác minh được số điện thoại này. 
                //Vui lòng nhập số điện thoại để xác minh quyền sở hữu.
                string c1 = string.Format(LeanLocalization.GetTranslationText("activeCode/verifyPhone_type1"));
                contentText.text = c1;
                break;
            case 2:
                //Bạn có đồng ý xác nhận quyền sở hữu ứng dụng JalneNix với số điện thoại
                //Nếu không hãy ấn vào nút bên dưới để đổi số điện thoại
                string c2 = string.Format("{0} <b>{1}</b>. {2}",
                    LeanLocalization.GetTranslationText("activeCode/verifyPhone_type2"), numbers, LeanLocalization.GetTranslationText("activeCode/verifyPhone_type2_end"));
                contentText.text = c2;
                break;
            case 3:
                string c3 = string.Format("{0} <b>{1}</b>. {2}",
                LeanLocalization.GetTranslationText("activeCode/verifyPhone_type3"), numbers, LeanLocalization.GetTranslationText("activeCode/verifyPhone_type3_end"));
                contentText.text = c3;
                break;
        }
    }
}
