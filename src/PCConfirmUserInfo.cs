/*
 * Holds the confirm-details panel's name, phone and address fields and its update button; each
 * getter returns that field's text with surrounding whitespace trimmed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class PCConfirmUserInfo : MonoBehaviour
{
    public TMP_InputField _fullName;
    public TMP_InputField _phone;
    public TMP_InputField _address;
    public Button _btnUpdate;

    public string GetFullName() 
    {
        return _fullName.text.Trim();
    }

    public string GetPhoneNumbers() 
    {
        return _phone.text.Trim();
    }

    public string GetAddress() 
    {
        return _address.text.Trim();
    }
}
