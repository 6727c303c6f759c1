using System.Collections.Generic;
using UnityEngine;

public class Cart : MonoBehaviour
{

    public void AddBoughtItem(ItemSelling item)
    {
        listItemBought.Add(item);
        // Reparented under the cart so it stays with the cart.
        item.transform.SetParent(gameObject.transform);
        // Takes the cart's sorting order so the item draws on the cart's layer.
        item.GetComponentInChildren<Canvas>().sortingOrder = GetComponentInChildren<Canvas>().sortingOrder;
    }

    private List<ItemSelling> listItemBought = new List<ItemSelling>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
