/*
 * Plays the packing game's sounds by name. Start adds one entry per packing item to the inspector
 * list, gives every entry its own AudioSource on this GameObject, and starts the background music
 * and conveyor loop. Other scripts then call Play, Pause, IsPlaying and GetSoundLength through the
 * Instance singleton. Once Packing reports the game done, the conveyor and correct/incorrect
 * sounds are refused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace packingGame
{
    /// <summary>
    /// Name-keyed sound entry; audioSource is assigned in AudioManager.Start, not in the inspector.
    /// </summary>
    [System.Serializable]
    public class Sound
    {

        [HideInInspector]
        public AudioSource audioSource;

        public bool loop;
        public string name;
        public AudioClip audioClip;

    }

    public class AudioManager : MonoBehaviour
    {
        [SerializeField] private List<Sound> sounds;
        /// <summary>
        /// Each congratulation name must match a Sound entry; a name with no match plays nothing
        /// and reports length 0.
        /// </summary>
        List<string> congrats = new List<string> { "congratulations", "cool", "excellent",
                "goodjob", "hurray", "super_duper", "thats_the_best", "you_did_it", "you_havent_missed" };

        private List<string> cantPlayWhenGameDoneSounds = new List<string> { "conveyorsoundeffect", "correct", "incorrect" };
        private List<string> itemSoundList = new List<string> { "cheese", "sausage" };

        #region Singleton
        public static AudioManager Instance { get; private set; }

        private void Start()
        {
            // Packing.Instance must already exist when this Start runs, and the entries added here
            // keep loop at false.
            foreach (PackingItem packingItem in Packing.Instance.m_packingItemList)
            {
                Sound sound = new Sound();

                sound.name = packingItem.m_itemName;
                sound.audioClip = packingItem.m_audioClip;
                sounds.Add(sound);
            }

            foreach (Sound s in sounds)
            {
                s.audioSource = gameObject.AddComponent<AudioSource>();
                s.audioSource.clip = s.audioClip;
                s.audioSource.loop = s.loop;
            }

            Play("backgroundmusic");
            Play("conveyorsoundeffect");
        }

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                // Only this component is destroyed, not its GameObject, and Instance keeps
                // pointing to the first one.
                Destroy(this);
            }
            else
                Instance = this;
        }
        #endregion Singleton

        public float PlayCongratSound()
        {
            // The int overload of Random.Range excludes the maximum, so with nine names the index
            // runs from 0 to 8.
            int index = Random.Range(0, congrats.Count);
            string congratsSoundName = congrats[index];
            Play(congratsSoundName);

            return GetSoundLength(congratsSoundName);
        }

        public void Play(string soundName)
        {
            if (Packing.Instance.m_bIsGameDone && CantPlaySoundWhenGameDone(soundName)) return;

            Sound s = GetSoundByName(soundName);
            if (s == null || s.audioSource == null) return;
            s.audioSource.Play();
        }

        public Sound GetSoundByName(string soundName)
        {
            // With duplicate names the first matching entry wins; the result is null when none
            // matches.
            return sounds.Find(sound => sound.name == soundName);
        }

        private bool CantPlaySoundWhenGameDone(string soundName)
        {
            foreach (string str in cantPlayWhenGameDoneSounds)
            {
                if (str == soundName) return true;
            }

            return false;
        }

        public bool IsPlaying(string soundName)
        {
            Sound s = GetSoundByName(soundName);
            if (s == null || s.audioSource == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return false;
            }

            if (Packing.Instance.m_bIsGameDone)
            {
                // After the game is done, only backgroundmusic and victory can report that they
                // are playing.
                if (soundName != "backgroundmusic" && soundName != "victory") return false;
            }

            return s.audioSource.isPlaying;
        }

        public void Pause(string soundName)
        {
            Sound s = GetSoundByName(soundName);
            if (s == null || s.audioSource == null) return;
            s.audioSource.Pause();
        }

        public float GetSoundLength(string soundName)
        {
            Sound s = GetSoundByName(soundName);
            // Returns the clip length in seconds, or 0 when the sound, its source or its clip is
            // missing.
            if (s == null || s.audioSource == null || s.audioSource.clip == null) return 0;

            return s.audioSource.clip.length;
        }
    }
}
