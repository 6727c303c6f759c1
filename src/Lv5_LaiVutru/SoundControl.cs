/*
 * Holds the level's audio as a singleton. Every effect method routes through PlaySE on sourceSE.
 * In Start it attaches an EventDispatcher and registers for OnPause and OnUnPause, so pausing
 * stops BGM, effects and sourceManaspace together.
 */
using UnityEngine;

namespace Lv5_LaiVutru
{
    public class SoundControl : MonoBehaviour
    {
        public static SoundControl instance;

        public AudioSource sourceBGM;
        public AudioSource sourceSE;
        public AudioSource sourceManaspace;
        
        public AudioClip playerSoundMove;
        public AudioClip correctSFX;
        public AudioClip wrongSFX;
        public AudioClip victorySFX;
        
        private void Awake()
        {
            // Only the first SoundControl becomes instance; later ones still run but are never
            // reached through it.
            if (instance == null)
            {
                instance = this;
            }
        }
        
        private void Start()
        {
            //Listen to event "OnPause" and "OnUnPause"
            gameObject.AddComponent<EventDispatcher>();
            this.RegisterListener(EventID.OnPause, (param) => {
                PauseAll();
            });
            this.RegisterListener(EventID.OnUnPause, (param) => {
                UnPauseAll();
            });
        }

        private void PauseAll()
        {
            sourceBGM.Pause();
            sourceSE.Pause();
            sourceManaspace.Pause();
        }

        private void UnPauseAll()
        {
            sourceBGM.UnPause();
            sourceSE.UnPause();
            sourceManaspace.UnPause();
        }

        public void PlayVictory()
        {
            PlaySE(victorySFX);
        }

        public void PlayAudioCorrectAnswer()
        {
            PlaySE(correctSFX);
        }

        public void PlayAudioWrongAnswer()
        {
            PlaySE(wrongSFX);
        }
        public void PlayAudioMove()
        {
            PlaySE(playerSoundMove);
        }

        /// <summary>
        /// Each call replaces sourceSE's clip, so a new effect cuts off one still playing.
        /// </summary>
        void PlaySE(AudioClip clip)
        {
            sourceSE.clip = clip;
            sourceSE.Play();
        }
    }
}
