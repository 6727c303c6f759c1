/*
 * Success panel that writes the message and activates itself; the caller sets btnLabel.
 */
using TMPro;
using UnityEngine;

public class ActiveCodeSuccessPanel : MonoBehaviour
{
    public TMP_Text content;
    public TMP_Text btnLabel;

    public void ShowPanelSuccess(string text)
    {
        content.text = text;
        this.gameObject.SetActive(true);
    }
}
