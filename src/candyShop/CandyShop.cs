/*
 * Runs one candy-shop round: it loads a level's required count and item list from a JSON text
 * asset, finds the child controllers, and on each physics step turns the held controller-board
 * button into a spawned ball while the cups controller keeps spawning cups. Cups report matching
 * balls through OnCandyCollected, which counts each color and advances the progress bar. Reaching
 * the required amount sets m_bIsGameDone, which stops spawning and starts the victory sound, the
 * particles and the result popup. Other components read the static Instance and its public delay,
 * speed and item-list fields, so Init has to fill them before those components use them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace candyShop
{
    /// <summary>
    /// Root of the JSON in _configFile, filled by JsonUtility, so field names must match the JSON
    /// keys exactly; _listItem holds every item definition and _levelConfig holds the per-level
    /// rules that refer to those items by name.
    /// </summary>
    [Serializable]
    public class CandyGameConfig
    {
        public string _bundlePath;
        public string _spritePath;
        public string _audioPath;
        public List<CandyItemConfig> _listItem;
        public List<CandyLevelConfig> _levelConfig;
    }

    /// <summary>
    /// One item definition from the JSON; its path fields are asset names passed to
    /// _bundleData.LoadAsset when a level uses the item.
    /// </summary>
    [Serializable]
    public class CandyItemConfig
    {
        public string _itemName;
        public string _itemSriptePath;
        public string _itemHolderSriptePath;
        public string _itemButtonSriptePath;
        public string _audioPath;
    }

    /// <summary>
    /// Runtime form of an item after its assets are loaded; m_itemName is the key that buttons,
    /// cups, balls and the collected-count dictionary all share.
    /// </summary>
    [Serializable]
    public class CandyItem
    {
        public string m_itemName;
        public Sprite m_itemSripte;
        public Sprite m_itemHolderSripte;
        public Sprite m_itemButtonSripte;
        public AudioClip m_audioClip;
    }

    /// <summary>
    /// Level rule: how many candies must land in matching cups, and which item names, in order, are
    /// used for buttons and cups.
    /// </summary>
    [Serializable]
    public class CandyLevelConfig
    {
        public int _level;
        public int _amountRequired;
        public List<string> _itemList;
    }

    public class CandyShop : ILorrorixGame
    {
        public static CandyShop Instance { get; private set; }

        [SerializeField] private TextAsset _configFile;

        [HideInInspector]
        public CandyGameConfig _configData;
        private ControllerBoard controllerBoard;
        [HideInInspector]
        public BallsController ballsController;
        private CandyMachine candyMachine;
        private CupsController cupsController;
        private ProgressBar progressBar;
        private Conveyor conveyor;

        private GameObject resultPopup;
        private ParticleSystem victoryEffect;

        /// <summary>
        /// Target taken from the level config; when amountCollected reaches it, the round ends.
        /// </summary>
        private int amountNeeded;
        private int amountCollected;

        [HideInInspector]
        public float ballSpawnDelay;

        [HideInInspector]
        public float conveyerSpeed;

        [HideInInspector]
        public float cupSpawnDelay;

        [HideInInspector]
        public bool m_bIsGameDone;

        [HideInInspector]
        public bool m_bIsUseAssetsBunlde;

        /// <summary>
        /// Count of candies collected per item name, read by the result popup to build its list.
        /// </summary>
        [HideInInspector]
        public Dictionary<string, int> listItemCollected;

        /// <summary>
        /// Items for the current level in config order; ControllerBoard assigns them to buttons by
        /// index, so the order matters.
        /// </summary>
        [SerializeField] 
        public List<CandyItem> m_candyItemList;

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }

            this.amountCollected = 0;
            victoryEffect = this.GetComponent<ParticleSystem>();
            // Reuses the dictionary if one already exists, so a re-awakened instance starts from
            // empty counts.
            if (listItemCollected != null)
            {
                listItemCollected.Clear();
            }
            else
            {
                listItemCollected = new Dictionary<string, int>();
            }
        }

        protected override void Pause()
        {
            base.Pause();
            this.PauseBackGroundMusic();
        }

        protected override void Resume()
        {
            base.Resume();
            this.ResumeBackGroundMusic();
        }

        private void ResumeBackGroundMusic()
        {
            AudioManager.Instance.Play("backgroundmusic");
        }

        private void PauseBackGroundMusic()
        {
            AudioManager.Instance.Pause("backgroundmusic");
        }

        protected override async UniTask Init(int level)
        {
            this._trackingGameId = "sm_CandyShop";
            await base.Init(level);
            m_bIsUseAssetsBunlde = false;
            // Loads the level config before the controllers are looked up, so amountNeeded and
            // m_candyItemList are ready when the progress bar and the buttons read them.
            InitByBundle(level);

            this.controllerBoard = GetComponentInChildren<ControllerBoard>();
            this.candyMachine = GetComponentInChildren<CandyMachine>();
            this.ballsController = GetComponentInChildren<BallsController>();

            this.ballSpawnDelay = 0.1f;

            this.conveyor = GetComponentInChildren<Conveyor>();

            this.conveyerSpeed = 2.0f;

            this.cupsController = GetComponentInChildren<CupsController>();

            this.cupSpawnDelay = 5f;

            this.progressBar = GetComponentInChildren<ProgressBar>();

            if (!m_bIsUseAssetsBunlde)
            {
                amountNeeded = 40;
            }
            progressBar.SetMaxValue(amountNeeded);
            progressBar.SetVaLue(0);

            this.victoryEffect.Stop();

            this.m_bIsGameDone = false;

            // Only direct children are searched, so the popup must be named exactly "ResultPopup"
            // and sit right under this object; it starts hidden.
            foreach (Transform child in this.transform)
            {
                if (child.name == "ResultPopup")
                {
                    resultPopup = child.gameObject;
                    resultPopup.SetActive(false);
                }
            }

            StartPlay();
        }

        private void InitByBundle(int level)
        {
            m_bIsUseAssetsBunlde = true;

            var jsonString = _configFile.text;
            _configData = JsonUtility.FromJson<CandyGameConfig>(jsonString);

            LoadConfigByLevel(level);
        }

        private void LoadConfigByLevel(int level = 1)
        {
            // Falls back to the first level entry when no entry matches; for example, a request
            // for level 7 when only levels 1 to 3 exist plays level 1's rules, and an empty level
            // list throws here.
            var levelConfig = _configData._levelConfig.Find(levelConfig => levelConfig._level == level);
            if (levelConfig == null)
            {
                levelConfig = _configData._levelConfig[0];
            }

            this.amountNeeded = levelConfig._amountRequired;

            m_candyItemList.Clear();
            foreach (var itemName in levelConfig._itemList)
            {
                // Every name in the level's _itemList must exist in _listItem, otherwise
                // itemConfig is null and the next asset loads throw.
                var itemConfig = _configData._listItem.Find(itemConfig => itemConfig._itemName == itemName);
                CandyItem item = new CandyItem();
                
                item.m_itemName = itemName;
                item.m_itemSripte = _bundleData.LoadAsset<Sprite>(itemConfig._itemSriptePath);
                item.m_itemHolderSripte = _bundleData.LoadAsset<Sprite>(itemConfig._itemHolderSriptePath);
                item.m_itemButtonSripte = _bundleData.LoadAsset<Sprite>(itemConfig._itemButtonSriptePath);
                item.m_audioClip = _bundleData.LoadAsset<AudioClip>(itemConfig._audioPath);

                m_candyItemList.Add(item);
            }
        }

        private async UniTask PlayQuitGameSound()
        {
            AudioManager.Instance.Play("clickOnX");
            float soundLength = AudioManager.Instance.GetSoundLength("clickOnX");
            // Waits for the length of the click sound, converted from seconds to milliseconds, so
            // CloseGame does not destroy the game before the sound has played.
            await UniTask.Delay((int)(1000 * soundLength));
        }

        System.Collections.IEnumerator PlayVictorySoundAndShowResultPopup()
        {
            // PlayCongratSound returns a duration that is awaited before the victory sound, and
            // the popup opens only once both sounds have finished.
            yield return new WaitForSeconds(AudioManager.Instance.PlayCongratSound()); // Đợi âm thanh kết thúc
            AudioManager.Instance.Play("victory");
            yield return new WaitForSeconds(AudioManager.Instance.GetSoundLength("victory"));
            ShowResultPopup();
        }

        private void ShowResultPopup()
        {
            progressBar.gameObject.SetActive(false);
            resultPopup.SetActive(true);
            resultPopup.GetComponent<ResultPopup>().LoadListCollectedItems();
        }

        /// <summary>
        /// Runs on every physics step; once the game is done, it only keeps the machine stopped, so
        /// no more balls or cups spawn.
        /// </summary>
        private void FixedUpdate()
        {
            if (m_bIsGameDone)
            {
                candyMachine.StopAnimationAndSound();
                return;
            }

            // While any button is held, a ball is requested on every step, and BallsController
            // limits the rate with ballSpawnDelay (0.1 s), while the machine animation runs; with
            // no button held, the machine stops.
            if (controllerBoard != null && controllerBoard.GetButtonPressed() != "")
            {
                ballsController.SpawnBall(controllerBoard.GetButtonPressed());
                candyMachine.OnSpawnCandy();
            }
            else
            {
                candyMachine.StopAnimationAndSound();
            }

            if (cupsController != null)
            {
                cupsController.SpawnCup();
            }
        }

        /// <summary>
        /// Ignored after the round ends, so balls landing late cannot push the count past the
        /// target. With amountNeeded 40, the 40th call sets m_bIsGameDone and starts the victory
        /// sequence exactly once.
        /// </summary>
        public void OnCandyCollected(string color)
        {
            if(m_bIsGameDone)
            {
                return;
            }

            amountCollected++;
            progressBar.SetVaLue(amountCollected);

            AddItemCollectedToList(color);
            PlayProgressBarIncreaseAnimation();

            if (amountCollected >= amountNeeded)
            {
                m_bIsGameDone = true;

                //Start playing victory sound
                this.StartCoroutine(PlayVictorySoundAndShowResultPopup());

                //Start victory effect
                this.victoryEffect.Play();
            }
        }

        /// <summary>
        /// Adds one to the count for this name, creating the entry at 1 on first sight; two red
        /// candies give "red" → 2.
        /// </summary>
        private void AddItemCollectedToList(string color)
        {
            // Kiểm tra xem màu sắc đã tồn tại trong từ điển hay chưa
            if (listItemCollected.TryGetValue(color, out int amount))
            {
                // Nếu đã tồn tại, cộng dồn số lượng vào số lượng hiện tại
                listItemCollected[color]++;
            }
            else
            {
                // Nếu chưa tồn tại, thêm một mục mới vào từ điển
                listItemCollected.Add(color, 1);
            }
        }

        private void PlayProgressBarIncreaseAnimation()
        {
            progressBar.PlayProgressBarIncreaseAnimation();
        }

        /// <summary>
        /// async void, so callers cannot await it; after the quit sound it re-enables the loader's
        /// play count and destroys this game.
        /// </summary>
        public async void CloseGame()
        {
            await PlayQuitGameSound();
            FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);
            // Destroy takes effect at the end of the frame, so GameDone or QuitGame still run on
            // this object afterwards.
            Destroy(this.gameObject);
            if (m_bIsGameDone)
            {
                GameDone();
            }
            else
            {
                QuitGame();
            }
        }

        protected override bool IsGameFinished()
        {
            return m_bIsGameDone;
        }

        /// <summary>
        /// Linear search that returns the first matching item's sprite, or null if the name is not
        /// in the current level.
        /// </summary>
        public Sprite GetItemSpriteByName(string name)
        {
            foreach(var item in m_candyItemList)
            {
                if(item.m_itemName == name)
                {
                    return item.m_itemSripte;
                }
            }
            return null;
        }
    }
}
