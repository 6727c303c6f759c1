/*
 * Plays named sounds for the delivery game through one singleton. Awake gives each configured
 * Sound its own AudioSource on this object, and Play, Pause, IsPlaying and GetSoundLength look
 * sounds up by name. Once Delivery.Instance reports the game done, Play skips listed sounds and
 * IsPlaying reports false for anything other than the background music and victory sounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace deliveryGame
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance { get; private set; }

        /// <summary>
        /// Each entry's name is the key used by every lookup; when names repeat, the first match
        /// wins.
        /// </summary>
        [SerializeField] public List<Sound> sounds;

        /// <summary>
        /// Sound names from which PlayCongratSound picks at random; each needs a matching entry in
        /// sounds to be heard.
        /// </summary>
        private List<string> congrats = new List<string> {
                                                "congratulations",
                                                "cool",
                                                "excellent",
                                                "goodjob",
                                                "hurray",
                                                "super_duper",
                                                "thats_the_best",
                                                "you_did_it",
                                                "you_havent_missed"};

        private List<string> cantPlayWhenGameDoneSounds = new List<string>();
        /// <summary>
        /// Name of the last congratulation picked, so its length can be queried after it starts.
        /// </summary>
        private string m_congratsSound;

        private void Start()
        {
            // Runs after Awake, so the background music already has its AudioSource.
            Play("backgroundmusic");
        }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }

            foreach (Sound sound in sounds)
            {
                // One AudioSource per sound lets several sounds play and be paused at the same
                // time.
                sound.audioSource = gameObject.AddComponent<AudioSource>();
                sound.audioSource.clip = sound.audioClip;
                sound.audioSource.loop = sound.loop;
            }
        }

        /// <summary>
        /// Picks one of the nine names uniformly and remembers it before playing.
        /// </summary>
        public void PlayCongratSound()
        {
            int i = UnityEngine.Random.Range(0, congrats.Count);
            m_congratsSound = congrats[i];
            Play(m_congratsSound);
        }

        /// <summary>
        /// Before any congratulation has played, no name matches, so the result is 0 and a log
        /// line.
        /// </summary>
        public float GetCongratsSoundLength()
        {
            return GetSoundLength(m_congratsSound);
        }

        public void Play(string soundName)
        {
            // Sound requests are filtered by name once the game is done.
            if (Delivery.Instance.m_bIsGameDone && CantPlaySoundWhenGameDone(soundName))
            {
                return;
            }

            Sound sound = GetSoundByName(soundName);
            // Unknown names are ignored silently, unlike Pause and GetSoundLength, which log.
            if (sound == null || sound.audioSource == null)
            {
                return;
            }
            sound.audioSource.Play();
        }

        public Sound GetSoundByName(string soundName)
        {
            // Returns null when no sound has that name.
            return sounds.Find(sound => sound.name == soundName);
        }
       
        private bool CantPlaySoundWhenGameDone(string soundName)
        {
            foreach (string name in cantPlayWhenGameDoneSounds)
            {
                if (name == soundName)
                {
                    return true;
                }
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

            // After the game is done, only backgroundmusic and victory report their real state;
            // every other sound reports false.
            if (Delivery.Instance.m_bIsGameDone)
            {
                if (soundName != "backgroundmusic" && soundName != "victory")
                {
                    return false;
                }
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
            sound.audioSource.Pause();
        }

        public float GetSoundLength(string soundName)
        {
            Sound sound = GetSoundByName(soundName);
            if (sound == null || sound.audioSource == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return 0;
            }

            // The length comes from the clip assigned in Awake.
            return sound.audioSource.clip.length;
        }
    }

    [Serializable]
    public class Sound
    {
        /// <summary>
        /// Filled in by AudioManager.Awake rather than in the inspector.
        /// </summary>
        [HideInInspector] public AudioSource audioSource;

        public bool loop;
        public string name;
        public AudioClip audioClip;
    }
}
