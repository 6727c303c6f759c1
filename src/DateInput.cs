/*
 * Shows typed characters in a two/two/four digit date layout as they are entered, filling an
 * eight-slot template with slashes after the second and fourth characters; a ninth character is
 * undone by restoring the last accepted text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DateInput : MonoBehaviour
{
    public InputField inputField;
    public Text displayText;

    private string lastValidInput = string.Empty;

    private void Start()
    {
        OnValueChanged(inputField.text);
        inputField.onValueChanged.AddListener(OnValueChanged);
    }

    public void OnValueChanged(string text)
    {
        // Employ Dynamic formatting
        string format = "{0}{1}/{2}{3}/{4}{5}{6}{7}";
        string[] arrayString = new string[text.Length];

        // Dynamic formatting
        int idx = format.IndexOf("{" + (text.Length - 1) + "}");
        if (text.Length == 0)
        {
            displayText.text = string.Empty;
            return;
        }
        else if (idx >= 0)
        {
            int inputLength = inputField.text.Length;
            int formatLength;

            if (inputLength == 1)
            {
                // edge-case where to indexes must be added
                formatLength = 3;
            }
            else
            {
                formatLength = Mathf.CeilToInt(Mathf.Log10(inputLength)) + 2;
            }

            format = format.Substring(0, idx + formatLength);
        }
        else
        {
            // block invalid input
            inputField.text = lastValidInput;
            return;
        }

        // parse string input to array
        for (int i = 0; i < text.Length; ++i)
        {
            arrayString[i] = string.Empty + text[i].ToString();
        }
        lastValidInput = text;
        displayText.text = string.Format(format, arrayString);
    }
}
