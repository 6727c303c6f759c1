/*
 * Builds the end-of-game list from Packing.listItemCollected, one ItemCollected row per entry. It
 * then plays a sequence: the "thank" sound, a pause of that sound's length plus one second, each
 * row's sound and pulse two seconds apart, and finally "_are_packaged".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace packingGame{
    public class ListItemCollected : MonoBehaviour
    {
        [SerializeField] GameObject itemCollectedPrefab;
        List<GameObject> listItemCollected;
        private bool canPlayNextItemAnim;

        int index;

        void Awake(){
            // Awake either creates the list or empties one that already exists.
            if(listItemCollected != null)
                listItemCollected.Clear();
            else
                listItemCollected = new List<GameObject>();
        }

        public void LoadListCollectedItems(){
            foreach (var item in Packing.Instance.listItemCollected)
            {
                GameObject gameObject = Instantiate(itemCollectedPrefab, transform);
                gameObject.GetComponent<ItemCollected>().SetInfo(item.Key, item.Value);
                listItemCollected.Add(gameObject);
            }
            StartCoroutine(PlayItemsSoundAndAnimation());
        }

        IEnumerator PlayItemsSoundAndAnimation(){
            float duration = AudioManager.Instance.GetSoundLength("thank");
            AudioManager.Instance.Play("thank");
            yield return new WaitForSeconds(duration + 1f);
            index = 0;
            // PlayNextItemAnim advances the index, so the loop ends after every row has played
            // once. The fixed 2 s step does not use the length that PlaySoundAndAnimation returns.
            while(index < listItemCollected.Count){
                duration = 2f;
                PlayNextItemAnim();
                yield return new WaitForSeconds(duration);
            }
            AudioManager.Instance.Play("_are_packaged");
            
        }

        /// <summary>
        /// Plays the row at the shared index and moves on to the next; calling it from outside the
        /// coroutine also moves that index.
        /// </summary>
        public void PlayNextItemAnim(){
            listItemCollected[index].GetComponent<ItemCollected>().PlaySoundAndAnimation();
            index++;
        }
    }

}
