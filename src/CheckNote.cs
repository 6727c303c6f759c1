/*
 * Builds and tracks the shopping list. On Start it instantiates maxItemBuy entries from the
 * prefab, each one a random item from BuyItemsGame.Instance. SetItemBought marks an entry bought,
 * plays its animation and shows its checkDone child; a null item does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckNote : MonoBehaviour
{
    [SerializeField] private GameObject buyItemPrefab;

    public List<GameObject> GetListBuyItems()
    {
        return buyItems;
    }

    private List<GameObject> buyItems = new List<GameObject>();

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadListItemBuy();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetItemBought(GameObject item)
    {
        if (item == null)
        {
            return;
        }

        item.GetComponent<ItemBuy>().SetBought(true);
        item.GetComponent<ItemBuy>().PlayBuyCorrectItemAnimation();
        foreach (Transform child in item.transform)
        {
            if (child.gameObject.name == "checkDone")
            {
                child.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Needs BuyItemsGame.Instance set and its buy lists loaded; with maxItemBuy 10 and three
    /// configs, entries must repeat.
    /// </summary>
    void LoadListItemBuy()
    {
        for (int i = 0; i < BuyItemsGame.Instance.maxItemBuy; i++)
        {
            BuyItemConfig data = BuyItemsGame.Instance.GetRandomItemBuy();
            GameObject    item = Instantiate(buyItemPrefab, transform);
            item.GetComponentInChildren<ItemBuy>().InitItemBuy(data.sprite, data.audio, data.itemName);
            buyItems.Add(item);
        }
    }
}
