/*
 * One entry in the result list: it shows an item's sprite and name and, on request, pulses its
 * scale and plays the sound named after the item.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace candyShop
{
    public class ItemCollected : MonoBehaviour
    {
        private string itemColor;
        private float animationDuration = 0.6f;

        public void SetInfo(string color, int amount)
        {
            itemColor = color;
            foreach (Transform child in transform)
            {
                if (child.name == "ItemImg")
                {
                    child.GetComponent<Image>().sprite = CandyShop.Instance.GetItemSpriteByName(color);
                }
                else if (child.name == "ItemName")
                {
                    child.GetComponent<Text>().text = color;
                }
            }
        }

        public float PlaySoundAndAnimation()
        {
            StartCoroutine(PlayAnimation());
            AudioManager.Instance.Play(itemColor);
            float soundDuration = AudioManager.Instance.GetSoundLength(itemColor);
            // Returns the longer of the 0.6 s pulse and the sound; a 1.2 s sound returns 1.2.
            return animationDuration > soundDuration ? animationDuration : soundDuration;
        }

        IEnumerator PlayAnimation()
        {
            // Scales up to 1.1 over half the duration, then back to 1.0 over the other half.
            this.transform.DOScale(1.1f, animationDuration / 2.0f);
            yield return new WaitForSeconds(animationDuration / 2.0f);
            this.transform.DOScale(1.0f, animationDuration / 2.0f);
        }
    }
}
