using UnityEngine;

namespace RacingGame
{
    /// <summary>
    /// The racing game's own sounds: background music on one source, every effect and voice as a
    /// one-shot on the other, so overlapping effects (the fireworks) all play.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public AudioSource mBgSource;
        public AudioSource mFxSource;

        [Header("Clips")]
        public AudioClip mBgMusic;
        public AudioClip mQuestionVoice;
        public AudioClip mDirtDrip;
        public AudioClip mOilColision;
        public AudioClip mRockColision;
        public AudioClip mEndgameSound;
        public AudioClip mFireWork;

        public void PlaySound(AudioClip clip)
        {
            if (clip == null)
                return;
            mFxSource.PlayOneShot(clip);
        }

        public void PlayBgMusic()
        {
            mBgSource.clip = mBgMusic;
            mBgSource.loop = true;
            mBgSource.Play();
        }
    }
}
