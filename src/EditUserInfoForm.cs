/*
 * Holds the inspector references for a single-field edit dialog. ClearAllText empties only the
 * input and leaves the title and error text as they are.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditUserInfoForm : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text errorText;
    public TMP_InputField inputResult;
    public Button acceptBtn;
    public Button clearBtn;
    public Button backBtn;

    public void ClearAllText()
    {
        inputResult.text = "";
    }
}
