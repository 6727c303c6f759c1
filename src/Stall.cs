/*
 * Fills the shelf with the checklist's items plus random fillers, tracks which shelf items the
 * player selects, and hints at the next unbought item after a timeout. Start builds the shelf
 * once; Update counts down the hint timer and collects selections that ItemSelling flags on button
 * release; ResetTimeRemainHint restarts the countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Stall : MonoBehaviour
{
    private int numFloor = 3;

    [SerializeField]
    private GameObject itemSellingPrefab;
    public CheckNote checkNote;

    private List<GameObject> itemSellingList = new List<GameObject>();
    private List<ItemSelling> itemSelected;

    private float timeRemainToHint;
    private bool isShowHint;

    private bool canRunHint;

    public static Stall Instance { get; private set; }

    public void ResetTimeRemainHint()
    {
        timeRemainToHint = BuyItemsGame.Instance.HINT_TIMER;
        isShowHint = false;
        canRunHint = false;
    }

    public List<ItemSelling> GetListItemSelected()
    {
        return itemSelected;
    }

    private void ShowHint()
    {
        if (isShowHint) return;
        ItemSelling item = null;
        string name = "";
        // The first unbought entry in checklist order is hinted; its object name is a sprite name,
        // matching ItemSelling names.
        foreach(var i in checkNote.GetListBuyItems())
        {
            if(!i.GetComponent<ItemBuy>().IsBought())
            {
                name = i.gameObject.name;
                break;
            }
        }

        // Every slot with that name is hinted, so duplicates from random fillers pulse too.
        foreach (Transform t in transform)
        {
            item = t.GetComponentInChildren<ItemSelling>();
            if(item != null && item.GetName() == name)
            {
                canRunHint = true;
                item.ShowHint();
            }
        }
        
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadListItemSelling();
        itemSelected = new List<ItemSelling>();

        timeRemainToHint = BuyItemsGame.Instance.HINT_TIMER;
    }

    // Update is called once per frame
    void Update()
    {
        if(timeRemainToHint > 0)
        {
            timeRemainToHint -= Time.deltaTime;
        }
        else
        {
            // Once the timer reaches zero this runs each frame until ResetTimeRemainHint is
            // called.
            ShowHint();
        }

        foreach (Transform t in transform)
        {
            ItemSelling item = t.gameObject.GetComponentInChildren<ItemSelling>();
            if(item && item.IsSelected())
            {
                DoSelectItem(item);
                // Clearing the flag right after adding means one release adds the item once; a
                // later release adds it again, and CancelSelectItem removes one occurrence.
                item.SetSelected(false);
            }
        }

    }

    void DoSelectItem(ItemSelling obj)
    {
        itemSelected.Add(obj);
    }

    public void CancelSelectItem(ItemSelling obj)
    {
        itemSelected.Remove(obj);
    }

    void LoadListItemSelling()
    {
        // These temporary objects only carry names, which are read later in this same call, before
        // Unity carries out the deferred Destroy.
        foreach(var i in checkNote.GetListBuyItems())
        {
            GameObject item1 = new GameObject();
            item1.name = i.gameObject.name;
            itemSellingList.Add(item1);
            Destroy(item1);
        }
        // Tops the list up to rows times row size, e.g. 3 × 4 = 12 slots with 5 checklist items
        // adds 7 random ones.
        for(int i = itemSellingList.Count; i < numFloor * BuyItemsGame.Instance.maxItemSellInRow; i++)
        {
            var item = BuyItemsGame.Instance.GetRandomItemSell();
            GameObject item1 = new GameObject();
            item1.name = item.sprite.name;

            itemSellingList.Add(item1);
            Destroy(item1);
        }

        int n = itemSellingList.Count;
        // Fisher–Yates shuffle; integer Range excludes its upper bound, so n + 1 lets an element
        // stay in place.
        while(n > 1)
        {
            n--;
            int index = UnityEngine.Random.Range(0, n + 1);
            var obj = itemSellingList[index];
            itemSellingList[index] = itemSellingList[n];
            itemSellingList[n] = obj;
        }

        for (int i = 0; i < itemSellingList.Count; i++)
        {
            var nameItem = itemSellingList[i].name;
            var item = BuyItemsGame.Instance.GetSellItemConfigsList().Find(buyitem =>
            {
                return buyitem.sprite.name == nameItem;
            });

            var newItemselling = Instantiate(itemSellingPrefab, transform);
            newItemselling.GetComponentInChildren<ItemSelling>().InitItemSell(item);
        }
    }
}
