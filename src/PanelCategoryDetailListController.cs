/*
 * Shows one page of category items for a chosen type. It keeps only items whose unit (or id, for
 * type 3) appears in the current level's unit points. InitItem clears old children, then
 * InstantiateListItem1 stores type, name and page, picks the common or game scroll view, filters
 * and pages the shared category data, clones one CategoryItem per entry and sets the
 * CategoryManager panel state. Paging arrows and the "n/m" label are set while a page is taken,
 * and the arrows re-enter InitItem with the page moved by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelCategoryDetailListController : MonoBehaviour
{
    public TMP_Text title;

    public ScrollRect scrollViewCommon;
    public ScrollRect scrollViewGame;
    public GameObject itemCommon;
    public GameObject itemGame;
    public GameObject contentRealCommon;
    public GameObject contentRealGame;
    
    /// <summary>
    /// Stays -1 until the first InitItem. FilterByUnitCompleted and OnClickBack branch on it, so
    /// any other value than 1–3 yields nothing and sets no state.
    /// </summary>
    private int categoryType = -1;
    private string categoryName = "";

    /// <summary>
    /// Items per page. With 45 matching items there are 3 pages, holding 20, 20 and 5 items.
    /// </summary>
    private readonly int pageSize = 20;
    /// <summary>
    /// One-based page number. Page 1 skips nothing.
    /// </summary>
    private int currentPage = 1;
    
    public GameObject itemNextCommon;
    public GameObject itemPreviousCommon;
    public GameObject itemNextGames;
    public GameObject itemPreviousGames;
    
    public TMP_Text txtPage;

    private CategoryManager categoryManager;
    private void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }
    
    /// <summary>
    /// Clears first because InstantiateListItem1 only appends clones.
    /// </summary>
    public void InitItem(int type, string name, int curPage)
    {
        CleanItems();
        InstantiateListItem1(type, name, curPage);
    }
    
    private IEnumerator InstantiateListItem(int type, string name, int curPage)
    {
        categoryType = type;
        currentPage = curPage;
        categoryName = name;
        if (!string.IsNullOrEmpty(categoryName))
        {
            title.text = categoryName;
        }
            
        
        if (type == 1 || type == 2)
        {
            scrollViewCommon.gameObject.SetActive(true);
            scrollViewCommon.content.GetComponent<ContentSizeFitter>().enabled = false;
            scrollViewGame.gameObject.SetActive(false);
        }
        else if (type == 3)
        {
            scrollViewCommon.gameObject.SetActive(false);
            scrollViewGame.gameObject.SetActive(true);
            scrollViewGame.content.GetComponent<ContentSizeFitter>().enabled = false;
        }

        var idList = FilterByUnitCompleted();
        
        List<int> idWithStatusList = new List<int>();
        idWithStatusList.Add(0);

        if (idList.Count > 3)
        {
            idWithStatusList.AddRange(GetListIndexRandom(1, idList.Count));
        }
        for (int i = 0; i < idList.Count; i++)
        {
            GameObject itemClone;
            if (type == 3)
            {
                itemClone = Instantiate(itemGame, contentRealGame.transform);
            }
            else
            {
                itemClone = Instantiate(itemCommon, contentRealCommon.transform);
            }
            
            if (idWithStatusList.IndexOf(i) != -1)
            {
                itemClone.GetComponent<CategoryItem>().isUsingPresentImage = true;
            }

            itemClone.GetComponent<CategoryItem>().id = idList[i].id;
            itemClone.GetComponent<CategoryItem>().urlImg = idList[i].thumbnailPath;
            itemClone.GetComponent<CategoryItem>().itemName = idList[i].name;
            itemClone.GetComponent<CategoryItem>().ctgType = idList[i].categoryType;
            itemClone.GetComponent<CategoryItem>().ctgStatus = idList[i].status;
            if (type == 1)
            {
                itemClone.GetComponent<CategoryItem>().duration = idList[i].duration;
            }
        }
        
        yield return new WaitForEndOfFrame();

        if (type == 1 || type == 2)
        {
            scrollViewCommon.content.GetComponent<ContentSizeFitter>().enabled = true;
        }
        else if (type == 3)
        {
            scrollViewGame.content.GetComponent<ContentSizeFitter>().enabled = true;
        }
    }
    
    /// <summary>
    /// Does nothing when the shared category data is null or empty. CleanItems has already run by
    /// then, so the list is left empty and the panel keeps its previous active state.
    /// </summary>
    private void InstantiateListItem1(int type, string name, int curPage)
    {
        if (APIRequest.instance.categoryDataList.data != null && APIRequest.instance.categoryDataList.data.Count > 0)
        {
            this.gameObject.SetActive(true);

            // These must be stored before FilterByUnitCompleted, which reads categoryType and,
            // through paging, currentPage.
            categoryType = type;
            currentPage = curPage;
            categoryName = name;
            if (!string.IsNullOrEmpty(categoryName))
            {
                title.text = categoryName;
            }
            
            // Hides the default list so this panel replaces it.
            GetComponentInParent<CategoryManager>().listDefault.gameObject.SetActive(false);

            if (type == 1 || type == 2)
            {
                scrollViewCommon.gameObject.SetActive(true);
                scrollViewGame.gameObject.SetActive(false);
            }
            else if (type == 3)
            {
                scrollViewCommon.gameObject.SetActive(false);
                scrollViewGame.gameObject.SetActive(true);
            }

            // Returns only the current page, at most pageSize items, and sets the paging arrows
            // and label as a side effect.
            var idList = FilterByUnitCompleted();
        
            // Index 0 is always marked to use the present image. With more than three items, two
            // random indices are added.
            List<int> idWithStatusList = new List<int>();
            idWithStatusList.Add(0);

            if (idList.Count > 3)
            {
                idWithStatusList.AddRange(GetListIndexRandom(1, idList.Count));
            }
            for (int i = 0; i < idList.Count; i++)
            {
                GameObject itemClone;
                if (type == 3)
                {
                    itemClone = Instantiate(itemGame, contentRealGame.transform);
                }
                else
                {
                    itemClone = Instantiate(itemCommon, contentRealCommon.transform);
                }
            
                // Marks only indices in the set built above.
                if (idWithStatusList.IndexOf(i) != -1)
                {
                    itemClone.GetComponent<CategoryItem>().isUsingPresentImage = true;
                }

                itemClone.GetComponent<CategoryItem>().id = idList[i].id;
            
                itemClone.GetComponent<CategoryItem>().urlImg = idList[i].thumbnailPath;
            
                itemClone.GetComponent<CategoryItem>().itemName = idList[i].name;
                itemClone.GetComponent<CategoryItem>().ctgType = idList[i].categoryType;
                itemClone.GetComponent<CategoryItem>().ctgStatus = idList[i].status;
                // Only videos (type 1) carry a duration.
                if (type == 1)
                {
                    itemClone.GetComponent<CategoryItem>().duration = idList[i].duration;
                }
            }

            // Forces the layout to recalculate now so the content size matches the new children in
            // this frame.
            if (type == 1 || type == 2)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(scrollViewCommon.content);
            }
            else if (type == 3)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(scrollViewGame.content);
            }

            // Records which detail list is showing so CategoryManager knows the current screen.
            if (type == 1)
            {
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListVideo;
            }
            if (type == 2)
            {
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListStory;
            }
            if (type == 3)
            {
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListGames;
            }
        }
    }
    
    /// <summary>
    /// Enumerable.Range takes a start and a count, so for min 1 and max 5 it yields 1 to 5. These
    /// are shuffled by random keys and the first two are kept.
    /// </summary>
    private List<int> GetListIndexRandom(int min, int max)
    {
        System.Random rnd = new System.Random();
        return Enumerable.Range(min, max)  // input
            // Randomize input
            .OrderBy(x => rnd.Next())
            // Take 2
            .Take(2)
            // To list
            .ToList();
    }
    
    /// <summary>
    /// The arrows are only shown when a next or previous page exists. A page beyond the data gives
    /// an empty list and leaves the labels hidden.
    /// </summary>
    public void OnClickNextDetail(bool isNext)
    {
        if (isNext)
        {
            InitItem(categoryType, categoryName, currentPage + 1);
        }
        else
        {
            InitItem(categoryType, categoryName, currentPage - 1);
        }
    }

    /// <summary>
    /// Restores the default list and sets the main-panel state matching the type that was shown.
    /// </summary>
    public void OnClickBack()
    {
        categoryManager.listDefault.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
        
        if (categoryType == 1)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainVideo;
        }
        if (categoryType == 2)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainStory;
        }
        if (categoryType == 3)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
        }
        
        // Raised after the state change so CategoryManager can refresh item status on its side.
        categoryManager._IsUpdateStatusInPanel = true;
    }
    
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old children still exist until then.
    /// Arrows and the page label are hidden here because SetTextPagesToLabel only turns them back
    /// on as needed.
    /// </summary>
    private void CleanItems()
    {
        if (contentRealCommon.transform.childCount > 0)
        {
            foreach (Transform child in contentRealCommon.transform)
            {
                Destroy(child.gameObject);
            }
        }
        itemNextCommon.SetActive(false);
        itemPreviousCommon.SetActive(false);
        
        if (contentRealGame.transform.childCount > 0)
        {
            foreach (Transform child in contentRealGame.transform)
            {
                Destroy(child.gameObject);
            }
        }
        itemNextGames.SetActive(false);
        itemPreviousGames.SetActive(false);
        
        txtPage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the unit points of the user's current level, keyed by unit id as a string. Null or
    /// empty points, or a type outside 1–3, give an empty list without touching the paging
    /// controls.
    /// </summary>
    private List<CategoryChildItem> FilterByUnitCompleted()
    {
        var userData = APIRequest.instance.profileUser.data.levelInfos[DataManager.Instance.getIdLevel().ToString()].unitPoints;
        List<CategoryChildItem> result = new List<CategoryChildItem>();
        
        if (userData != null && userData.Count > 0)
        {
            // Videos and stories match on cateUnitId; games (type 3) match on the item's own id.
            if (categoryType == 1 || categoryType == 2)
            {
                foreach (var item in APIRequest.instance.categoryDataList.data)
                {
                    if (userData.ContainsKey(item.cateUnitId.ToString()))
                    {
                        result.Add(item);
                    }
                }
                return TakeAPageByList(result);
            }
            else if (categoryType == 3)
            {
                foreach (var item in APIRequest.instance.categoryDataList.data)
                {
                    if (userData.ContainsKey(item.id.ToString()))
                    {
                        result.Add(item);
                    }
                }
                return TakeAPageByList(result);
            }
        }

        // Reached only when there are no unit points or the type is unknown.
        return result;
    }
    
    /// <summary>
    /// Skips pageSize × (currentPage − 1) items. For 45 items and page 3 it skips 40 and returns
    /// the last 5.
    /// </summary>
    private List<CategoryChildItem> TakeAPageByList(List<CategoryChildItem> inputList)
    {
        var totalItem = inputList.Count;
        int skipFromIndex = (pageSize * (currentPage - 1));
        // When the page starts past the end, including any page of an empty list, the result is
        // empty and the paging labels stay hidden.
        if (skipFromIndex < totalItem)
        {
            SetTextPagesToLabel(inputList);
            return  inputList.Skip(skipFromIndex).Take(pageSize).ToList();
        }

        return new List<CategoryChildItem>();
    }

    private void SetTextPagesToLabel(List<CategoryChildItem> inputList)
    {
        // Rounds up so a partial last page counts: 45 / 20 = 2.25 gives 3.
        var totalPages = Mathf.CeilToInt((float) inputList.Count / pageSize);
        
        if (categoryType == 3)//Games
        {
            if (totalPages > 1)
            {
                // First page shows only next, last page only previous, middle pages both. A single
                // page shows neither.
                if (currentPage == 1)
                {
                    itemNextGames.SetActive(true);
                    itemPreviousGames.SetActive(false);
                }
                else if (currentPage == totalPages)
                {
                    itemNextGames.SetActive(false);
                    itemPreviousGames.SetActive(true);
                }
                else
                {
                    itemNextGames.SetActive(true);
                    itemPreviousGames.SetActive(true);        
                }
            }
            else
            {
                itemNextGames.SetActive(false);
                itemPreviousGames.SetActive(false);
            }
        }
        else
        {
            if (totalPages > 1)
            {
                if (currentPage == 1)
                {
                    itemNextCommon.SetActive(true);
                    itemPreviousCommon.SetActive(false);
                }
                else if (currentPage == totalPages)
                {
                    itemNextCommon.SetActive(false);
                    itemPreviousCommon.SetActive(true);
                }
                else
                {
                    itemNextCommon.SetActive(true);
                    itemPreviousCommon.SetActive(true);
                }
            }
            else
            {
                itemNextCommon.SetActive(false);
                itemPreviousCommon.SetActive(false);
            }
        }
        
        // For example page 2 of 3 reads "2/3". With one page the label stays hidden from
        // CleanItems.
        if (totalPages > 1)
        {
            txtPage.gameObject.SetActive(true);
            txtPage.text = $"{currentPage}/{totalPages}";
        }
    }

    /// <summary>
    /// Only walks the common content, so game items are not updated. Items with id -1 are skipped,
    /// and any item whose id is in CategoryPointData.idStepCompleted gets its sprite changed.
    /// </summary>
    public void ChangeItemsStatusByType()
    {
        if (contentRealCommon.transform.childCount > 0)
        {
            foreach (Transform child in contentRealCommon.transform)
            {
                var idStep = child.GetComponent<CategoryItem>().id;
                if (idStep != -1 && CategoryPointData.idStepCompleted.Exists(x => x == idStep))
                {
                    child.GetComponent<CategoryItem>().ChangeSpriteStatus();
                }
            }
        }
    }
}
