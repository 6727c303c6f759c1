/*
 * Fades a hint graphic in or out by changing its CanvasGroup alpha each frame.
 */
using UnityEngine;

namespace candyShop
{
    public class GuidingHand : MonoBehaviour
    {
        private CanvasGroup canvasGroup;

        private bool fadeIn;
        private bool fadeOut;

        void Awake()
        {
            this.canvasGroup = GetComponent<CanvasGroup>();
            this.fadeIn = false;
            this.fadeOut = false;
        }

        void Start()
        {
            Hide();
        }

        // Update is called once per frame
        void Update()
        {
            // Alpha changes by Time.deltaTime, so a full fade from 0 to 1 takes about one second;
            // each flag clears itself when its limit is reached.
            if (fadeIn && this.canvasGroup.alpha < 1.0f)
            {
                this.canvasGroup.alpha += Time.deltaTime;
                if (this.canvasGroup.alpha >= 1.0f)
                {
                    this.fadeIn = false;
                }
            }

            if (fadeOut && this.canvasGroup.alpha >= 0.0f)
            {
                this.canvasGroup.alpha -= Time.deltaTime;
                if (this.canvasGroup.alpha <= 0.0f)
                {
                    this.fadeOut = false;
                }
            }
        }

        public void Hide()
        {
            this.canvasGroup.alpha = 0.0f;
        }

        /// <summary>
        /// FadeIn and FadeOut each cancel the other, so only the latest request drives the alpha.
        /// </summary>
        public void FadeIn()
        {
            this.fadeIn = true;
            this.fadeOut = false;
        }

        public void FadeOut()
        {
            this.fadeOut = true;
            this.fadeIn = false;
        }
    }
}
