/*
 * Shows one category's games as a horizontal, paged list. Awake builds a pool of pageSize hidden
 * tiles. InitGameList stores the group and shows page 1. OnClickNext hides the pool and refills it
 * with the next or previous slice, copying each entry's fields into the tile's
 * CategoryItemGameUnit. The next/previous buttons are toggled from the page count whenever a page
 * is taken.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class CategoryGameList : MonoBehaviour
{
    public TMP_Text title;
    public GameObject itemGamePrefab, contentMain,btnNext,btnPrevious;
    /// <summary>
    /// Both the pool size and the page length, so a page can never need more tiles than exist.
    /// </summary>
    readonly int pageSize = 15;
    /// <summary>
    /// One-based page number.
    /// </summary>
    int currentPage = 1;
    GameListScrollView categoryGameController;
    public int ctgId = 0;
    CategoryTypeGroup listData;

    List<GameObject> itemPool;

    void Awake()
    {
        categoryGameController = GetComponentInParent<GameListScrollView>();
        itemPool = new List<GameObject>();
        for (int i = 0; i < pageSize; i++)
        {
            GameObject obj = Instantiate(itemGamePrefab, contentMain.transform);
            itemPool.Add(obj);
            obj.SetActive(false);
        }
    }

    public void InitGameList(CategoryTypeGroup listGames)
    {
        listData = listGames;
        SetListItemsToShow(listData, 1);
    }

    void SetListItemsToShow(CategoryTypeGroup group, int curPage1stList)
    {
        // An empty group leaves every pooled tile hidden and currentPage unchanged.
        if (group.items.Count > 0)
        {
            currentPage = curPage1stList;
            // The last page may be short: with 32 items, page 3 starts at index 30 and fills only
            // two tiles, while the rest stay hidden.
            var forDisplayList = TakeAPageByList(group.items);
            for (int i = 0; i < forDisplayList.Count; i++)
            {
                var item = itemPool[i];
                CategoryItemGameUnit cigu = item.GetComponent<CategoryItemGameUnit>();
                cigu.ctgType = forDisplayList[i].categoryType;
                cigu.id = forDisplayList[i].id;
                cigu.urlImg = forDisplayList[i].thumbnailPath;
                cigu.platform_Id = forDisplayList[i].platformId;
                cigu.SetName(forDisplayList[i].name);
                // Activating after the fields are set matters, because the tile's OnEnable loads
                // the thumbnail from the id and URL just copied.
                item.SetActive(true);
            }
            // Rebuilds the layout so the content size includes the newly shown tiles before the
            // scroll resets to the far left.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<ScrollRect>().content);
            GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
        }
    }

	List<CategoryChildItem> TakeAPageByList(List<CategoryChildItem> inputList)
	{
        int count = inputList.Count;
        // Page 2 gives startIndex 15.
        int startIndex = pageSize * (currentPage - 1);

        // A start past the end returns an empty page and leaves the buttons as they were.
        if (startIndex < count)
        {
            SetTextPagesToLabel(inputList);
            return inputList.Skip(startIndex).Take(pageSize).ToList();
        }
		else
		{
            return new List<CategoryChildItem>();
		}
	}

    void SetTextPagesToLabel(List<CategoryChildItem> inputList)
    {
        // For example, 32 items give 32/15 = 2.13, which rounds up to 3 pages.
        int totalPage = Mathf.CeilToInt((float)inputList.Count / pageSize);
        if (totalPage > 1)
        {
            if (currentPage == 1)
            {
                btnNext.SetActive(true);
                btnPrevious.SetActive(false);
            }
            else if (currentPage == totalPage)
            {
                btnNext.SetActive(false);
                btnPrevious.SetActive(true);
            }
            else
            {
                btnNext.SetActive(true);
                btnPrevious.SetActive(true);
            }
            return;
        }
        btnNext.SetActive(false);
        btnPrevious.SetActive(false);
    }
    void ClearPool()
	{
        foreach (var obj in itemPool)
		{
            obj.SetActive(false);
		}
	}
    public void OnClickNext(bool isNext)
    {
        // Hides every tile first, so tiles from a longer previous page do not stay visible.
        ClearPool();
        if (isNext)
        {
            // There is no bounds check here: an out-of-range page takes an empty slice and shows
            // no tiles.
            SetListItemsToShow(listData, currentPage + 1);
        }
        else
        {
            SetListItemsToShow(listData, currentPage - 1);
        }
    }
}
