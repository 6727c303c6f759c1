/*
 * Tracks which item buttons are held and exposes the first held one to CandyShop each physics
 * step; it also plays an opening hint with the guiding hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace candyShop
{
    public class ControllerBoard : MonoBehaviour
    {
        private Dictionary<string, bool> buttonsState;
        private GuidingHand guidingHand;

        void Awake()
        {
            buttonsState = new Dictionary<string, bool>();
            guidingHand = GetComponentInChildren<GuidingHand>();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Children whose name contains "button_" get items in child order by index i, so there
            // must be at least as many level items as buttons, or indexing m_candyItemList throws.
            // A duplicate item name throws on Add.
            int i = 0;
            foreach (Transform child in transform)
            {
                if (child.name.Contains("button_"))
                {
                    child.GetComponent<ControlButton>().SetColorName(CandyShop.Instance.m_candyItemList[i].m_itemName);
                    child.GetComponent<ControlButton>().SetSprite(CandyShop.Instance.m_candyItemList[i].m_itemButtonSripte);
                    buttonsState.Add(CandyShop.Instance.m_candyItemList[i].m_itemName, false);
                    i++;
                }
            }

            guidingHand.Hide();
            StartCoroutine(PlayGuidingAnimationAndSound());
        }

        System.Collections.IEnumerator PlayGuidingAnimationAndSound()
        {
            // Waits for the "candy_section" sound plus 1.5 s, then fades the hand in for as long
            // as the "press_the_button" sound lasts.
            yield return new WaitForSeconds(AudioManager.Instance.GetSoundLength("candy_section") + 1.5f); // Đợi sound chơi xong
            guidingHand.FadeIn();
            AudioManager.Instance.Play("press_the_button");
            yield return new WaitForSeconds(AudioManager.Instance.GetSoundLength("press_the_button")); // Đợi sound chơi xong
            guidingHand.FadeOut();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnButtonPressed(string color)
        {
            // Presses are ignored after the round ends, so no new button becomes held.
            if (CandyShop.Instance.m_bIsGameDone)
            {
                return;
            }

            Debug.Log("OnButtonPressed: " + color);
            // Unknown colors are ignored, so buttons whose color was never assigned do nothing.
            if (buttonsState.ContainsKey(color))
            {
                buttonsState[color] = true;
                PlayButtonPressedSound();
            }
        }

        private void PlayButtonPressedSound()
        {
            AudioManager.Instance.Play("clickButtonCandy");
        }

        public void OnButtonReleased(string color)
        {
            Debug.Log("OnButtonReleased: " + color);
            if (buttonsState.ContainsKey(color))
            {
                buttonsState[color] = false;
            }
        }

        /// <summary>
        /// Returns the first held button in dictionary order, so with several held only one spawns;
        /// "" means none are held, which CandyShop checks.
        /// </summary>
        public string GetButtonPressed()
        {
            foreach (KeyValuePair<string, bool> pair in buttonsState)
            {
                if(pair.Value)
                {
                    return pair.Key;
                }
            }
            return "";
        }
    }
}
