/*
 * Shows a popup panel with either its quit or its error child, keeping exactly one child visible
 * while open, and hides both children along with the panel.
 */
using UnityEngine;

public class PopupLorrorixCallController : MonoBehaviour
{
    public GameObject popupQuit;
    public GameObject popupError;
    
    public void ShowPopupQuit()
    {
        popupQuit.SetActive(true);
        popupError.SetActive(false);
        
        gameObject.SetActive(true);
    }
    
    public void ShowPopupError()
    {
        popupQuit.SetActive(false);
        popupError.SetActive(true);
        
        gameObject.SetActive(true);
    }
    
    public void HidePanelPopup()
    {
        popupQuit.SetActive(false);
        popupError.SetActive(false);
        
        gameObject.SetActive(false);
    }
}
