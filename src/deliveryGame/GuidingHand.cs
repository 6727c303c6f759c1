/*
 * Fades a CanvasGroup in or out over about one second by stepping alpha with frame time. Start
 * hides it at once. FadeIn and FadeOut each set their own direction flag and clear the other, so
 * both fades never run together.
 */
using UnityEngine;

namespace deliveryGame
{
    public class GuidingHand : MonoBehaviour
    {
        #region Private Attributes

        private CanvasGroup canvasGroup;
        private bool fadeIn;
        private bool fadeOut;

        #endregion


        #region MonoBehaviour Functions
        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            fadeIn = false;
            fadeOut = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            Hide();
        }

        // Update is called once per frame
        void Update()
        {
            if(fadeIn && canvasGroup.alpha < 1)
            {
                // Alpha changes by deltaTime each frame, about 0.0167 at 60 fps, so a full fade
                // from 0 to 1 takes roughly one second.
                canvasGroup.alpha += Time.deltaTime;
                if(canvasGroup.alpha >= 1)
                {
                    fadeIn = false;
                }
            }

            // Because this tests >= 0, the flag stays set at exactly 0 until one more subtraction
            // reaches 0 or below and clears it.
            if (fadeOut && canvasGroup.alpha >= 0)
            {
                canvasGroup.alpha -= Time.deltaTime;
                if (canvasGroup.alpha <= 0)
                {
                    fadeOut = false;
                }
            }
        }

        #endregion


        #region Public Functions

        public void Hide()
        {
            canvasGroup.alpha = 0;
        }

        public void FadeIn()
        {
            fadeIn = true;
            fadeOut = false;
        }

        public void FadeOut()
        {
            fadeOut = true;
            fadeIn = false;
        }
        #endregion
    }
}
