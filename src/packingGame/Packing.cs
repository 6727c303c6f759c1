/*
 * Runs a packing minigame in which each correct box counts toward a required amount, and reaching
 * that amount triggers a victory sequence with a result popup. Init loads the level from a JSON
 * text asset and bundle assets. Start holds the conveyor still while the guiding animation plays,
 * then starts it. OnChoseCorrectBox feeds the progress bar and a per-item tally, and CloseGame
 * ends the session. A static Instance exposes the game, and the shared cancellation source stops
 * the guiding animation when the game is closed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace packingGame
{
    public class Packing : ILorrorixGame
    {
        #region variable
        /// <summary>
        /// Set once the needed amount is reached; later correct boxes are ignored, and CloseGame
        /// reports completion instead of a quit.
        /// </summary>
        [HideInInspector]
        public bool m_bIsGameDone = false;
        [HideInInspector]
        public bool m_bIsStartgame = false;
        /// <summary>
        /// 0 while the guiding animation plays and 3 afterwards; passed to the conveyor's slider.
        /// </summary>
        [HideInInspector]
        public float conveyerSpeed;
        [HideInInspector]
        public float itemSpawnDelay;
        /// <summary>
        /// Default target of 20, replaced by the level's _amountRequired when LoadConfigByLevel
        /// runs.
        /// </summary>
        private int m_iNeededAmount = 20;
        private ParticleSystem m_victoryEffect;
        [HideInInspector]
        public float m_fMidScreenX;
        private int m_iCollectedAmount;
        [HideInInspector]
        public GameObject screenEdgeLeft;
        [HideInInspector]
        public GameObject screenEdgeRight;
        [HideInInspector]
        public GameObject m_resultPopup;
        private ProgressBar m_progressBar;
        /// <summary>
        /// Number of correct boxes per item name.
        /// </summary>
        [HideInInspector]
        public Dictionary<string, int> listItemCollected;

        /// <summary>
        /// Set by the first Awake; a later instance destroys its own component.
        /// </summary>
        public static Packing Instance { get; private set; }
        private Conveyor conveyor;

        [HideInInspector]
        public CancellationTokenSource m_cancellationTokenSource;
        [HideInInspector]
        public bool m_bIsUseAssetsBunlde = false;
        [SerializeField]
        private TextAsset _configFile;
        [HideInInspector]
        public PackingGameConfig _configData;
        [SerializeField]
        public List<PackingItem> m_packingItemList;
        #endregion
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

            screenEdgeLeft = transform.Find("ScreenLeftEdge").gameObject;
            screenEdgeRight = transform.Find("ScreenRightEdge").gameObject;

            m_resultPopup = transform.Find("ResultPopup").gameObject;
            m_resultPopup.SetActive(false);

            // Both edge positions go through ScreenToWorldPoint before their x distance is halved.
            m_fMidScreenX = (Camera.main.ScreenToWorldPoint(screenEdgeRight.transform.position).x -
                             Camera.main.ScreenToWorldPoint(screenEdgeLeft.transform.position).x)
                            / 2.0f;
            m_victoryEffect = GetComponent<ParticleSystem>();
            m_victoryEffect.Stop();
            itemSpawnDelay = 2f;
            m_iCollectedAmount = 0;

            if (!m_bIsUseAssetsBunlde)
            {
                m_iNeededAmount = 20;
            }

            // Reuses an existing dictionary if one was assigned, otherwise creates a new one, so
            // the tally starts empty either way.
            if (listItemCollected != null)
            {
                listItemCollected.Clear();
            }
            else
            {
                listItemCollected = new Dictionary<string, int>();
            }

            m_cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// async void: runs up to the first await and resumes after the guiding animation; the
        /// progress bar's maximum is set only once play starts.
        /// </summary>
        private async void Start()
        {
            m_bIsStartgame = false;
            m_iCollectedAmount = 0;
            conveyor = GetComponentInChildren<Conveyor>();
            conveyerSpeed = 0;
            conveyor.SetSliderSpeed(conveyerSpeed);
            m_progressBar = GetComponentInChildren<ProgressBar>();
            m_progressBar.SetVaLue(0);
            //Guiding Animation
            await PlayGuidingAnimation(m_cancellationTokenSource.Token);
            conveyerSpeed = 3f;
            conveyor.SetSliderSpeed(conveyerSpeed);
            m_bIsStartgame = true;
            m_progressBar.SetMaxValue(m_iNeededAmount);
        }

        /// <summary>
        /// Sets the tracking id before base initialization, then loads the config and bundle assets
        /// for the level before StartPlay.
        /// </summary>
        protected override async UniTask Init(int level)
        {
            _trackingGameId = "sm_Packing";
            await base.Init(level);
            m_bIsUseAssetsBunlde = false;
            InitByBundle(level);
            StartPlay();
        }

        private void InitByBundle(int level)
        {
            m_bIsUseAssetsBunlde = true;
            string json = _configFile.text;
            _configData = JsonUtility.FromJson<PackingGameConfig>(json);
            LoadConfigByLevel(level);
        }

        private void LoadConfigByLevel(int level)
        {
            // A level with no exact match falls back to the first entry, so _levelConfig must hold
            // at least one level.
            PackingLevelConfig levelConfig = _configData._levelConfig.Find(levelConfig => levelConfig._level == level);
            if (levelConfig == null)
            {
                levelConfig = _configData._levelConfig[0];
            }

            m_iNeededAmount = levelConfig._amountRequired;
            m_packingItemList.Clear();
            foreach (string itemName in levelConfig._itemList)
            {
                // Every name in the level's item list must exist in _listItem; its sprite and
                // audio paths are loaded from _bundleData.
                PackingItemConfig itemConfig = _configData._listItem.Find(itemConfig => itemConfig._itemName == itemName);
                PackingItem item = new PackingItem();
                item.m_itemName = itemName;
                item.m_itemSripte = _bundleData.LoadAsset<Sprite>(itemConfig._itemSriptePath);
                item.m_itemHolderSripte = _bundleData.LoadAsset<Sprite>(itemConfig._itemHolderSriptePath);
                item.m_audioClip = _bundleData.LoadAsset<AudioClip>(itemConfig._audioPath);
                m_packingItemList.Add(item);
            }
        }

        private void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so GameDone or QuitGame still runs after
        /// it is called here.
        /// </summary>
        public async void CloseGame()
        {
            m_cancellationTokenSource.Cancel();
            await PlayQuitGameSound();
            FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);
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

        private async UniTask PlayQuitGameSound()
        {
            AudioManager.Instance.Play("clickOnX");
            // Converts the clip length from seconds to milliseconds.
            await UniTask.Delay((int)(1000 * AudioManager.Instance.GetSoundLength("clickOnX")));
        }

        /// <summary>
        /// Example: with 20 needed, the 20th call sets the done flag, pauses the conveyor sound and
        /// starts the victory sequence; any later call returns at once.
        /// </summary>
        public void OnChoseCorrectBox(string itemName)
        {
            if (m_bIsGameDone)
            {
                return;
            }

            m_iCollectedAmount += 1;
            m_progressBar.SetVaLue(m_iCollectedAmount);
            AddItemCollectedToList(itemName);
            PlayProgressBarIncreaseAnimation();
            if (m_iCollectedAmount >= m_iNeededAmount)
            {
                m_bIsGameDone = true;
                AudioManager.Instance.Pause("conveyorsoundeffect");
                PlayVictorySoundAndShowResultPopup();
                m_victoryEffect.Play();
            }
        }

        private async void PlayVictorySoundAndShowResultPopup()
        {
            // Waits for the congrat sound's length plus 1.5 s; a 2 s sound gives 3500 ms.
            await UniTask.Delay((int)(AudioManager.Instance.PlayCongratSound() * 1000) + 1500);
            AudioManager.Instance.Play("victory");
            await UniTask.Delay((int)(AudioManager.Instance.GetSoundLength("victory") * 1000 + 1000));
            // Unity's overloaded equality makes a destroyed object compare equal to null, so the
            // popup is skipped if CloseGame destroyed the game during the waits.
            if (this == null)
            {
                return;
            }

            ShowResultPopup();
        }

        /// <summary>
        /// Hides the progress bar and fills the popup's list of collected items.
        /// </summary>
        private void ShowResultPopup()
        {
            m_progressBar.gameObject.SetActive(false);
            m_resultPopup.SetActive(true);
            m_resultPopup.GetComponent<ResultPopup>().LoadListCollectedItems();
        }

        private void PlayProgressBarIncreaseAnimation()
        {
            m_progressBar.PlayProgressBarIncreaseAnimation();
        }

        private void AddItemCollectedToList(string itemName)
        {
            if (listItemCollected.TryGetValue(itemName, out int value))
            {
                listItemCollected[itemName]++;
            }
            else
            {
                listItemCollected.Add(itemName, 1);
            }
        }

        /// <summary>
        /// Returns at once if cancellation was already requested. Otherwise it waits for the intro
        /// sound plus 1.5 s, plays the drag instruction, and passes that sound's length to
        /// ItemController's guiding animation.
        /// </summary>
        private async UniTask PlayGuidingAnimation(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            await UniTask.Delay((int)(AudioManager.Instance.GetSoundLength("packing_area") * 1000 + 1500));
            float audioGuiding = AudioManager.Instance.GetSoundLength("drag_the_food_to_the_right_box");
            AudioManager.Instance.Play("drag_the_food_to_the_right_box");
            await ItemController.Instance.PlayGuidingAnimation(audioGuiding, cancellationToken);
        }
    }
}
