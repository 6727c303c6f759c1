/*
 * Fills the already-used-code panel. With a phone number it shows localized text around a partly
 * masked number; otherwise it shows a generic message. The button is labeled either login or
 * close.
 */
using TMPro;
using UnityEngine;

public class ActiveOldCodePanel : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text content;
    public GameObject _btnNext;

    public void SetupPhoneTextInContent(bool isLoged, string phoneNumbers)
    {
        //set text
        if (!string.IsNullOrEmpty(phoneNumbers))
        {
            string p = ReplaceNumberToSpecialCharacter(phoneNumbers);
            content.text =string.Format("{0} {1} {2}", Lean.Localization.LeanLocalization.GetTranslationText("common/textPhone"), p, Lean.Localization.LeanLocalization.GetTranslationText("activeCode/usedCode_messageWithPhone"));
        }
        else
        {
            content.text = string.Format(Lean.Localization.LeanLocalization.GetTranslationText("activeCode/usedCode_message"));
         }

        //set btn
        if (!isLoged && !string.IsNullOrEmpty(phoneNumbers))
        {
            _btnNext.GetComponentInChildren<TMP_Text>().text = Lean.Localization.LeanLocalization.GetTranslationText("login");
        }
        else
        {
            _btnNext.GetComponentInChildren<TMP_Text>().text = Lean.Localization.LeanLocalization.GetTranslationText("common/close");
        }
    }

    /// <summary>
    /// Replaces the fourth-, fifth- and sixth-from-last characters with '*'. For "0912345678" the
    /// loop visits indices 6, 5 and 4, giving "0912***678". The input needs at least six
    /// characters.
    /// </summary>
    private string ReplaceNumberToSpecialCharacter(string origin)
    {
        char[] charArray = origin.ToCharArray();

        for (int i = charArray.Length - 4;  i > charArray.Length - 7; i--)
        {
            charArray[i] = '*';
        }
        return new string(charArray);
    }
}
