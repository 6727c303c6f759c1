/*
 * Plays the minigame's sounds through one AudioSource per named clip. The constructor fills a
 * fixed list of clip names plus two subsets: congratulation lines and machine sounds. Start loads
 * each name from Resources into a Sound, adds an AudioSource component for every Sound and starts
 * the background music. Play, Pause, IsPlaying and GetSoundLength each look up the first Sound
 * whose name matches. Play also checks BuyToysGame.Instance.IsGameDone() to mute the machine
 * subset. Awake keeps the first component as the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using buyToy;

namespace MiniGame
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Inspector-set list; Start appends one Sound per name in soundsList, so entries already
        /// here are kept and also get their own AudioSource.
        /// </summary>
        public List<Sound> sounds = null;
        /// <summary>
        /// Resource names that Start loads in this order; lookups by name return the first Sound
        /// with that name.
        /// </summary>
        private List<string> soundsList;
        public static AudioManager Instance { get; private set; }
        private List<string> congrats;
        private List<string> cantPlayWhenGameDoneSounds; 

        /// <summary>
        /// Fills the three name lists; every name in congrats and cantPlayWhenGameDoneSounds also
        /// appears in soundsList, otherwise Play would find no Sound for it and do nothing.
        /// </summary>
        public AudioManager()
        {
            var ls = new List<string>();
            ls.Add("backgroundmusic");
            ls.Add("clickOnX");
            ls.Add("thank");
            ls.Add("victory");
            ls.Add("candy_section");
            ls.Add("clickOnIcon");
            ls.Add("see_you_next_time");
            ls.Add("supermarket");
            ls.Add("delivery");
            // congrats
            ls.Add("congratulations");
            ls.Add("cool");
            ls.Add("excellent");
            ls.Add("goodjob");
            ls.Add("hurray");
            ls.Add("super_duper");
            ls.Add("thats_the_best");
            ls.Add("you_did_it");
            ls.Add("you_havent_missed");
            // candymachine
            ls.Add("blue");
            ls.Add("candyHitCup");
            ls.Add("candyHitSlider");
            ls.Add("candymachine");
            ls.Add("clickButtonCandy");
            ls.Add("green");
            ls.Add("orange");
            ls.Add("press_the_button");
            ls.Add("purple");
            ls.Add("red");
            ls.Add("yellow");
            // minigame
            ls.Add("_are_packaged");
            ls.Add("cheese");
            ls.Add("conveyorsoundeffect");
            ls.Add("correct");
            ls.Add("drag_the_food_to_the_right_box");
            ls.Add("incorrect");
            ls.Add("sausage");
            // complete
            ls.Add("motobike");
            ls.Add("lets_go");
            ls.Add("thank_you");
            ls.Add("checkout");
            ls.Add("scan_barcode");

            ls.Add("apple");
            ls.Add("banana");
            ls.Add("bread");
            ls.Add("carrot");
            ls.Add("juice");
            ls.Add("mango");
            ls.Add("milk");
            ls.Add("mushroom");
            ls.Add("onion");
            ls.Add("peach");
            ls.Add("tomato");
            ls.Add("watermelon");
            ls.Add("today_we_have_bought");
            
            soundsList = ls;
            
            // Pool for PlayCongratSound, which picks one entry at random.
            var ls1 = new List<string>();
            ls1.Add("congratulations");
            ls1.Add("cool");
            ls1.Add("excellent");
            ls1.Add("goodjob");
            ls1.Add("hurray");
            ls1.Add("super_duper");
            ls1.Add("thats_the_best");
            ls1.Add("you_did_it");
            ls1.Add("you_havent_missed");

            congrats = ls1;

            // Machine and conveyor sounds that Play refuses to start once the game is done.
            var ls2 = new List<string>();
            ls2.Add("candyHitCup");
            ls2.Add("candyHitSlider");
            ls2.Add("candymachine");
            ls2.Add("clickButtonCandy");
            ls2.Add("conveyorsoundeffect");

            cantPlayWhenGameDoneSounds = ls2;
        }

        private void Start()
        {
            // An assigned inspector list is kept; only a null list is replaced by an empty one.
            if (sounds == null)
            {
                sounds = new List<Sound>();
            }
            
            foreach (var fileName in soundsList)
            {
                var s = new Sound();
                s.name = fileName;
                // Resources.Load yields null when no clip with this name exists under a Resources
                // folder.
                s.audioClip = Resources.Load<AudioClip>(fileName);
                // Only these two names loop, at volume 0.3; every other clip plays once at full
                // volume.
                if (fileName == "backgroundmusic" || fileName == "conveyorsoundeffect")
                {
                    s.volume = 0.3f;
                    s.loop = true;
                }
                else
                {
                    s.volume = 1.0f;
                    s.loop = false;
                }
                s.pitch = 1.0f;
                sounds.Add(s);
            }
            // This second pass covers every Sound in the list, including inspector entries, and
            // gives each its own AudioSource on this GameObject so clips can overlap.
            foreach (var sound in sounds)
            {
                sound.audioSource = gameObject.AddComponent<AudioSource>();
                sound.audioSource.clip = sound.audioClip;
                sound.audioSource.volume = sound.volume;
                sound.audioSource.pitch = sound.pitch;
                sound.audioSource.loop = sound.loop;
            }
            // Background music starts only after all sources exist. Play also reads
            // BuyToysGame.Instance, which must already be set at this point.
            Play("backgroundmusic");
        }

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                // Only this component is destroyed; the existing Instance is kept.
                Destroy(this);
                return;
            }

            // Instance is set in Awake, before any Start runs, so other components can use it from
            // their Start.
            Instance = this;
        }

        public float PlayCongratSound()
        {
            // Integer Random.Range excludes the maximum, so with nine congrats the index is 0 to
            // 8.
            var index = Random.Range(0, congrats.Count);
            var soundName = congrats[index];
            Play(soundName);
            // Returns the clip length in seconds so a caller can wait for it, or 0 if the name has
            // no Sound.
            return GetSoundLength(soundName);
        }

        public void Play(string soundName)
        {
            // Listed machine sounds don't start once the game is done.
            if (BuyToysGame.Instance.IsGameDone() && CantPlaySoundWhenGameDone(soundName))
            {
                return;
            }
            else
            {
                // An unknown name is ignored silently here, while the other lookups log it.
                Sound tmp = GetSoundByName(soundName);
                if (tmp == null)
                {
                    return;
                }

                // AudioSource.Play restarts the clip from the beginning if it is already playing.
                tmp.audioSource.Play();
            }
        }

        public Sound GetSoundByName(string soundName)
        {
            // List.Find returns the first Sound with an exact, case-sensitive name match, or null.
            return sounds.Find(sound => sound.name == soundName);
        }

        private bool CantPlaySoundWhenGameDone(string soundName)
        {
            // Linear scan over the five blocked names, using ordinal string equality.
            foreach (var sound in cantPlayWhenGameDoneSounds)
            {
                if (sound == soundName)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsPlaying(string soundName)
        {
            Sound tmp = GetSoundByName(soundName);
            if (tmp == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return false;
            }

            return tmp.audioSource.isPlaying;
        }

        public void Pause(string soundName)
        {
            Sound tmp = GetSoundByName(soundName);
            if (tmp == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return;
            }

            tmp.audioSource.Pause();
        }

        public float GetSoundLength(string soundName)
        {
            Sound tmp = GetSoundByName(soundName);
            if (tmp == null)
            {
                Debug.Log("Can't find sound: " + soundName);
                return 0.0f;
            }

            return tmp.audioSource.clip.length;
        }
    }
}
