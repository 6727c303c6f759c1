/*
 * Plays the level's sound effects through one shared effect source, most of them after a fixed
 * delay, and answers three speech events registered at Start. Because every effect replaces the
 * source's clip, a newly started effect cuts off the one before it.
 */
using UnityEngine;
namespace Lv5_NhayBaoBo
{
    public class SoundController : MonoBehaviour
    {
        [SerializeField] private AudioSource sourceBGM;
        [SerializeField] private AudioSource sourceSE;
        [SerializeField] private AudioClip fallAudio;
        [SerializeField] private AudioClip jumpAudio;
        [SerializeField] private AudioClip jumpMudAudio;
        [SerializeField] private AudioClip victoryAudio;

        [SerializeField] private AudioClip yayAudio;
        [SerializeField] private AudioClip starAudio;
        [SerializeField] private AudioClip excellentAudio;
        [SerializeField] private AudioClip goodJobAudio;
        [SerializeField] private AudioClip repeatAudio;
        [SerializeField] private AudioClip introAudio;

        private void Start()
        {
            // The event payload is unboxed to int, so it must be a boxed int; the three handlers
            // then ignore the value.
            EventDispatcherExtensionISpeak.RegisterListener(this, EventISpeakID.OnExcellent, (param) =>
            {
                PlayExcellent((int)param);
            });

            EventDispatcherExtensionISpeak.RegisterListener(this, EventISpeakID.OnGoodjob, (param) =>
            {
                PlayGoodJob((int)param);
            });

            EventDispatcherExtensionISpeak.RegisterListener(this, EventISpeakID.OnSpeakRepeat, (param) =>
            {
                PlayRepeatAudio((int)param);
            });
        }

        private void PlayExcellent(int num)
        {
            PlaySE(excellentAudio);
        }

        private void PlayGoodJob(int num)
        {
            PlaySE(goodJobAudio);
        }

        private void PlayRepeatAudio(int num)
        {
            PlaySE(repeatAudio);
        }

        public void PlayStar()
        {
            Debug.Log("------------play star-------------");
            PlaySE(starAudio);
        }

        public void PlayIntro()
        {
            PlaySE(introAudio);
        }

        /// <summary>
        /// Player.PlayFallDown calls PlayJump first: the jump plays at 0.75 s and this fall clip
        /// replaces it at 1.5 s.
        /// </summary>
        public void PlayFall()
        {
            TaskUtil.Delay(this, () => { PlaySE(fallAudio); }, 1.5f);
        }

        public void PlayHappy()
        {
            TaskUtil.Delay(this, () => { PlaySE(yayAudio); }, 0.25f);
        }

        public void PlayJump()
        {
            TaskUtil.Delay(this, () => { PlaySE(jumpAudio); }, 0.75f);
        }

        public void PlayJumpMud()
        {
            TaskUtil.Delay(this, () => { PlaySE(jumpMudAudio); }, 0.75f);
        }

        public void PlayVictory()
        {
            TaskUtil.Delay(this, () => { PlaySE(victoryAudio); }, 0.75f);
        }

        private void PlaySE(AudioClip audioClip)
        {
            // Assigning a new clip stops whatever the source was playing.
            sourceSE.clip = audioClip;
            sourceSE.Play();
        }

        public void PlaySEOfQuestion(AudioClip titleAudio, AudioClip questionAudio)
        {
            PlaySE(titleAudio);
            // The question clip starts one second after the title clip ends: a 2.5 s title puts it
            // at 3.5 s. titleAudio must not be null, since its length is read.
            TaskUtil.Delay(this, () => { PlaySE(questionAudio); }, titleAudio.length + 1f);
        }
    }
}
