/*
 * Plays colliderClip when the coin particles hit something, at most once per timeReset seconds.
 * The falled flag blocks repeats until ResetFall clears it.
 */
using UnityEngine;
using System.Collections;

namespace RunnerGame
{
    public class CoinParticleManager : MonoBehaviour
    {
        [SerializeField]
        private float timeReset = 1f;

        public AudioClip colliderClip;

        public RunnerGameManager gm;

        private bool falled;
        private void OnParticleCollision(GameObject other)
        {
            if (!falled)
            {
                gm.effectAudioSource.PlayOneShot(colliderClip);
                falled = true;
                // With timeReset at 1, a burst of collisions within one second gives a single
                // sound.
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
