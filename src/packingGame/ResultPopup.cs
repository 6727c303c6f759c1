/*
 * Forwards the request to list collected items to the ListItemCollected component among its
 * children.
 */
using UnityEngine;

namespace packingGame
{
    public class ResultPopup : MonoBehaviour
    {
        public void LoadListCollectedItems()
        {
            GetComponentInChildren<ListItemCollected>().LoadListCollectedItems();
        }
    }
}
