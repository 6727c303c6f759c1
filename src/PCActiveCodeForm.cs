/*
 * Holds the activation-code panel's widgets and returns the entered code with surrounding
 * whitespace trimmed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class PCActiveCodeForm : MonoBehaviour
{
    public TMP_InputField _code;
    public Button _btnSend;
    public GameObject _error;
    public GameObject _panelSuccess;

    public string GetActiveCode()
    {
        return _code.text.Trim();
    }
}
