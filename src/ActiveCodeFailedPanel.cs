/*
 * Failure panel that writes the given text into its label and then activates itself.
 */
using TMPro;
using UnityEngine;

public class ActiveCodeFailedPanel : MonoBehaviour
{
    public TMP_Text content;

    public void ShowPanelFailed(string text)
    {
        content.text = text;
        this.gameObject.SetActive(true);
    }
}
