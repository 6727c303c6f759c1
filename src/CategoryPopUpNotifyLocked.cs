/*
 * Popup with two mutually exclusive panels and three exits, each of which destroys the popup. The
 * next-lesson exit first stores a PlayerPrefs flag, and the category exit opens the category
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryPopUpNotifyLocked : MonoBehaviour
{
    [SerializeField] private GameObject panelContent;
    [SerializeField] private GameObject panelWeek;

    public void ShowLimitContent()
    {
        panelContent.SetActive(true);
        panelWeek.SetActive(false);
    }

    public void ShowLimitWeek()
    {
        panelContent.SetActive(false);
        panelWeek.SetActive(true);
    }
    
    public void OnClickNextLession()
    {   
        PlayerPrefs.SetString(DataInfo.SHOW_CATEGORY_NEXT_LESSON, DataInfo.YES);
        SoundManager.instance.StopfxSource();
        Destroy(gameObject);
    }
    
    public void OnClickClosePanel()
    {
        SoundManager.instance.StopfxSource();
        Destroy(gameObject);
    }

    public void OnClickToCategory()
    {
        HomeManager.instance.OnClickBtnCategory();
        Destroy(gameObject);
        
        // Destroy only takes effect at the end of the frame, so this event still fires after the
        // Destroy call above.
        UsingFirebaseAnalytic.instance.TriggerEvents("Category_GoFromPopup", null);
    }
}
