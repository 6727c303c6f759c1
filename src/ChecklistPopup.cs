/*
 * Fills the popup's ChecklistItem container with copies of the given entries. Each copy's ItemBuy
 * is re-initialized from its source, its background and name are shown and its check mark is
 * hidden. Nothing is loaded when the container is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChecklistPopup : MonoBehaviour
{      
   public void LoadChecklistPopup(List<GameObject> listItem)
   {
       Transform itemsObject = gameObject.transform.Find("ChecklistItem");
       if (itemsObject != null)
       {
           // Load new items.
           for (int i =0; i< listItem.Count; i++) 
           {
               // The clone carries over the source's visible check mark, which is why checkDone is
               // hidden again below. Existing children are kept, so each call appends. Every entry
               // needs children named background, checkDone and txt_name.
               GameObject item = Instantiate(listItem[i], itemsObject);           
               ItemBuy itembuy = listItem[i].GetComponent<ItemBuy>();
               
               // Instantiate data from parent.
                item.GetComponentInChildren<ItemBuy>().InitItemBuy(itembuy.GetSprite(), itembuy.sound, itembuy.GetTxtName());
                item.transform.Find("background").gameObject.SetActive(true); // Show Background
                item.transform.Find("checkDone").gameObject.SetActive(false); // Hide check image
                item.transform.Find("txt_name").gameObject.GetComponent<Text>().text = listItem[i].GetComponent<ItemBuy>().GetTxtName();
                item.transform.Find("txt_name").gameObject.SetActive(true);
           }
       }
   }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
