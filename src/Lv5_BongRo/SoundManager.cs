/*
 * Plays the game's audio over three AudioSources: background music, one-shot effects and question
 * voice. Awake adds an EventDispatcher to this object, and Start registers pause and unpause
 * listeners that pause or resume all three sources together. The question source also works as a
 * mute switch: PauSEQuestion zeroes its volume, and PlaySEQuestion ignores requests until
 * EnableVolumeQuestion restores it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Lv5_BongRo
{
    public class SoundManager : MonoBehaviour
    {
        [SerializeField] private AudioSource sourceBGM;
        [SerializeField] private AudioSource sourceSE;
        [SerializeField] private AudioSource sourceQuestion;
        [SerializeField] private AudioClip backdroundAudio;
        [SerializeField] private AudioClip starAudio;
        [SerializeField] private AudioClip correctAudio;
        [SerializeField] private AudioClip wrongAudio;
        [SerializeField] private AudioClip ballFlying;
        [SerializeField] private AudioClip basketSFXWrong;
        [SerializeField] private AudioClip basketSFXCorrect;
        [SerializeField] private AudioClip ballBounce;
        [SerializeField] private List<AudioClip> listSECorrect;
        private void Awake()
        {
            // Done in Awake, which runs before Start, where the listeners are registered.
            this.gameObject.AddComponent<EventDispatcher>();
        }

        private void Start()
        {
            this.RegisterListener(EventID.OnPause, (param) =>
            {
                PauseAll();
            });

            this.RegisterListener(EventID.OnUnPause, (param) =>
            {
                UnPauseAll();

            });
        }

        public void PlayStarAudio()
        {
            PlaySE(starAudio);
        }


        public void PlayCorrectAudio()
        {
            this.PlaySE(correctAudio);
            TaskUtil.Delay(this, () =>
            {
                PlaySE(basketSFXCorrect);
            }, 0f);
        }

        public void PlayWrongAudio()
        {
            PlaySE(basketSFXWrong);
            // The basket miss sound plays first and the wrong voice follows half a second later.
            TaskUtil.Delay(this, () =>
            {
                PlaySE(wrongAudio);
            }, 0.5f);
        }

        private void PlayBGM(AudioClip clip)
        {
            sourceBGM.volume = 1;
            sourceBGM.clip = clip;
            sourceBGM.loop = true;
            sourceBGM.Play();
        }

        public void PauseBGM()
        {
            sourceBGM.Pause();
        }

        public void PlaySE(AudioClip clip)
        {
            sourceSE.volume = 1;
            sourceSE.clip = clip;
            // PlayOneShot plays the given clip and lets effects overlap on one source; the
            // assigned clip does not change what plays.
            sourceSE.PlayOneShot(clip);
        }

        public void PlayFlyingSound()
        {
            this.PlaySE(ballFlying);
        }

        public void PlayBounceSound()
        {
            this.PlaySE(ballBounce);
        }

        public void EnableVolumeQuestion()
        {
            sourceQuestion.volume = 1;
        }

        public void PlaySEQuestion(AudioClip clip)
        {
            // A volume of exactly zero is the mute flag set by PauSEQuestion.
            if (sourceQuestion.volume == 0)
            {
                return;
            }
            sourceQuestion.volume = 1;
            sourceQuestion.clip = clip;
            // Play restarts the source, so a new question clip cuts off the one still playing.
            sourceQuestion.Play();
        }
        public void PauSEQuestion()
        {
            sourceQuestion.volume = 0;
            sourceQuestion.Pause();
        }
        public void PlaySECorrect()
        {
            // The integer Random.Range excludes its maximum, so idx runs from 0 to Count - 1; an
            // empty list would throw on indexing.
            int idx = UnityEngine.Random.Range(0, listSECorrect.Count);
            this.PlaySE(listSECorrect[idx]);
        }

        private void PauseAll()
        {
            this.sourceBGM.Pause();
            this.sourceQuestion.Pause();
            this.sourceSE.Pause();
        }

        private void UnPauseAll()
        {
            this.sourceBGM.UnPause();
            this.sourceQuestion.UnPause();
            this.sourceSE.UnPause();
        }
    }
}
