/*
 * Forwards the popup's request to the ListItemCollected in its children.
 */
using UnityEngine;

namespace candyShop
{
    public class ResultPopup : MonoBehaviour
    {
        public void LoadListCollectedItems()
        {
            GetComponentInChildren<ListItemCollected>().LoadListCollectedItems();
        }
    }
}
