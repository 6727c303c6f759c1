/*
 * Shows up to two horizontal rows of category items, paged six at a time, for one entry of the
 * fetched category data. Awake builds a fixed pool of six item objects under each row's content.
 * InitItem hides them, takes the entry's groups, and fills the first row from group 0 and the
 * second from group 1. Each fill takes a page through TakeAPageByList, which also sets that row's
 * next and previous buttons, then copies item data into the pooled CategoryItem components and
 * rebuilds the layout. The page buttons call OnClickNext_1st or OnClickNext_2nd, which empty the
 * pool and refill it with a neighbouring page.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CategoryControllerByType : MonoBehaviour
{
    /// <summary>
    /// Page size is also the pool size, so a page never holds more items than there are pooled
    /// objects.
    /// </summary>
    readonly int pageSize = 6;
    int categoryType; //1 la lessionVideo, 2 la lessionTietHoc

    /// <summary>
    /// Current page number of each row, counted from one. It is set when a page is filled and read
    /// by TakeAPageByList and the page buttons.
    /// </summary>
    int currentPage1stList = 1;
    int currentPage2ndList = 1;

    public List<ScrollRect> listChildScrollHor;
    public GameObject itemVideoAndStory;
    public GameObject contentReal1st;
    public GameObject contentReal2nd;
    public GameObject itemNext1st;
    public GameObject itemPrevious1st;
    public GameObject itemNext2nd;
    public GameObject itemPrevious2nd;

    /// <summary>
    /// Pooled item objects, created once in Awake and reused for every page; item i of a page goes
    /// to pool entry i.
    /// </summary>
    List<GameObject> itemPool1st;
    List<GameObject> itemPool2nd;

    /// <summary>
    /// Groups of the entry last passed to InitItem. The page handlers read groups 0 and 1 from it,
    /// so InitItem must have run first.
    /// </summary>
    List<CategoryTypeGroup> listTypeGroup;

    void Awake()
    {
        itemPool1st = new List<GameObject>();
        for (int i = 0; i < pageSize; i++)
        {
            GameObject itemVideo = Instantiate(itemVideoAndStory, contentReal1st.transform);
            itemPool1st.Add(itemVideo);
            itemVideo.SetActive(false);
        }

        itemPool2nd = new List<GameObject>();
        for (int i = 0; i < pageSize; i++)
        {
            GameObject itemVideo = Instantiate(itemVideoAndStory, contentReal2nd.transform);
            itemPool2nd.Add(itemVideo);
            itemVideo.SetActive(false);
        }
    }
    /// <summary>
    /// Hides every child of both rows before filling, so items left from an earlier entry don't
    /// stay visible.
    /// </summary>
    public void InitItem(int type, int index)
    {
        ClearOldItems();
        SetItemToShow(type, index);
    }

    private void SetItemToShow(int type, int index)
    {
        // Only the first two groups are shown. Rows are switched on here and off when they have nothing to show.
        listTypeGroup = APIRequest.instance.dataCategories.data[index].items;

        categoryType = type;

        // A group with no items hides its row.
        if (listTypeGroup.Count > 0 && listTypeGroup[0].items.Count > 0) 
        {
            listChildScrollHor[0].gameObject.SetActive(true);
            // The row's first child holds the title text, set from the group's name.
            listChildScrollHor[0].transform.GetChild(0).GetComponent<TMP_Text>().text = listTypeGroup[0].categoryName;

            // Every fill from InitItem starts on page 1.
            Set1stListItemsToShow(listTypeGroup[0], 1);
        }
        else
        {
            listChildScrollHor[0].gameObject.SetActive(false);
            itemNext1st.SetActive(false);
            itemPrevious1st.SetActive(false);
        }

        if (listTypeGroup.Count > 1 && listTypeGroup[1].items.Count > 0) 
        {
            listChildScrollHor[1].gameObject.SetActive(true);
            listChildScrollHor[1].transform.GetChild(0).GetComponent<TMP_Text>().text = listTypeGroup[1].categoryName;

            Set2ndListItemsToShow(listTypeGroup[1], 1);
        }
        else
        {
            listChildScrollHor[1].gameObject.SetActive(false);
            itemNext2nd.SetActive(false);
            itemPrevious2nd.SetActive(false);
        }
    }

    private void Set1stListItemsToShow(CategoryTypeGroup group1st, int curPage1stList)
    {
        if (group1st.items.Count > 0)
        {
            // The page number is stored before TakeAPageByList, which reads it to choose the
            // slice.
            currentPage1stList = curPage1stList;
            List<CategoryChildItem> itemInPage = TakeAPageByList(0, group1st.items); 
            for (int i = 0; i < itemInPage.Count; i++)
            {
                GameObject item = itemPool1st[i];

                item.GetComponent<CategoryItem>().categoryId = group1st.categoryId;

                item.GetComponent<CategoryItem>().id = itemInPage[i].id;
                item.GetComponent<CategoryItem>().urlImg = itemInPage[i].thumbnailPath;
                item.GetComponent<CategoryItem>().itemName = itemInPage[i].name;

                item.GetComponent<CategoryItem>().ctgType = categoryType;

                item.GetComponent<CategoryItem>().ctgStatus = itemInPage[i].status;
                // Duration is copied only for type 1; for other types the pooled item keeps
                // whatever duration it last held.
                if (categoryType == 1)
                {
                    item.GetComponent<CategoryItem>().duration = itemInPage[i].duration;
                }
                item.SetActive(true);
            }
            // Rebuilding first gives the content its new size before the scroll is reset to the
            // left edge, so the new page starts from its first item.
            LayoutRebuilder.ForceRebuildLayoutImmediate(listChildScrollHor[0].content);
            listChildScrollHor[0].horizontalNormalizedPosition = 0;
        }
    }

    private void Set2ndListItemsToShow(CategoryTypeGroup group2nd, int curPage2ndList)
    {
        if (group2nd.items.Count > 0)
        {
            // Same steps as the first row, using the pool, page counter and buttons of the second
            // row.
            currentPage2ndList = curPage2ndList;
            List<CategoryChildItem> itemInPage = TakeAPageByList(1, group2nd.items);
            for (int i = 0; i < itemInPage.Count; i++)
            {
                GameObject item = itemPool2nd[i];

                item.GetComponent<CategoryItem>().categoryId = group2nd.categoryId;

                item.GetComponent<CategoryItem>().id = itemInPage[i].id;
                item.GetComponent<CategoryItem>().urlImg = itemInPage[i].thumbnailPath;
                item.GetComponent<CategoryItem>().itemName = itemInPage[i].name;

                item.GetComponent<CategoryItem>().ctgType = categoryType;

                item.GetComponent<CategoryItem>().ctgStatus = itemInPage[i].status;
                if (categoryType == 1)
                {
                    item.GetComponent<CategoryItem>().duration = itemInPage[i].duration;
                }
                item.SetActive(true);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(listChildScrollHor[1].content);
            listChildScrollHor[1].horizontalNormalizedPosition = 0;
        }
    }

    /// <summary>
    /// Returns the slice for the current page of the given row (0 first, 1 second). With 14 items,
    /// page 2 skips 6 and takes 6 (items 6 to 11), and page 3 skips 12 and takes the last 2. A page
    /// past the end returns an empty list and leaves the buttons unchanged.
    /// </summary>
    List<CategoryChildItem> TakeAPageByList(int listType, List<CategoryChildItem> inputList)
    {
        int inputListCount = inputList.Count;
        int currentPage = (listType == 0) ? currentPage1stList : currentPage2ndList;
        int skipNumber = pageSize * (currentPage-1);
        if (skipNumber < inputListCount)
        {
            SetStatusNextPrevButton(listType, inputList);
            return inputList.Skip(skipNumber).Take(pageSize).ToList();
        }else{ 
            return new List<CategoryChildItem>(); 
        }
    }
    private void SetStatusNextPrevButton(int listType, List<CategoryChildItem> inputList)
    {
        // For example, 14 items give ceil(14/6) = 3 pages. Page 1 shows only next, page 3 only
        // previous, and page 2 both; 6 items or fewer make one page and hide both buttons.
        int maxPage = Mathf.CeilToInt(((float)inputList.Count / pageSize));

        if (listType == 0)
        {
            if (maxPage > 1)
            {
                if (currentPage1stList == 1)
                {
                    itemNext1st.SetActive(true);
                    itemPrevious1st.SetActive(false);
                }
                else if (currentPage1stList == maxPage)
                {
                    itemNext1st.SetActive(false);
                    itemPrevious1st.SetActive(true);
                }
                else
                {
                    itemNext1st.SetActive(true);
                    itemPrevious1st.SetActive(true);
                }
            }
            else
            {
                itemNext1st.SetActive(false);
                itemPrevious1st.SetActive(false);
            }
        }
        else
        {
            if (maxPage > 1)
            {
                if (currentPage2ndList == 1)
                {
                    itemNext2nd.SetActive(true);
                    itemPrevious2nd.SetActive(false);
                }
                else if (currentPage2ndList == maxPage)
                {
                    itemNext2nd.SetActive(false);
                    itemPrevious2nd.SetActive(true);
                }
                else
                {
                    itemNext2nd.SetActive(true);
                    itemPrevious2nd.SetActive(true);
                }
            }
            else
            {
                itemNext2nd.SetActive(false);
                itemPrevious2nd.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Hides all children of both contents, which are the pooled items, without destroying them.
    /// </summary>
    private void ClearOldItems()
    {
        if (contentReal1st.transform.childCount > 0)
        {
            foreach (Transform child in contentReal1st.transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        if (contentReal2nd.transform.childCount > 0)
        {
            foreach (Transform child in contentReal2nd.transform)
            {
                child.gameObject.SetActive(false);
            }
        }       
    }
    private void Clear1stPool()
    {
        foreach (GameObject item in itemPool1st)
            item.SetActive(false);
    }
    private void Clear2ndPool()
    {
        foreach (GameObject item in itemPool2nd)
            item.SetActive(false);
    }
    /// <summary>
    /// Walks the items of every row, hidden ones included, and calls ChangeSpriteStatus on each
    /// whose id is not -1 and is listed in CategoryPointData.idStepCompleted.
    /// </summary>
    public void SetItemStatusInLocal()
    {
        foreach (ScrollRect rect in listChildScrollHor)
        {
            if (rect.content.childCount > 0)
            {
                foreach (Transform child in rect.content.transform)
                {
                    int idStep = child.GetComponent<CategoryItem>().id;
                    if (idStep != -1)
                    {
                        if (CategoryPointData.idStepCompleted.Exists(x => x == idStep))
                        {
                            child.GetComponent<CategoryItem>().ChangeSpriteStatus();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Empties the pool first so a shorter last page doesn't leave items from the previous page
    /// visible. It then fills the page one after or one before the current one.
    /// </summary>
    public void OnClickNext_1st(bool isNext)
    {
        Clear1stPool();
        if (isNext)
        {
            Set1stListItemsToShow(listTypeGroup[0], currentPage1stList + 1);
        }
        else
        {
            Set1stListItemsToShow(listTypeGroup[0], currentPage1stList - 1);
        }
    }
    /// <summary>
    /// Same paging for the second row.
    /// </summary>
    public void OnClickNext_2nd(bool isNext)
    {
        Clear2ndPool();
        if (isNext)
        {
            Set2ndListItemsToShow(listTypeGroup[1], currentPage2ndList + 1);
        }
        else
        {
            Set2ndListItemsToShow(listTypeGroup[1], currentPage2ndList - 1);
        }
    }
    #region Button Handler
    /// <summary>
    /// Hides the whole panel; the pooled items stay in place for the next InitItem.
    /// </summary>
    public void OnClickBackBtn()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
