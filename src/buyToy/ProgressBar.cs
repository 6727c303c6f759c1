/*
 * Shows buy progress as a filled Image and moves a particle effect along the fill. Awake reads
 * maxToyBuy from BuyToysGame.Instance and finds the particle system among the children. SetVaLue
 * sets the fill ratio and positions the effect, and PlayProgressBarIncreaseAnimation plays it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace buyToy
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Slider progressBar;
        [SerializeField]
        private Image fill;

        private int maxVal;     // Giá trị tối đa của slider

        private ParticleSystem increasePointEffect;
        private void Awake()
        {
            maxVal = BuyToysGame.Instance.maxToyBuy;
            if (increasePointEffect == null)
            {
                increasePointEffect = GetComponentInChildren<ParticleSystem>();
                increasePointEffect.GetComponent<ParticleSystemRenderer>().sharedMaterial = Resources.Load<Material>("Default-Particle");
            }
            increasePointEffect.Stop();
        }

        public void SetMaxValue(int maxValue)
        {
        }

        // Thiết lập giá trị currentValue là giá trị hiện tại của slider
        public void SetVaLue(int value)
        {
            // Casting before the division avoids integer division: value 2 of maxVal 5 gives 0.4.
            fill.fillAmount = (float) value / maxVal;
            var pos = increasePointEffect.GetComponent<RectTransform>().anchoredPosition3D;
            // The effect's x is the fill ratio times 483, so a ratio of 0.4 places it at 193.2.
            pos.x = fill.fillAmount * 483;
            increasePointEffect.GetComponent<RectTransform>().anchoredPosition3D = pos;
        }

        public void PlayProgressBarIncreaseAnimation()
        {
            if (increasePointEffect)
            {
                increasePointEffect.Play();
            }
        }
    }
}
