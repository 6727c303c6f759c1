/*
 * Swaps the sprite on a UI Image and sets its tint, either at once or by fading from the current
 * color to ChangeToColor over time. The class is a plain serializable object, so the fade
 * coroutine runs on the EduMiniGame found on the object named MiniGame, which is looked up once
 * and cached in minigame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class IMGAttribute {
        public Image TargetImage;
        public Sprite ChangeToImage;
        public bool FadeEffect;
        public Color ChangeToColor = Color.white;

        public float FadingSpeed = 1.0f;

        private EduMiniGame minigame;
        public void DoAction() {
            if (TargetImage == null) return;

            if (minigame == null) {
                minigame = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            }

            TargetImage.sprite = ChangeToImage;
            if (FadeEffect) {
                minigame.StartCoroutine(Fading());
            }
            else {
                TargetImage.color = ChangeToColor;
            }
        }
        IEnumerator Fading() {
            Color currentColor = TargetImage.color;
            float step = 0;
            while (TargetImage.color != ChangeToColor) {
                // step grows by FadingSpeed per second, so at FadingSpeed 0.5 it reaches 1 after
                // about 2 seconds. Color.Lerp clamps t to 1, so the color then equals
                // ChangeToColor and the loop ends.
                step += FadingSpeed * Time.deltaTime;
                TargetImage.color = Color.Lerp(currentColor, ChangeToColor, step);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
