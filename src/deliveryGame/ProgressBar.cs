/*
 * Wraps a UI Slider and a particle effect on the same object. Callers set the maximum and the
 * current value as integers and can play the effect when the score rises.
 */
using UnityEngine;
using UnityEngine.UI;

namespace deliveryGame
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField] Slider progressBar;
        ParticleSystem increasePointEffect;

        private void Awake()
        {
            // per vfx 需要渲染用的引用，因為在build版本時會找不到
            increasePointEffect = GetComponent<ParticleSystem>();
            // The renderer is given the "Default-Particle" material from Resources, and the effect
            // is stopped so it plays only when requested.
            GetComponent<ParticleSystemRenderer>().sharedMaterial = Resources.Load<Material>("Default-Particle");
            increasePointEffect.Stop();
        }



        /// <summary>
        /// 設定bar的最大值
        /// </summary>
        /// <param name="maxValue">bar的最大值</param>
        public void SetMaxValue(int maxValue)
        {
            progressBar.maxValue = maxValue;
        }


        /// <summary>
        /// 設定bar當前的value
        /// </summary>
        /// <param name="value">要設定的value</param>
        public void SetVaLue(int value)
        {
            progressBar.value = value;
        }
        
        public void PlayProgressBarIncreaseAnimation()
        {
            // The null check skips playing when no ParticleSystem was found on this object.
            if(increasePointEffect)
            {
                increasePointEffect.Play();
            }
        }

    }
}
