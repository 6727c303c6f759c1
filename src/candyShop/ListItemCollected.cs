/*
 * Builds the result list from CandyShop's per-item counts and plays the entries one after another
 * after a thank-you sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace candyShop
{
    public class ListItemCollected : MonoBehaviour
    {
        [SerializeField] private GameObject itemCollectedPrefab;

        private List<GameObject> listItemCollected;

        private bool canPlayNextItemAnim;
        private int index;

        void Awake()
        {
            if (listItemCollected != null)
            {
                listItemCollected.Clear();
            }
            else
            {
                listItemCollected = new List<GameObject>();
            }
        }

        public void LoadListCollectedItems()
        {
            foreach (var pair in CandyShop.Instance.listItemCollected)
            {
                // One entry per collected color, in the dictionary's enumeration order.
                GameObject itemCollected = Instantiate(itemCollectedPrefab, this.transform);
                itemCollected.GetComponent<ItemCollected>().SetInfo(pair.Key, pair.Value);
                listItemCollected.Add(itemCollected);
            }
            StartCoroutine(PlayItemsSoundAndAnimation());
        }

        System.Collections.IEnumerator PlayItemsSoundAndAnimation()
        {
            float duration = AudioManager.Instance.GetSoundLength("thank");
            AudioManager.Instance.Play("thank");
            // Each entry then gets a fixed 2 s before the next one, and "candy" plays at the end;
            // with three colors that is the thank sound plus 1 s plus 6 s.
            yield return new WaitForSeconds(duration + 1.0f); // Đợi sound chơi xong
            
            index = 0;
            while (index < listItemCollected.Count)
            {
                duration = 2.0f;
                PlayNextItemAnim();
                yield return new WaitForSeconds(duration); // Đợi sound và animation của item tiếp theo chơi xong
            }
            AudioManager.Instance.Play("candy");
        }

        /// <summary>
        /// Plays the entry at the shared index and advances it; the coroutine's loop relies on this
        /// increment to end.
        /// </summary>
        public void PlayNextItemAnim()
        {
            listItemCollected[index].GetComponent<ItemCollected>().PlaySoundAndAnimation();
            index++;
        }
    }
}
