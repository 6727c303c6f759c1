/*
 * Moves scanned item objects under this popup's "ChecklistItem" child and switches them to their
 * list look: item name shown, box hidden, item image at unit scale. AddItem handles one object as
 * it arrives, and LoadChecklistPopup applies the same steps to a whole list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PaymentGame
{
    public class ChecklistPopup : MonoBehaviour
    {
        public void AddItem(GameObject itemScan)
        {
            // If the popup has no "ChecklistItem" child the call does nothing. Each added object
            // must itself have "itemName", "box" and "item" children, because Find returns null
            // otherwise.
            Transform item = transform.Find("ChecklistItem");
            if (item != null)
            {
                itemScan.transform.SetParent(item);
                itemScan.transform.Find("itemName").gameObject.SetActive(true);
                itemScan.transform.Find("box").gameObject.SetActive(false);
                itemScan.transform.Find("item").transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);
            }
        }

        public void LoadChecklistPopup(List<ItemScan> listItem)
        {
            Transform item = transform.Find("ChecklistItem");
            if (item != null)
            {
                for (int i = 0; i < listItem.Count; i++) 
                {
                    listItem[i].transform.SetParent(item);
                    listItem[i].transform.Find("itemName").gameObject.SetActive(true);
                    listItem[i].transform.Find("box").gameObject.SetActive(false);
                    listItem[i].transform.Find("item").transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);
                }
            }
        }

        private void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
        }
    }
}
