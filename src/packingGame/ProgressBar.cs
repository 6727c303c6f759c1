/*
 * Wraps a UI Slider as the packing progress display and plays a particle burst on each increase;
 * Packing sets the maximum to the required amount and the value to the collected count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace packingGame
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Slider progressBar;
        ParticleSystem increasePointEffect;

        private void Awake()
        {
            increasePointEffect = GetComponent<ParticleSystem>();
            increasePointEffect.Stop();
            // Swaps the particle renderer's shader for the one on the Default-Particle material in
            // Resources.
            GetComponent<ParticleSystemRenderer>().material.shader = Resources.Load<Material>("Default-Particle").shader;
        }

        public void SetMaxValue(int maxValue)
        {
            progressBar.maxValue = maxValue;
        }

        public void SetVaLue(int value)
        {
            progressBar.value = value;
        }

        public void PlayProgressBarIncreaseAnimation()
        {
            // Unity's bool conversion is false when the effect is missing or destroyed.
            if (increasePointEffect)
            {
                increasePointEffect.Play();
            }
        }
    }
}
