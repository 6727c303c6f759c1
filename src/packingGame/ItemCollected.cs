/*
 * One row of the end-of-game summary. It shows an item's sprite, name and count in child UI
 * elements, and on request plays a scale pulse with the item's sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace packingGame{
    public class ItemCollected : MonoBehaviour
    {
        float animationDuration = 0.6f;
        private string itemName;

        private Image m_itemImage;
        private Text m_itemName;
        private Text m_itemCount;

        void Awake(){
            SetItemComponent();
        }

        /// <summary>
        /// Children are matched by the exact names "ItemImg", "ItemName" and "ItemAmount"; any
        /// child that is missing leaves its field null.
        /// </summary>
        private void SetItemComponent(){
            foreach (Transform child in transform)
            {
                if(child.name == "ItemImg")
                    m_itemImage = child.GetComponent<Image>();
                else if(child.name == "ItemName")
                    m_itemName = child.GetComponent<Text>();
                else if(child.name == "ItemAmount")
                    m_itemCount = child.GetComponent<Text>();
            }
        }

        public void SetInfo(string name, int amount){
            if(m_itemImage == null || m_itemName == null || m_itemCount == null) SetItemComponent();
            Sprite sprite = ItemController.Instance.GetSpriteByName(name);
            // An unknown name keeps whatever sprite the prefab already shows.
            if(sprite != null){
                m_itemImage.sprite = sprite;
            }
            
            itemName = name;
            m_itemName.text = name;
            m_itemCount.text = amount.ToString();
        }
        

        public float PlaySoundAndAnimation(){
            StartCoroutine(PlayAnimation());
            AudioManager.Instance.Play(itemName);

            float soundLength = AudioManager.Instance.GetSoundLength(itemName);
            // Returns the longer of the 0.6 s animation and the sound, e.g. a 1.2 s sound gives
            // 1.2.
            return animationDuration > soundLength ? animationDuration: soundLength;
            
        }

        IEnumerator PlayAnimation(){
            // Grows to 1.1 over half the duration (0.3 s), waits that long, then shrinks back over
            // the other half.
            this.transform.DOScale(1.1f, animationDuration/2);
            yield return new WaitForSeconds(animationDuration/2);
            this.transform.DOScale(1f, animationDuration/2);
        }
    }
}
