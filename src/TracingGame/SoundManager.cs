/*
 * Plays the tracing game's sound effects through one AudioSource. PlayOneShot leaves
 * AudioSource.clip untouched, while PlaySound assigns the clip and plays it. StopDraw runs on
 * every left-button release and reads the assigned clip and the star timestamp to decide whether
 * to stop playback. Finish and correct sounds are delayed through Invoke by method name, so
 * renaming those private methods silences them without any compile error.
 */
using UnityEngine;

namespace TracingGame
{
    public class SoundManager : MonoBehaviour
    {
        public AudioSource AudioSource;

        [Header("Common SFX")]
        public AudioClip OpenSound;
        public AudioClip DrawingSound;
        public AudioClip FinishDrawingSound;
        public AudioClip VictorySound;
        public AudioClip CorrectSound;
        public AudioClip StarInteractionSound;

        /// <summary>
        /// Time of the last call to the private PlayOneShot, which only Star uses; isPlaying reads
        /// it.
        /// </summary>
        private float startTime;

        private void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                StopDraw();
            }
        }

        public void DoOpen()
        {
            AudioSource.PlayOneShot(OpenSound);
        }

        public void DoDraw()
        {
        }

        public void Victory()
        {
            PlaySound(VictorySound);
        }

        public void FinishDrawing()
        {
            Invoke("FinishDrawingComp", 0.01f);
        }

        void FinishDrawingComp()
        {
            AudioSource.PlayOneShot(FinishDrawingSound);
        }

        public void Correct()
        {
            Invoke("CorrectComp", 0.5f);
        }

        void CorrectComp()
        {
            AudioSource.PlayOneShot(CorrectSound);
        }

        public void Star()
        {
            PlayOneShot(StarInteractionSound, 1f);
        }

        public void StopDraw()
        {
            // Playback continues when the assigned clip is FinishDrawingSound and it is still
            // playing.
            if (AudioSource.clip == FinishDrawingSound && AudioSource.isPlaying)
                return;

            AudioSource.clip = null;

            // Playback is kept while the star one-shot may still be sounding.
            if (isPlaying(StarInteractionSound))
                return;

            AudioSource.Stop();
        }

        public void PlaySound(AudioClip clip)
        {
            AudioSource.clip = clip;
            AudioSource.Play();
        }

        void PlayOneShot(AudioClip clip, float volume)
        {
            AudioSource.PlayOneShot(clip, volume);
            startTime = Time.time;
        }

        public bool isPlaying(AudioClip clip)
        {
            // The answer is estimated from time elapsed since the last private PlayOneShot; the
            // argument supplies only its length. A 0.8 s clip started at 10.0 counts as playing
            // until 10.8.
            if (Time.time - startTime >= clip.length)
            {
                return false;
            }
            return true;
        }
    }
}
