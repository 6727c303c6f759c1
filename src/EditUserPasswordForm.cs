/*
 * Holds the inspector references for a password edit dialog: title, error text, input field and
 * two buttons.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditUserPasswordForm : MonoBehaviour
{
    public TMP_Text title;
    public TMP_Text errorText;
    public TMP_InputField inputPasswordResult;
    public Button acceptBtn;
    public Button backBtn;
}
