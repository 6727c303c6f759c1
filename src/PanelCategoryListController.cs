/*
 * Switches the main category view between its video, story and game scroll lists. SetUpPanelByType
 * activates only the list for the given type, passes the type and index to that list's InitItem
 * and records the matching main-panel state on the parent CategoryManager. The video list is
 * reached through CategoryControllerByType, while story and game go through the ICategory
 * interface. A type other than 1–3 changes nothing. ChangeItemsStatusByType refreshes local item
 * status only when the video list itself is active.
 */
using UnityEngine;

public class PanelCategoryListController : MonoBehaviour
{
    public GameObject scrollVideo;
    public GameObject scrollStory;
    public GameObject scrollGame;

    private CategoryManager categoryManager;
    private void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }

    public void SetUpPanelByType(int categoryType, int index)
    {
        switch (categoryType)
        {
             case 1:
                 scrollVideo.SetActive(true);
                 scrollStory.SetActive(false);
                 scrollGame.SetActive(false);
                 scrollVideo.GetComponent<CategoryControllerByType>().InitItem(1, index);
                 categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainVideo;
                 break;
             case 2:
                 scrollStory.SetActive(true);
                 scrollGame.SetActive(false);
                 scrollVideo.SetActive(false);
                 scrollStory.GetComponent<ICategory>().InitItem(2, index);
                 categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainStory;
                 break;
             case 3:
                 scrollGame.SetActive(true);
                 scrollStory.SetActive(false);
                 scrollVideo.SetActive(false);
                 scrollGame.GetComponent<ICategory>().InitItem(3, index);
                 categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
                 break;
        }
    }
    
    public void ChangeItemsStatusByType()
    {
        if (scrollVideo.activeSelf)
        {
            // activeSelf checks the object's own flag, so this runs even if a parent is inactive.
            scrollVideo.GetComponent<CategoryControllerByType>().SetItemStatusInLocal();
        }
        
    }

}
