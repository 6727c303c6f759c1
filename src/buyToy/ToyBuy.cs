/*
 * One entry in the shopping note. It holds the sprite, display name and clip of a toy to buy, plus
 * a bought flag that ToyController reads. Start pushes the sprite and name into child UI, so
 * InitToyBuy must run before the first frame. ShowInChecklist pulses the scale up and back.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace buyToy
{
    public class ToyBuy : MonoBehaviour
    {
        private Sprite sp;
        public AudioClip sound { get; private set; }
        private bool isBought = false;
        
        public void SetSprite(Sprite sp)
        {
            this.sp = sp;
        }
        
        public void SetName(string name)
        {
            this.name = name;
        }
        
        public string GetName()
        {
            return gameObject.name;
        }
        
        public void SetBought(bool value)
        {
            isBought = value;
        }
        
        public bool IsBought()
        {
            return isBought;
        }

        void Start()
        {
            this.transform.GetComponentInChildren<Image>().sprite = sp;
            transform.Find("txt_name").GetComponent<Text>().text = name;
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void InitToyBuy(Sprite sp, AudioClip a, string name)
        {
            this.sp = sp;
            // This sets the GameObject name, which GetName returns and which ToyController matches
            // against sellers and configs.
            this.name = name;
            sound = a;
        }
        

        public void ShowInChecklist()
        {
            StartCoroutine(ScaleToyInChecklist());
        }

        private IEnumerator ScaleToyInChecklist()
        {
            // Grows to 1.2 over half a second, then returns to 1.0, a one-second pulse in all.
            transform.DOScale(1.2f, 0.5f);
            yield return new WaitForSeconds(0.5f);
            transform.DOScale(1.0f, 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
