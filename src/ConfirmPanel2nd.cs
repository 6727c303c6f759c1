/*
 * Holds the alternative-number input and error fields used by ConfirmInfomation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmPanel2nd : MonoBehaviour
{
    public TMP_InputField intputNumbers;
    public Button BtnToOTP;
    public TMP_Text errorPhone;
}
