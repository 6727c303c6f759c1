/*
 * Keeps one named AudioSource per sound and plays, pauses and queries them by name for the candy
 * shop game. Awake claims the static Instance. Start relies on CandyShop.Instance already
 * existing: it appends a Sound for each candy item, adds an AudioSource component to this
 * GameObject for every entry and starts the background music. Every public call resolves its name
 * through GetSoundByName. Once CandyShop reports the game done, Play mutes a fixed set of effect
 * names, and IsPlaying answers false for everything except background music and victory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace candyShop
{
    [Serializable]
    public class Sound
    {
        /// <summary>
        /// Null until Start adds the component; Play, IsPlaying and Pause return early while it is
        /// null.
        /// </summary>
        [HideInInspector]
        public AudioSource audioSource;
        /// <summary>
        /// Copied to the AudioSource once in Start, so later changes do not reach the source.
        /// </summary>
        public bool loop = false;
        public string name;
        public AudioClip audioClip;

    }
    public class AudioManager : MonoBehaviour
    {
        #region Singleton
        public static AudioManager Instance { get; private set; }

        #endregion
        [SerializeField]
        private List<Sound> sounds;

        /// <summary>
        /// PlayCongratSound picks one of these with equal chance; a name missing from sounds makes
        /// Play silent and its length 0.
        /// </summary>
        private List<string> congrats = new()
        {
            "congratulations",
            "cool",
            "excellent",
            "goodjob",
            "hurray",
            "super_duper",
            "thats_the_best",
            "you_did_it",
            "you_havent_missed",
        };
        /// <summary>
        /// Play returns without playing any of these names while CandyShop reports the game done.
        /// </summary>
        private List<string> cantPlayWhenGameDoneSounds = new()
        {
            "candyHitCup",
            "candyHitSlider",
            "candymachine",
            "clickButtonCandy"
        };
        private List<string> itemSoundList = new()
        {
            "blue",
            "green",
            "orange",
            "purple",
            "red",
            "yellow"
        };
        private void Start()
        {
            // Candy sounds are appended after the inspector entries, and Find returns the first
            // match, so an inspector entry with the same name wins.
            foreach (CandyItem candyItem in CandyShop.Instance.m_candyItemList)
            {
                Sound sound = new();
                sound.name = candyItem.m_itemName;
                sound.audioClip = candyItem.m_audioClip;
                sounds.Add(sound);
            }

            foreach (Sound sound in sounds)
            {
                sound.audioSource = gameObject.AddComponent<AudioSource>();
                sound.audioSource.clip = sound.audioClip;
                sound.audioSource.loop = sound.loop;
            }
            // Runs only after every Sound has its AudioSource; earlier, Play would find a null
            // source and return silently.
            Play("backgroundmusic");
        }
        private void Awake()
        {
            // Destroy(this) removes only this duplicate component and leaves its GameObject in
            // place.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
                return;
            }
            Instance = this;
        }

        public float PlayCongratSound()
        {
            // The int overload excludes the upper bound, so with nine names the index is 0 to 8.
            int index = UnityEngine.Random.Range(0, congrats.Count);
            string sound = congrats[index];
            Play(sound);
            // The clip length in seconds lets the caller wait for the phrase to finish.
            return GetSoundLength(sound);
        }

        public void Play(string soundName)
        {
            if (CandyShop.Instance.m_bIsGameDone && CantPlaySoundWhenGameDone(soundName))
                return;

            Sound sound = GetSoundByName(soundName);
            if (sound == null || sound.audioSource == null)
                return;
            sound.audioSource.Play();

        }

        public Sound GetSoundByName(string soundName)
        {
            // Returns the first entry whose name matches exactly (case-sensitive), or null when
            // none does.
            return sounds.Find(sound => sound.name == soundName);
        }
        private bool CantPlaySoundWhenGameDone(string soundName)
        {
            foreach (var item in cantPlayWhenGameDoneSounds)
            {
                if (item == soundName)
                    return true;
            }
            return false;
        }

        public bool IsPlaying(string soundName)
        {
            Sound sound = GetSoundByName(soundName);
            if (sound == null || sound.audioSource == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return false;
            }
            // After the game ends, effects such as candymachine report not playing even while
            // their source still sounds.
            if (CandyShop.Instance.m_bIsGameDone)
            {
                if (soundName != "backgroundmusic" && soundName != "victory")
                    return false;
            }
            return sound.audioSource.isPlaying;
        }

        public void Pause(string soundName)
        {
            Sound sound = GetSoundByName(soundName);
            if (sound == null || sound.audioSource == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return;
            }
            // Pause keeps the playback position rather than resetting it.
            sound.audioSource.Pause();

        }

        public float GetSoundLength(string soundName)
        {
            Sound sound = GetSoundByName(soundName);
            if (sound == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return 0;
            }
           return sound.audioSource.clip.length;
        }
    }
}
