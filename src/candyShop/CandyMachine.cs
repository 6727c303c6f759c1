/*
 * Drives the candy machine's spawning animation and sound. OnSpawnCandy lifts the machine 15 local
 * units and starts a coroutine that wobbles its rotation. The wobble continues until
 * StopAnimationAndSound clears the flag, drops the machine back and pauses the sound.
 * canPlayMachineSound works as a latch, so repeated OnSpawnCandy calls start the sound only after
 * it was stopped or has finished.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace candyShop
{
    public class CandyMachine : MonoBehaviour
    {
        private float posY;
        private float posYANim;

        /// <summary>
        /// Cleared once the sound starts; set again only by StopSpawnCandySound or when
        /// CanPlayMachineSound sees the clip stopped.
        /// </summary>
        private bool canPlayMachineSound;
        private bool shouldPlayVibrate;

        private float vibrateDistance;
        private float vibrateRate;
        private void Awake()
        {
            posY = transform.localPosition.y;
            posYANim = posY + 15;

            vibrateDistance = 1.0f;
            vibrateRate = 0.05f;

        }
        public void Start()
        {
            canPlayMachineSound = true;
        }

        public void OnSpawnCandy()
        {
            shouldPlayVibrate = true;
            PlaySpawnCandyAnimation();
            if (CanPlayMachineSound())
            {
                PlaySpawnCandySound();
                canPlayMachineSound = false;
            }
        }

        private void PlaySpawnCandyAnimation()
        {
            // Each call starts another coroutine, so several wobble loops can run together until
            // the flag is cleared.
            StartCoroutine(SpawnCandyAnimation());
        }

        IEnumerator SpawnCandyAnimation()
        {
            transform.DOLocalMoveY(posYANim, 0.1f);
            // The flag is checked only once per cycle, so a loop still issues its remaining
            // rotation tweens after a stop is requested.
            while (shouldPlayVibrate)
            {
                yield return new WaitForSeconds(0.1f);
                transform.DOLocalRotate(new Vector3(transform.rotation.x, transform.rotation.y, transform.rotation.z + vibrateDistance), vibrateRate);
                yield return new WaitForSeconds(vibrateRate);
                transform.DOLocalRotate(new Vector3(transform.rotation.x, transform.rotation.y, transform.rotation.z - vibrateDistance), vibrateRate);
            }

        }
        private void PlaySpawnCandySound()
        {
            AudioManager.Instance.Play("candymachine");
        }

        private void StopSpawnCandySound()
        {
            canPlayMachineSound = true;
            AudioManager.Instance.Pause("candymachine");
        }

        public void StopAnimationAndSound()
        {
            shouldPlayVibrate = false;
            transform.DOLocalRotate(new Vector3(transform.rotation.x, transform.rotation.y, transform.rotation.z), vibrateRate);
            transform.DOLocalMoveY(posY, 0.1f);

            /// Stop sound
            StopSpawnCandySound();
        }

        private bool CanPlayMachineSound()
        {
            // A false latch turns true once IsPlaying reports the clip stopped; after the game
            // ends IsPlaying always answers false for candymachine, but Play then mutes it anyway.
            canPlayMachineSound = canPlayMachineSound || !AudioManager.Instance.IsPlaying("candymachine");
            return canPlayMachineSound;
        }

    }

}
