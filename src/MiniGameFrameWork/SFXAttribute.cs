/*
 * Plays a list of clips through the mini game's SoundPlayer, either all in order or as one random
 * clip that differs from the last one played. DoAction starts the playback coroutine and calls its
 * callback right away, without waiting for the sound to end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class SFXAttribute {
        public bool RandomSingleTrack;
        private int playedClip = -1;
        public delegate void FinishCallback();
        public FinishCallback mFinishCallback;
        public List<AudioClip> mListSound;
        private bool isPlaying = false;
        EduMiniGame miniGame;
        AudioSource audio;

        public void DoAction(FinishCallback cb) {
            // While a playback is running, or when there are no clips, only the callback runs.
            if (isPlaying || mListSound.Count == 0) {
                cb();
                return;
            }
            if (miniGame == null) {
                miniGame = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            }
            if (audio == null) {
                audio = miniGame.transform.Find("SoundPlayer").GetComponent<AudioSource>();
            }

            miniGame.StartCoroutine(PlaySounds());
            cb();
        }

        IEnumerator PlaySounds() {
            isPlaying = true;
            if (!RandomSingleTrack) {
                // Each clip is started and the loop then waits for its length, so the clips play
                // back to back.
                foreach (AudioClip clip in mListSound) {
                    audio.PlayOneShot(clip);
                    yield return new WaitForSeconds(clip.length);
                }
            }
            else {
                int randomTrack = 0;
                // Random.Range with ints excludes the upper bound. With 3 clips and a last index
                // of 1, it re-rolls until it gets 0 or 2; with one clip, the first pick is kept.
                do {
                    randomTrack = Random.Range(0, mListSound.Count);
                } while (mListSound.Count > 1 && randomTrack == playedClip);


                audio.PlayOneShot(mListSound[randomTrack]);
                playedClip = randomTrack;
                yield return new WaitForSeconds(mListSound[randomTrack].length);
            }

            isPlaying = false;
        }

    }
}
