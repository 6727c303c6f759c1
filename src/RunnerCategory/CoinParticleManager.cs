/*
 * Plays colliderClip when a particle hits something, then ignores further hits for timeReset
 * seconds. A burst of particles landing together therefore makes one sound instead of many.
 */
using System.Collections;
using UnityEngine;

namespace RunnerCategory
{
    public class CoinParticleManager : MonoBehaviour
    {
        [SerializeField] float timeReset = 1;
        public AudioClip colliderClip;
        public RunnerCategoryManager gm;
        bool falled = false;
        private void OnParticleCollision(GameObject other)
        {
            if (!falled)
            {
                gm.effectAudioSource.PlayOneShot(colliderClip);
                falled = true;
                StartCoroutine(ResetFall());
            }
        }

        IEnumerator ResetFall()
        {
            yield return new WaitForSeconds(timeReset);
            if (falled)
            {
                falled = false;
            }
        }
    }
}
