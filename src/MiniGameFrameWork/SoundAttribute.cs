/*
 * Plays the next clip of a list through the SoundPlayer on each call, cycling through the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class SoundAttribute {
        public List<AudioClip> mListSound;
        private int mTriggerIndex = 0;
        public void DoAction () {
            mTriggerIndex = Mathf.Clamp(mTriggerIndex, 0, mListSound.Count - 1);
            //Circulator Index
            mTriggerIndex++;
            if (mTriggerIndex >= mListSound.Count) {
                mTriggerIndex = 0;
            }
            var sound = mListSound[mTriggerIndex];
            if (sound != null) {
               AudioSource source =  GameObject.Find("MiniGame").transform.Find("SoundPlayer").GetComponent<AudioSource>();
                source.PlayOneShot(sound);
            }
        }
    }
}
