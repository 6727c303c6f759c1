/*
 * Phone-update panel; ToDefault clears the input and hides the error before the panel is reused.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActiveCodeUpdatePhoneThai : MonoBehaviour
{
    public TMP_InputField inputPhone;
    public TMP_Text errorPhone;
   public void ToDefault()
    {
        inputPhone.text = "";
        errorPhone.gameObject.SetActive(false);
    }

}
