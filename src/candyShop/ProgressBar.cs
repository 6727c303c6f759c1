/*
 * Wraps the round's progress slider and a particle burst that plays on each collected candy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace candyShop
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField] private Slider progressBar;

        private ParticleSystem increasePointEffect;

        private void Awake()
        {
            this.increasePointEffect = GetComponent<ParticleSystem>();
            // Gives the particle renderer the "Default-Particle" material from Resources and stops
            // the effect so nothing plays before the first candy.
            this.GetComponent<ParticleSystemRenderer>().sharedMaterial = Resources.Load<Material>("Default-Particle");
            increasePointEffect.Stop();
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
            // Plays only if a ParticleSystem was found in Awake.
            if (this.increasePointEffect)
            {
                increasePointEffect.Play();
            }
        }
    }
}
