/*
 * Offline profile creation popup. Listeners added in Start re-check the fields on every change and
 * show a phone error for short numbers. The create button is enabled only when name, phone and
 * grade are all filled. OnDestroy removes the listeners.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class UpdateProfileOffline : MonoBehaviour
{
    /// <summary>
    /// Update Profile Offline Pupup
    /// </summary>

    public TMPro.TMP_InputField fullName;
    public TMPro.TMP_InputField inputPhone;
    public ComboBox gradeNum;
    public TMPro.TMP_Text errorName;
    public TMPro.TMP_Text errorPhone;
    public UnityEngine.UI.Button createProfile;
    [HideInInspector]
    public string grade_string = "";


    // Start is called before the first frame update
    void Start()
    {
        // Selecting either field hides the phone error. Typing only re-runs validation, so an
        // error shown during an edit stays until a field is selected again.
        fullName.onSelect.AddListener(delegate (string a) { HideAllErrorMessage(); });
        fullName.onValueChanged.AddListener(delegate (string a) { ValidateAllInput(); });

        inputPhone.onSelect.AddListener(delegate (string a) { HideAllErrorMessage(); });
        // Phone changes run the phone check before the button check.
        inputPhone.onValueChanged.AddListener(delegate (string a) {ValidatePhoneNumbers(); ValidateAllInput(); });

        gradeNum.OnSelectionChanged.AddListener(delegate (string a) { ValidateAllInput(); });
    }
    public void ComboBoxChangedEvent(string text)
    {
        Debug.Log("ComboBox changed [" + text + "]");
        grade_string = text;

    }
    /// <summary>
    /// Prefers the grade stored by ComboBoxChangedEvent and falls back to the combo box text when
    /// none has been set.
    /// </summary>
    public string GetStringGrade()
    {
        if (string.IsNullOrEmpty(grade_string))
        {
            return gradeNum.Text;
        }
        else
        {
            return grade_string;
        }
    }
    public void ValidateAllInput()
    {
        // Any empty field disables the button; whitespace counts as filled.
        if (string.IsNullOrEmpty(fullName.text) || string.IsNullOrEmpty(inputPhone.text) || string.IsNullOrEmpty(gradeNum.Text))
        {
            createProfile.interactable = false;
        }
        else
        {
            createProfile.interactable = true;
        }
    }
    /// <summary>
    /// Shows the error for an empty number or one shorter than 7 characters, such as "123456". A
    /// valid number never hides the error here; only HideAllErrorMessage does.
    /// </summary>
    public void ValidatePhoneNumbers()
    {
        if (string.IsNullOrEmpty(inputPhone.text))
        {
            errorPhone.gameObject.SetActive(true);
        }
        else
        {
            if (inputPhone.text.Length < 7)
            {
                errorPhone.gameObject.SetActive(true);
            }
        }
    }
    public void HideAllErrorMessage()
    {
        errorPhone.gameObject.SetActive(false);
    }
    private void OnDestroy()
    {
        // Clears every listener on these events, including ones not added by this class.
        fullName.onSelect.RemoveAllListeners();
        fullName.onValueChanged.RemoveAllListeners();
        fullName.onEndEdit.RemoveAllListeners();

        inputPhone.onSelect.RemoveAllListeners();
        inputPhone.onValueChanged.RemoveAllListeners();
        inputPhone.onEndEdit.RemoveAllListeners();

        gradeNum.OnSelectionChanged.RemoveAllListeners();
    }
}
