/*
 * Lists the games of one unit from the shared game list. InitItem titles the panel with the
 * upper-cased unit name and, when the data is non-empty, clones one CategoryItemGameUnit per entry
 * with its id and thumbnail, then sets the unit-games panel state. Null or empty data shows the
 * retry object instead. InitItem appends without clearing, so OnClickBack's CleanItems must run
 * before the next InitItem or items pile up. OnClickBack returns to the main or list game state
 * depending on whether the default list is showing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelCategoryListGameUnitController : MonoBehaviour
{
    public ScrollRect scrollViewGame;
    public TMP_Text title;
    public GameObject loading;
    public GameObject retry;
    public GameObject itemGame;
    
    /// <summary>
    /// Static, so one value is shared by all instances; it starts at -1.
    /// </summary>
    public static int unitID = -1;
    
    private CategoryManager categoryManager;
    private void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }
    
    public void InitItem(string unitName)
    {
        title.text = unitName.ToUpper();
        if(APIRequest.instance.categoryListGame.data !=null)
        {
            Debug.Log("velreno test: " + APIRequest.instance.categoryListGame.data.Count);
            
            if (APIRequest.instance.categoryListGame.data.Count > 0)
            {
                this.gameObject.SetActive(true);
                
                // Loading is switched on and off within the same synchronous call, so it is never
                // drawn between the two steps.
                loading.SetActive(true);
                
                var listItem = APIRequest.instance.categoryListGame.data;
                for (int i = 0; i < listItem.Count; i++)
                {
                    GameObject itemClone = Instantiate(itemGame, scrollViewGame.content.transform);
                    var controller = itemClone.GetComponent<CategoryItemGameUnit>();
                    controller.id = listItem[i].id;
                    controller.urlImg = listItem[i].thumbnailPath;
                }
                
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListUnitGames;
                
                loading.SetActive(false);
            }
            else
            {
                ShowLoadDataFailed();
            }
        
        }
        else
        {
            ShowLoadDataFailed();
        }

    }

    private void ShowLoadDataFailed()
    {
        retry.SetActive(true);
    }

    public void OnClickRetry()
    {
        
    }

    /// <summary>
    /// Picks the state to return to: the main game view if the default list is visible in the
    /// hierarchy, otherwise the game detail list.
    /// </summary>
    public void OnClickBack()
    {
        this.gameObject.SetActive(false);
        CleanItems();
        
        if (categoryManager.listDefault.gameObject.activeInHierarchy)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
        }
        else
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListGames;
        }
    }
    
    /// <summary>
    /// Child destruction is deferred to the end of the frame. The retry object is hidden so a later
    /// successful load does not show it.
    /// </summary>
    private void CleanItems()
    {
        if (scrollViewGame.content.transform.childCount > 0)
        {
            foreach (Transform child in scrollViewGame.content.transform)
            {
                Destroy(child.gameObject);
            }
        }

        retry.SetActive(false);
    }
}
