/*
 * Runs one toy-shopping round. Init loads a JSON config from a TextAsset, picks the level entry
 * matching _level, and turns its items into ToyConfig sprite and audio pairs loaded from the asset
 * bundle. On each FixedUpdate, every toy the ToyController reports as selected is compared against
 * the last entry of its buy list. A match marks the toy bought, sends it into the cart and
 * advances the progress bar; a mismatch plays a fail pulse and sound. Update ramps the shared
 * speed that Conveyor reads through the static Instance. Once the controller reports the purchase
 * complete, a one-time sequence stops the conveyor, congratulates the player and reads the
 * checklist aloud.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Cysharp.Threading.Tasks;

namespace buyToy
{
    /// <summary>
    /// Overrides the lifecycle hooks of ILorrorixGame. Inspector values on the serialized fields
    /// are only defaults, because InitByBundle overwrites them from the config.
    /// </summary>
    public class BuyToysGame : ILorrorixGame
    {
        [SerializeField]
        private TextAsset _configFile;
        private BuyToysGameConfig _configData;
        /// <summary>
        /// Set in Awake. A second copy destroys its own component, so Conveyor and Custumer keep
        /// reading the first one.
        /// </summary>
        public static BuyToysGame Instance { get; private set; }

        /// <summary>
        /// Copied from the base class's _characterId in Init. Custumer uses it as an index into its
        /// prefab list and picks at random when the value is out of range.
        /// </summary>
        [SerializeField]
        public int _characterID;

        [SerializeField]
        public float HINT_TIMER = 30f;

        [SerializeField]
        public float timeReachMaxSpeed = 15f;

        [SerializeField]
        public float maxSpeed = 3f;
        [SerializeField]
        public float minSpeed = 1f;
        /// <summary>
        /// Current conveyor time scale. Update recomputes it each frame until the ramp time has
        /// elapsed.
        /// </summary>
        public float speed = 1f;
        /// <summary>
        /// Seconds spent ramping so far; it only grows while it is below timeReachMaxSpeed.
        /// </summary>
        private float increaseSpeedTimer = 0f;

        [SerializeField]
        public int maxToyBuy = 9;
        
        [SerializeField]
        public int maxToySellInRow = 12;

        [SerializeField]
        private AudioSource gameAudio;

        [SerializeField]
        private AudioSource bgMusic;
        
        [SerializeField]
        private AudioSource conveyorSoundEffect;

        [SerializeField]
        private List<AudioClip> gameAudioClip;

        [SerializeField]
        private List<AudioClip> gameCongratsClip;

        [SerializeField]
        private List<ToyConfig> gameToyConfigList;
        private Custumer custumer;
        private ToyController toyController;
        private ToyCart toyCartMgr;

        private GameObject checklistPopup;
        private ProgressBar progressBar;
        private GameObject m_NoteBox;
        private Conveyor m_conveyorMgr;
        private bool isShowPopup = false;

        // Define goal and current stats of each round
        private int amountNeeded;
        /// <summary>
        /// Goes up by one per correctly bought toy and is the value shown on the progress bar.
        /// </summary>
        private int amountCollected = 0;

        public List<ToyConfig> GetToyConfigsList()
        {
            return gameToyConfigList;
        }
        public bool IsGameDone()
        {
            return toyController.IsBuyComplete();
        }

        /// <summary>
        /// Waits for the quit sound to finish before tearing down, and expects a MarketGamesLoader
        /// in the scene. The exit counts as GameDone only when the controller reports every toy
        /// bought; otherwise the round is force-quit. Both paths destroy this game object.
        /// </summary>
        public async void OnCloseButtionPressed()
        {
            await PlayQuitGameSound();
            MarketGamesLoader eduloader = FindObjectOfType<MarketGamesLoader>();
            eduloader.SetActiveNumPlay(true);

            if (IsGameDone())
            {
                GameDone();
            }
            else
            {
                ForceQuit();
            }
        }

        protected override bool IsGameFinished()
        {
            return IsGameDone();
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
        }

        protected override void Pause() 
        {
            bgMusic.Pause();
            conveyorSoundEffect.Pause();
            base.Pause();
        }

        protected override void Resume() 
        {
            bgMusic.Play();
            conveyorSoundEffect.Play();
            base.Resume();
        }

        /// <summary>
        /// InitByBundle is called after base.Init and reads _level and _bundleData, which this
        /// class never assigns itself. The child components are looked up after the config is read,
        /// so the progress bar maximum uses the configured maxToyBuy.
        /// </summary>
        protected override async UniTask Init(int level)
        {
            _trackingGameId = "sm_BuyToy";
            await base.Init(level);

            InitByBundle();

            custumer = GetComponentInChildren<Custumer>();
            _characterID = _characterId;
            toyController = GetComponentInChildren<ToyController>();
            toyCartMgr = GetComponentInChildren<ToyCart>();
            progressBar = GetComponentInChildren<ProgressBar>();
            
            amountCollected = 0;
            // For example, a config _maxToyBuy of 9 gives a progress bar that runs from 0 to 9.
            amountNeeded = maxToyBuy;
            progressBar.SetMaxValue(amountNeeded);
            progressBar.SetVaLue(0);

            // Requires children named ChecklistPopup, NoteBox and PanelConveyor directly under
            // this transform.
            checklistPopup = transform.Find("ChecklistPopup").gameObject;
            checklistPopup.SetActive(false);
            
            m_NoteBox = transform.Find("NoteBox").gameObject;

            m_conveyorMgr = transform.Find("PanelConveyor").GetComponent<Conveyor>();

            StartPlay();
        }

        /// <summary>
        /// Clears the inspector-filled toy list first, so that only items loaded from the bundle
        /// remain.
        /// </summary>
        private void InitByBundle()
        {
            if(gameToyConfigList != null)
            {
                gameToyConfigList.Clear();
            }

            string configFileText = _configFile.text;
            _configData = JsonUtility.FromJson<BuyToysGameConfig>(configFileText);

            maxToyBuy = _configData._maxToyBuy;
            maxToySellInRow = _configData._maxToySellInRow;

            HINT_TIMER = _configData._hint_time;
            minSpeed = _configData._minSpeed;
            maxSpeed = _configData._maxSpeed;
            timeReachMaxSpeed = _configData._timeReachMaxSpeed;

            // Defaults to the first level entry, so an unmatched _level still loads items; for
            // example, level 5 with only levels 1 to 3 defined uses level 1. The config needs at
            // least one entry.
            BuyToyLevelConfig buyToyLevelConfig = _configData._levelConfig[0];
            foreach (BuyToyLevelConfig item in _configData._levelConfig)
            {
                if (item._level == _level)
                {
                    buyToyLevelConfig = item;
                    break;
                }
            }

            LoadListItem(buyToyLevelConfig);
        }

        /// <summary>
        /// Builds each asset path by plain concatenation, so _bundlePath must end with any
        /// separator it needs. For example, "toys/" plus "car.png" gives "toys/car.png".
        /// </summary>
        private void LoadListItem(BuyToyLevelConfig buyToyLevelConfig)
        {
            foreach(BuyToyInputConfig cf in buyToyLevelConfig._listItem)
            {
                Sprite sp = _bundleData.LoadAsset<Sprite>(_configData._bundlePath + cf._imagePath);
                AudioClip au = _bundleData.LoadAsset<AudioClip>(_configData._bundlePath + cf._audioPath);

                ToyConfig item = new ToyConfig();
                item.sprite = sp;
                item.audio = au;
                item.itemName = cf._name;
                gameToyConfigList.Add(item);
            }
        }

        /// <summary>
        /// Only the last entry of the buy list is the current target, and it is matched by
        /// GameObject name. A target already marked bought never matches, so the selected toy is
        /// rejected. Past the early return, the toy is always deselected, so the next FixedUpdate
        /// does not check it again.
        /// </summary>
        void CheckToyToBuy(GameObject toy)
        {
            if (toy == null || toyController == null || toyController.GetListBuyToys().Count == 0)
            {
                return;
            }

            bool isSameObject = false;
            List<GameObject> listBuyToys = toyController.GetListBuyToys();
            var toyNeedBuy = listBuyToys[listBuyToys.Count - 1];
            if(!toyNeedBuy.GetComponent<ToyBuy>().IsBought() && toy.name == toyNeedBuy.name)
            {
                isSameObject = true;
            }
            
            if (isSameObject)
            {
                // Marks the target bought and restarts the hint countdown before the cart, counter
                // and progress bar are updated.
                toyController.SetToyBought(toyNeedBuy);

                toyController.ResetTimeRemainHint();

                toyCartMgr.AddBoughtItem(toy);

                amountCollected++;
                progressBar.SetVaLue(amountCollected);
                progressBar.PlayProgressBarIncreaseAnimation();

                DoBuyItemSuccess(toy);
            }
            else
            {
                DoBuyItemFail(toy);
            }

            toyController.CancelSelectItem(toy);
        }

        /// <summary>
        /// The sad state and the scale pulse start at once. The awaited sound does not hold up the
        /// caller, and Custumer returns to idle on its own timer.
        /// </summary>
        async void DoBuyItemFail(GameObject item)
        {
            custumer.setState(Custumer.State.SAD);
            StartCoroutine(PlayFailAnimation(item));
            await PlayChooseIncorrectSound();
        }

        /// <summary>
        /// The toy lands at the cart's pivot, shifted by a random x within plus or minus width/6 of
        /// the cart's world rectangle and raised by height/3. For example, a cart 120 wide and 60
        /// tall gives an x offset in [-20, 20] and a y offset of 20.
        /// </summary>
        async void DoBuyItemSuccess(GameObject item)
        {
            custumer.setState(Custumer.State.HAPPY);

            Vector3[] vec4 = new Vector3[4];
            toyCartMgr.GetComponent<RectTransform>().GetWorldCorners(vec4);

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right. Corners 0 and
            // 2 therefore span the width, and corners 1 and 3 span the height.
            float width = Mathf.Abs((vec4[0] - vec4[2]).x);
            float height = Mathf.Abs((vec4[1] - vec4[3]).y);
            float randomX = Random.Range(-width / 6, width / 6);

            Transform destTransform = toyCartMgr.transform;
            item.GetComponent<ToySelling>().DoBuySuccess(new Vector3(destTransform.position.x + randomX, destTransform.position.y + height/3));
            
            await PlayChooseCorrectSound();
        }

        public void ResetCustumerAnim() 
        { 
            custumer.setState(Custumer.State.IDLE);
        }

        /// <summary>
        /// Tweens a single jump (power 3, 0.5 s) to the same kind of randomized cart point, applies
        /// a rotation tween, then waits one second.
        /// </summary>
        IEnumerator PlaySuccessBuyItem(GameObject item)
        {
            Vector3[] vec4 = new Vector3[4];
            toyCartMgr.GetComponent<RectTransform>().GetWorldCorners(vec4);

            float width = Mathf.Abs((vec4[0] - vec4[2]).x);
            float height = Mathf.Abs((vec4[1] - vec4[3]).y);
            float randomX = Random.Range(-width / 6, width / 6);

            Transform destTransform = toyCartMgr.transform;

            item.transform.DOJump(new Vector3(destTransform.position.x + randomX, destTransform.position.y + height / 3), 3f, 1, 0.5f, false);

            var quat = item.transform.rotation;
            var randomRot = Random.Range(0, 89);
            item.transform.DORotate(new Vector3(quat.x, quat.y, quat.z + randomRot), 0.5f, RotateMode.Fast);

            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Grows the toy toward 1.3 scale; after 0.3 s it starts a 0.2 s tween back to 1.0, so the
        /// pulse lasts about half a second.
        /// </summary>
        IEnumerator PlayFailAnimation(GameObject item)
        {
            item.transform.DOScale(1.3f, 0.5f);
            yield return new WaitForSeconds(0.3f);
            item.transform.DOScale(1.0f, 0.2f);
        }

        /// <summary>
        /// The sound helpers index gameAudioClip as follows: 0 quit, 1 correct, 2 incorrect, 3
        /// victory, 4 please-help, 5 thank-you. Each one waits for its clip's length, so callers
        /// awaiting it through UniTask's IEnumerator support resume when the clip ends.
        /// </summary>
        IEnumerator PlayQuitGameSound()
        {
            gameAudio.PlayOneShot(gameAudioClip[0]);
            yield return new WaitForSeconds(gameAudioClip[0].length);
        }

        IEnumerator PlayChooseCorrectSound()
        {
            gameAudio.PlayOneShot(gameAudioClip[1]);
            yield return new WaitForSeconds(gameAudioClip[1].length);
        }

        IEnumerator PlayChooseIncorrectSound()
        {
            gameAudio.PlayOneShot(gameAudioClip[2]);
            yield return new WaitForSeconds(gameAudioClip[2].length);
        }

        IEnumerator PlayVictorySound()
        {
            gameAudio.PlayOneShot(gameAudioClip[3]);
            yield return new WaitForSeconds(gameAudioClip[3].length);
        }

        /// <summary>
        /// Waits 5 s before playing the please-help prompt at index 4.
        /// </summary>
        IEnumerator PlayPleaseHelpSound()
        {
            yield return new WaitForSeconds(5.0f);
            gameAudio.PlayOneShot(gameAudioClip[4]);
            yield return new WaitForSeconds(gameAudioClip[3].length);
        }

        IEnumerator PlayThankyouSound()
        {
            gameAudio.PlayOneShot(gameAudioClip[5]);
            yield return new WaitForSeconds(gameAudioClip[5].length);
        }

        protected override void StartPlay()
        {
            base.StartPlay();
        }

        /// <summary>
        /// Stops coroutines before the base shutdown, so pending sounds or checklist narration do
        /// not keep running, then destroys the whole game object.
        /// </summary>
        protected override void ForceQuit()
        {
            Debug.Log("ForceQuit");
            bgMusic.Pause();
            StopAllCoroutines();
            base.ForceQuit();
            Destroy(gameObject);
        }

        protected override void GameDone()
        {
            Debug.Log("GameDone");
            bgMusic.Pause();
            base.GameDone();
            Destroy(gameObject);
        }

        /// <summary>
        /// Starts the looping conveyor sound and schedules the help prompt 5 s later.
        /// </summary>
        async void Start()
        {
            Debug.Log("Start");
            conveyorSoundEffect.Play();
            StartCoroutine(PlayPleaseHelpSound());
        }

        /// <summary>
        /// After completion, every fixed step reapplies HAPPY, pauses the conveyor sound and calls
        /// ShowChecklistPopup, which runs its sequence only once. Reapplying HAPPY brings the
        /// customer back after Custumer's idle timeout.
        /// </summary>
        private void FixedUpdate()
        {
            if (IsGameDone())
            {
                custumer.setState(Custumer.State.HAPPY);
                conveyorSoundEffect.Pause();
                ShowChecklistPopup();
                return;
            }

            if (toyController && toyController.GetListToySelected().Count > 0)
            {
                // Walks a snapshot taken with ToArray, so the loop is unaffected if
                // CancelSelectItem changes the selected list.
                foreach (GameObject obj in toyController.GetListToySelected().ToArray())
                {
                    CheckToyToBuy(obj);
                }
            }
        }

        /// <summary>
        /// isShowPopup is set before the first await, so the repeated FixedUpdate calls during the
        /// 2-second delay do nothing. After the delay it hides the progress bar and note, fills the
        /// popup with the buy-list toys, awaits the victory sound, and then starts the spoken
        /// checklist.
        /// </summary>
        async void ShowChecklistPopup()
        {
            if (!isShowPopup)
            {
                isShowPopup = true;

                m_conveyorMgr.StopConveyor();

                StartCoroutine(StartVoiceCongrats());

                await UniTask.Delay(2000);

                progressBar.gameObject.SetActive(false);

                m_NoteBox.SetActive(false);

                checklistPopup.SetActive(true);
                checklistPopup.GetComponent<ChecklistPopup>().LoadChecklistPopup(toyController.GetListBuyToys());

                await PlayVictorySound();

                StartCoroutine(StartVoiceChecklist());

                return;
            }
        }

        /// <summary>
        /// Plays the thank-you clip, then reveals each child of ChecklistItem in turn with its own
        /// sound at 2-second intervals; for example, 9 toys take 18 s after the intro. Each child
        /// must carry a ToyBuy, which holds for the toys LoadChecklistPopup moved there.
        /// </summary>
        IEnumerator StartVoiceChecklist()
        {
            gameAudio.PlayOneShot(gameAudioClip[5]);
            yield return new WaitForSeconds(gameAudioClip[5].length);

            Transform childTrans = checklistPopup.transform.Find("ChecklistItem");
            for (int i = 0; i < childTrans.childCount; i++)
            {
                ToyBuy toyBuy = childTrans.GetChild(i).gameObject.GetComponent<ToyBuy>();
                toyBuy.ShowInChecklist();
                gameAudio.PlayOneShot(toyBuy.sound);
                yield return new WaitForSeconds(2f);
            }
        }

        IEnumerator StartVoiceCongrats()
        {
            // The integer Random.Range excludes its upper bound, so every index of the list can be
            // picked. The list must not be empty.
            int randomIndexCongratClip = Random.Range(0, gameCongratsClip.Count);
            gameAudio.PlayOneShot(gameCongratsClip[randomIndexCongratClip]);
            
            yield return new WaitForSeconds(gameCongratsClip[randomIndexCongratClip].length + 1f);
        }

        /// <summary>
        /// speed = minSpeed + (maxSpeed - minSpeed) * elapsed / timeReachMaxSpeed. With min 1, max
        /// 3 and a ramp time of 15, the speed is 2 at 7.5 s. If timeReachMaxSpeed is 0 or less,
        /// speed stays at its field value.
        /// </summary>
        void Update()
        {
            base.Update();

            // Increase speed after X seconds
            if (timeReachMaxSpeed > increaseSpeedTimer)
            {
                increaseSpeedTimer += Time.deltaTime;
                speed = minSpeed + (maxSpeed - minSpeed) * (increaseSpeedTimer/timeReachMaxSpeed);
            }
        }
    }

    /// <summary>
    /// One item in a level's JSON list. Both paths are appended to _bundlePath, and _name becomes
    /// the ToyConfig itemName.
    /// </summary>
    [System.Serializable]
    public class BuyToyInputConfig
    {
        public string _imagePath;
        public string _audioPath;
        public string _name;
    }

    /// <summary>
    /// Root object read by JsonUtility. Its field names must match the JSON keys exactly, or the
    /// values stay at their defaults.
    /// </summary>
    [System.Serializable]
    public class BuyToysGameConfig
    {
        public List<BuyToyLevelConfig> _levelConfig;

        public int _maxToyBuy;
        public int _maxToySellInRow;

        public float _hint_time;
        public float _minSpeed;
        public float _maxSpeed;
        public float _timeReachMaxSpeed;

        public string _bundlePath;
    }

    /// <summary>
    /// Ties a level number to its item list; InitByBundle matches it against _level.
    /// </summary>
    [System.Serializable]
    public class BuyToyLevelConfig
    {
        public int _level;
        public List<BuyToyInputConfig> _listItem;
    }

    /// <summary>
    /// Runtime form of one item, with the sprite and clip already loaded from the bundle.
    /// </summary>
    [System.Serializable]
    public class ToyConfig
    {
        public Sprite sprite;
        public AudioClip audio;
        public string itemName;
    }
}
