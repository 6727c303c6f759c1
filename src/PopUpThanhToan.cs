/*
 * Popup with an icon and two texts, which destroys its whole GameObject when closed.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PopUpThanhToan : MonoBehaviour
{
    public Image Icon;
    public Text textTilte;
    public Text textContent;
    
    
    public void OnClickDestroyObject()
    {
        Destroy(gameObject);
    }
}
