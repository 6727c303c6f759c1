/*
 * Copies the typed OTP into a label wrapped in a TextMeshPro mspace tag, so each digit takes a
 * fixed width.
 */
using UnityEngine;

public class OTPInput : MonoBehaviour
{
    public TMPro.TMP_Text input;
    public void OnValueChanged(string text)
    {
        input.text = "<mspace=140>" + text + "</mspace>";
    }
}
