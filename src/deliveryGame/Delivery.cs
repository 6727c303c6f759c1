/*
 * Runs one delivery minigame as a singleton. Init parses the JSON config, picks the level's
 * delivery target and rebuilds the store, barrier, blocker, character and vehicle lists from
 * bundle assets. Start finds the child components, freezes stores and vehicles and plays the
 * intro. Player events arrive through OnPlayerMove, OnPlayerStop, OnPlayerDelivery and
 * OnPlayerDeliveringFinished, which pass them on to the background, StoreController,
 * Vehiclemanager and AudioManager. Each delivery bumps the counter and progress bar; once the
 * counter reaches the target, the game is marked done and the victory sequence plays. CloseGame
 * reports done or quit from that flag, then destroys the game object.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace deliveryGame
{
    public class Delivery : ILorrorixGame
    {
        /// <summary>
        /// Explicit values ascend from 3 to 7 in the listed order; this class never reads them
        /// itself.
        /// </summary>
        public enum SORTING_ORDER
        {
            STORE_TOP = 3,
            LANE_TOP = 4,
            LANE_MID = 5,
            LANE_BOT = 6,
            STORE_BOTTOM = 7,
        }
        
        #region Configs

        [SerializeField] public List<DeliveryCharacter> m_characterTopList = new List<DeliveryCharacter>();
        [SerializeField] public List<DeliveryCharacter> m_characterBottomList = new List<DeliveryCharacter>();
        [SerializeField] public List<DeliveryComponent> m_storeList = new List<DeliveryComponent>();
        [SerializeField] public List<DeliveryComponent> m_barrierList = new List<DeliveryComponent>();
        [SerializeField] public List<DeliveryComponent> m_blockerList = new List<DeliveryComponent>();
        [SerializeField] public List<DeliveryVehicle> m_vehicleList = new List<DeliveryVehicle>();

        /// <summary>
        /// Set true only in OnDeliverySuccess once the target is met. IsGameFinished, CloseGame and
        /// OnPlayerMove read it.
        /// </summary>
        [HideInInspector] public bool m_bIsGameDone;

        #endregion

        #region Private Attributes

        private float m_playerSpeed;
        /// <summary>
        /// Start sets this to 4.0; it is public so other code can read it.
        /// </summary>
        [HideInInspector] public float m_fVehicleSpawnDelay;
        private int m_iNeededAmount;
        private int m_iAmountDeliveried;
        private ParticleSystem m_victoryEffect;
        private ProgressBar m_progressBar;
        private GuidingHand m_guidingHand;
        private GameObject m_startBar;
        [SerializeField] private GameObject m_startBarPreFab;
        private ScrollBg m_background;
        private Store m_store;
        /// <summary>
        /// True from OnPlayerDelivery until OnPlayerDeliveringFinished. While it is set,
        /// OnPlayerHitOtherVehicle does not resume movement after its pause.
        /// </summary>
        [HideInInspector] public bool m_bIsDelivering;
        
        [SerializeField] private TextAsset _configFile;
        private DeliveryGameConfig _configData;
        /// <summary>
        /// Init sets this to false and InitByBundle sets it back to true. If it is still false when
        /// Start runs, the target is forced to 4.
        /// </summary>
        [HideInInspector] public bool m_bIsUseAssetsBunlde;
        [HideInInspector] public static Delivery Instance { get; private set; }
        
        Player m_player;
        private GameObject m_firework;
        
        #endregion

        #region Private Functions (Awake, Init, Load and Start)

        /// <summary>
        /// On a duplicate, only this component is destroyed; its game object stays alive.
        /// </summary>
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
        }

        /// <summary>
        /// The tracking id is set before base.Init, and the config load finishes before StartPlay.
        /// </summary>
        protected override async UniTask Init(int level)
        {
            _trackingGameId = "sm_Delivery";
            await base.Init(level);
            m_bIsUseAssetsBunlde = false;
            InitByBundle(level);
            StartPlay();
        }
        
        private void InitByBundle(int level)
        {
            m_bIsUseAssetsBunlde = true;
            // JsonUtility maps fields by name, so the JSON keys must match the DeliveryGameConfig
            // field names.
            string json = _configFile.text;
            this._configData = JsonUtility.FromJson<DeliveryGameConfig>(json);
            LoadConfigByLevel(level);
        }
        
        private void LoadConfigByLevel(int level)
        {
            // Takes the first entry whose _level matches; with no match it falls back to entry 0.
            // If _levelConfig is empty, that index access throws.
            var config = _configData._levelConfig.Find(levelConfig => levelConfig._level == level);
            if (config == null)
                config = _configData._levelConfig[0];
            m_iNeededAmount = config._amountRequired;

            // Each list is cleared and rebuilt from the config, so any values set in the inspector
            // are replaced. Sprites come from _bundleData by their configured path.
            m_storeList.Clear();
            foreach (var component in _configData._listStore)
            {
                DeliveryComponent comp = new DeliveryComponent();
                comp.m_componentName = component.m_componentName;
                comp.m_componentSprite = _bundleData.LoadAsset<Sprite>(component.m_componentSpritePath);
                
                m_storeList.Add(comp);
            }
            
            m_barrierList.Clear();
            foreach (var component in _configData._listBarrier)
            {
                DeliveryComponent comp = new DeliveryComponent();
                comp.m_componentName = component.m_componentName;
                comp.m_componentSprite = _bundleData.LoadAsset<Sprite>(component.m_componentSpritePath);
                
                m_barrierList.Add(comp);
            }
            
            m_blockerList.Clear();
            foreach (var component in _configData._listBlocker)
            {
                DeliveryComponent comp = new DeliveryComponent();
                comp.m_componentName = component.m_componentName;
                comp.m_componentSprite = _bundleData.LoadAsset<Sprite>(component.m_componentSpritePath);
                
                m_blockerList.Add(comp);
            }
            
            // Character entries also copy the idle and happy animation names, which
            // Customer.SetAnimationName can take.
            m_characterTopList.Clear();
            foreach (var character in _configData._listCharacterTop)
            {
                DeliveryCharacter chara = new DeliveryCharacter();
                chara.m_characterName = character.m_characterName;
                chara.m_characterIdleAnimName = character.m_characterIdleAnimName;
                chara.m_characterHappyAnimName = character.m_characterHappyAnimName;
                chara.m_characterPrefab = _bundleData.LoadAsset<GameObject>(character.m_characterPrefabPath);
                
                m_characterTopList.Add(chara);
            }
            
            m_characterBottomList.Clear();
            foreach (var character in _configData._listCharacterBottom)
            {
                DeliveryCharacter chara = new DeliveryCharacter();
                chara.m_characterName = character.m_characterName;
                chara.m_characterIdleAnimName = character.m_characterIdleAnimName;
                chara.m_characterHappyAnimName = character.m_characterHappyAnimName;
                chara.m_characterPrefab = _bundleData.LoadAsset<GameObject>(character.m_characterPrefabPath);
                
                m_characterBottomList.Add(chara);
            }
            
            m_vehicleList.Clear();
            foreach (var vehicle in _configData._listVehicle)
            {
                DeliveryVehicle comp = new DeliveryVehicle();
                comp.m_vehicleName = vehicle.m_vehicleName;
                comp.m_vehiclePrefab = _bundleData.LoadAsset<GameObject>(vehicle.m_vehiclePrefabPath);
                
                m_vehicleList.Add(comp);
            }
        }

        /// <summary>
        /// Resets the counter and sets the progress bar to run from 0 to the target, e.g. a target
        /// of 4 gives four steps.
        /// </summary>
        private async void Start()
        {
            m_bIsGameDone = false;

            if (!m_bIsUseAssetsBunlde)
            {
                m_iNeededAmount = 4; // hard coded for stand alone testing
            }
            m_iAmountDeliveried = 0;

            m_progressBar = GetComponentInChildren<ProgressBar>();
            m_progressBar.SetMaxValue(m_iNeededAmount);
            m_progressBar.SetVaLue(0);

            m_guidingHand = GetComponentInChildren<GuidingHand>();

            m_victoryEffect = GetComponent<ParticleSystem>();
            // The victory particles are stopped here so they only appear when OnDeliverySuccess
            // plays them.
            m_victoryEffect.Stop();

            // Throws if no child named FireworkRedCluster exists, because .gameObject is read from
            // a null result.
            m_firework = transform.Find("FireworkRedCluster").gameObject;

            m_player = GetComponentInChildren<Player>();
            m_background = GetComponentInChildren<ScrollBg>();
            m_store = GetComponentInChildren<Store>();
            m_fVehicleSpawnDelay = 4.0f;

            // Stores and vehicles start frozen until the first OnPlayerMove.
            StoreController.Instance.OnPlayerStop();
            Vehiclemanager.Instance.OnPlayerStop();

            m_startBar = transform.Find("Start").gameObject;
            Instantiate(m_startBarPreFab, m_startBar.transform);

            // Movement flags are cleared only after the intro finishes.
            await PlayGuidingThenStartGameAsync();

            m_bIsDelivering = false;

        }
        
        private async Task PlayGuidingThenStartGameAsync()
        {
            // Waits for the "delivery" sound plus 1.5 s, e.g. a 2 s clip gives 3500 ms, then plays
            // "lets_go", fades in the hand and waits for that clip's length.
            await UniTask.Delay((int)(1000 * AudioManager.Instance.GetSoundLength("delivery")) + 1500);
            AudioManager.Instance.Play("lets_go");
            m_guidingHand.FadeIn();
            await UniTask.Delay((int)(AudioManager.Instance.GetSoundLength("lets_go") * 1000));
        }
        #endregion

        #region MonoBehaviour Functions

        private void Update()
        {
            base.Update();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Only counts the delivery and halts the scene; the win check waits for
        /// OnPlayerDeliveringFinished.
        /// </summary>
        public void OnPlayerDelivery()
        {
            m_bIsDelivering = true;
            m_iAmountDeliveried++;
            m_progressBar.SetVaLue(m_iAmountDeliveried);
            PlayProgressBarIncreaseAnimation();
            OnPlayerStop();            
        }

        /// <summary>
        /// Restarts the store spawn timer before checking for a win.
        /// </summary>
        public void OnPlayerDeliveringFinished()
        {
            m_bIsDelivering = false;
            StoreController.Instance.ResetSpawnTime();
            OnDeliverySuccess();
        }

        /// <summary>
        /// The quit sound finishes before the game reports its result, re-enables the loader's play
        /// count and destroys itself.
        /// </summary>
        public async void CloseGame()
        {
            await PlayQuitGameSound();
            if (m_bIsGameDone)
            {
                GameDone();
            }
            else
            {
                QuitGame();
            }
            FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);
            Destroy(this.gameObject);
        }
        #endregion

        protected override bool IsGameFinished()
        {
            return m_bIsGameDone;
        }

        #region Private Functions

        private async UniTask PlayQuitGameSound()
        {
            AudioManager.Instance.Play("clickOnX");
            await UniTask.Delay((int)(AudioManager.Instance.GetSoundLength("clickOnX") * 1000));
        }

        public async void OnDeliverySuccess()
        {
            // Returns early once the game is done, so the victory sequence plays only once.
            if (m_bIsGameDone) return;
            
            // For example, with a target of 4, the fourth delivery gives 4 >= 4 and ends the game.
            if(m_iAmountDeliveried >= m_iNeededAmount)
            {
                m_bIsGameDone = true;
                m_victoryEffect.Play();
                await PlayVictoryAnimationAndSound();
            }
        }
        
        /// <summary>
        /// Hides the bar, starts the player and firework effects, then plays "yay", the congrats
        /// sound and "victory" in turn, waiting for each clip's length.
        /// </summary>
        private async Task PlayVictoryAnimationAndSound()
        {
            m_progressBar.gameObject.SetActive(false);
            PlayCongratAnimation();

            m_firework.GetComponent<ParticleSystem>().Play();

            AudioManager.Instance.Play("yay");
            await UniTask.Delay((int)(1000 * AudioManager.Instance.GetSoundLength("yay")));

            AudioManager.Instance.PlayCongratSound();
            await UniTask.Delay((int)(1000 * AudioManager.Instance.GetCongratsSoundLength()));

            AudioManager.Instance.Play("victory");
            await UniTask.Delay((int)(AudioManager.Instance.GetSoundLength("victory") * 1000));            
        }

        private void PlayCongratAnimation()
        {
            m_player.PlayEndGameAnimation();
        }

        private void PlayProgressBarIncreaseAnimation()
        {
            m_progressBar.PlayProgressBarIncreaseAnimation();
        }


        /// <summary>
        /// Pauses the engine loop, plays the parking sound and freezes the background, stores and
        /// vehicles.
        /// </summary>
        public void OnPlayerStop()
        {
            AudioManager.Instance.Pause("motobike");
            AudioManager.Instance.Play("tomParking");
            m_background.OnPlayerStop();
            StoreController.Instance.OnPlayerStop();
            Vehiclemanager.Instance.OnPlayerStop();
        }

        public void OnPlayerMove()
        {
            // The engine sound restarts even after the game is done; only the movement below is
            // skipped.
            if (!AudioManager.Instance.IsPlaying("motobike"))
            {
                AudioManager.Instance.Play("motobike");
            }

            if (m_bIsGameDone) return;
            
            m_player.OnPlayerMove();
            m_background.OnPlayerMove();
            StoreController.Instance.OnPlayerMove();
            Vehiclemanager.Instance.OnPlayerMove();

            // Unity's null check treats a destroyed object as null, so the hand is removed on the
            // first move and later calls skip this block.
            if(m_guidingHand != null && m_guidingHand.gameObject != null)
            {
                m_guidingHand.FadeOut();
                Destroy(m_guidingHand.gameObject);
            }
        }

        /// <summary>
        /// Stops for duration seconds, e.g. 0.8 gives 800 ms, then resumes through OnPlayerMove
        /// unless a delivery began meanwhile; OnPlayerMove does nothing but sound if the game ended.
        /// </summary>
        public async void OnPlayerHitOtherVehicle(float duration)
        {
            OnPlayerStop();
            await UniTask.Delay((int) (duration * 1000));
            if (!m_bIsDelivering)
                OnPlayerMove();
        }
        #endregion
    }
}
