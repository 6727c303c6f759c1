/*
 * Runs a checkout minigame: the current level's items are read from a JSON config and an asset
 * bundle, then spawned onto a conveyor with no repeated index or name, and scanned prices are
 * summed into the on-screen totals. Update drives each frame in order: it restarts the belt when
 * needed, spawns items, checks for completion, and counts down an idle hint. When every drawn item
 * has left the belt, the table animator steps through bill, payment and success triggers. A
 * timestamp in showChecklistPopupTime then hands control back to Update to open the checklist
 * popup. Closing the game calls GameDone or ForceQuit depending on whether the round finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PaymentGame;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = System.Object;
using Random = UnityEngine.Random;
public class SupermarketPaymentGame : ILorrorixGame
{
    /// <summary>
    /// InitByBundle parses this JSON text into PaymentGameConfig; sprites and clips are then loaded
    /// from _bundleData at _bundlePath plus each item's relative path.
    /// </summary>
    [SerializeField] private TextAsset _configFile;
    private PaymentGameConfig _configData;
    /// <summary>
    /// Idle seconds before a hint; _timeShowHint counts down from this value and is reset after
    /// each hint or through ResetTimeShowHint.
    /// </summary>
    [SerializeField] private float _CountDownShowHint = 5;
    [SerializeField] private float _timeShowHint;
    private BarcodeScanner _barcodeScanner;

    /// <summary>
    /// Cleared and rebuilt from the chosen level's items on every Init, so serialized entries do
    /// not survive into play.
    /// </summary>
    [SerializeField] private List<PaymentItemScanConfig> itemScanConfig = new List<PaymentItemScanConfig>();
    [SerializeField] private GameObject itemScanPrefab;
    [SerializeField] private int maxItemScans = 9;
    /// <summary>
    /// At most this many items sit under spawnItem at once.
    /// </summary>
    [SerializeField] private int limitItemLoad = 3;
    [SerializeField] public GameObject conveyor;
    [SerializeField] private GameObject mrPink;
    [SerializeField] private Text priceNumber;
    [SerializeField] private Text billPriceNumber;
    [SerializeField] private GameObject table;
    [SerializeField] private GameObject money;
    [SerializeField] private GameObject moneyTarget;

    [SerializeField] public GameObject checklistPopup;
    [SerializeField] private AudioSource bgMusic;

    [SerializeField] public AudioSource gameAudio;
    [SerializeField] public List<AudioClip> gameAudioClip;
    [SerializeField] private float conveyorSpeed = 5f;
    private float _totalPrice = 0;

    private List<ItemScan> itemScans = new List<ItemScan>();
    private float spawnDelay = 1.5f;
    private float spawnTime;
    /// <summary>
    /// Zero means no popup is pending; a positive value is the Time.time after which Update opens
    /// the checklist.
    /// </summary>
    private float showChecklistPopupTime;
    private bool isGameDone;
    private bool needLoadItem;
    private GameObject spawnItem;
    private bool isClickOnXButton = false;
    private bool isClickMoney = false;
    private string priceSubfix = ".000";
    /// <summary>
    /// Records every drawn index and name; its count also measures progress against maxItemScans.
    /// </summary>
    private List<int> _ignoreItemID = new List<int>();
    private List<string> _ignoreItemName = new List<string>();
    protected override void Pause()
    {
        bgMusic.Pause();
        base.Pause();
    }

    protected override void Resume()
    {
        bgMusic.Play();
        base.Resume();
    }

    protected override async UniTask Init(int level)
    {
        _trackingGameId = "sm_Payment";
        await base.Init(level);
        // InitByBundle reads the base class's _level and _bundleData.
        InitByBundle();
        // No item name is drawn twice, so at most one item per distinct name can be drawn.
        maxItemScans = Mathf.Min(maxItemScans,
            new HashSet<string>(itemScanConfig.ConvertAll(c => c.itemName)).Count);
        isGameDone = false;
        showChecklistPopupTime = 0;
        _barcodeScanner = GetComponentInChildren<BarcodeScanner>();
        _timeShowHint = _CountDownShowHint;
        _totalPrice = 0;
        priceNumber.text = _totalPrice + priceSubfix;
        billPriceNumber.text = _totalPrice + priceSubfix;
        // With spawnTime at -spawnDelay, the check Time.time > spawnTime + spawnDelay already
        // holds at time 0, so the first item is not delayed.
        spawnTime = -spawnDelay;
        spawnItem = conveyor.GetComponent<Conveyor>().spawnItem;
        needLoadItem = true;
        isClickOnXButton = false;
        isClickMoney = false;
        // The belt is empty and needLoadItem is set, so this call starts the conveyor at
        // conveyorSpeed.
        LoadListItemScan();

        StartCoroutine(PlayStartGameSound());
        StartPlay();
    }

    /// <summary>
    /// Loads the entry whose _level matches, otherwise the level-1 entry; if neither exists,
    /// itemScanConfig stays empty.
    /// </summary>
    private void InitByBundle()
    {
        bool haveConfigWithCurrentLevel = false;
        string value = _configFile.text;
        _configData = JsonUtility.FromJson<PaymentGameConfig>(value);
        maxItemScans = _configData._maxItemInGame;
        // Values outside 1..12 become 12; for example, 0 or 20 gives 12, while 9 stays 9.
        if (maxItemScans > 12 || maxItemScans <= 0)
            maxItemScans = 12;
        if (itemScanConfig != null)
            itemScanConfig.Clear();

        foreach (var levelConfig in _configData._levelConfig)
        {
            if (levelConfig._level == _level)
            {
                haveConfigWithCurrentLevel = true;
                LoadListItem(levelConfig._listItem);
                break;
            }
        }

        if (!haveConfigWithCurrentLevel)
        {
            foreach (var levelConfig in _configData._levelConfig)
            {
                if (levelConfig._level == 1)
                {
                    LoadListItem(levelConfig._listItem);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Appends items in config order, so a config's position is its index for GenerateRandom and
    /// SpawnItem.
    /// </summary>
    private void LoadListItem(List<PaymentItemConfig> _listItem)
    {
        foreach (var config in _listItem)
        {
            var _sprite = _bundleData.LoadAsset<Sprite>(_configData._bundlePath + config._imagePath);
            var _audio = _bundleData.LoadAsset<AudioClip>(_configData._bundlePath + config._audioPath);
            PaymentItemScanConfig _config = new PaymentItemScanConfig();
            _config.sprite = _sprite;
            _config.audio = _audio;
            _config.itemName = config._name;
            _config.price = config._price;
            itemScanConfig.Add(_config);
        }
    }

    protected override void StartPlay()
    {
        base.StartPlay();
    }

    protected override void ForceQuit()
    {
        base.ForceQuit();
        bgMusic.Pause();
        Destroy(this.gameObject);
    }

    protected override void GameDone()
    {
        base.GameDone();
        bgMusic.Pause();
        Destroy(this.gameObject);
    }

    protected override bool IsGameFinished()
    {
        return isGameDone;
    }

    /// <summary>
    /// CheckGameDone runs after SpawnItem, so the belt reads empty only when nothing was spawned
    /// this frame.
    /// </summary>
    private async void Update()
    {
        base.Update();
        if (!isGameDone)
        {
            LoadListItemScan();

            SpawnItem();

            CheckGameDone();

            // The hint countdown runs only while the scanner is unselected and the belt has
            // stopped; at zero, a hint starts and the countdown restarts.
            if (_barcodeScanner != null && !_barcodeScanner.isSelected &&
                conveyor.GetComponent<Conveyor>().moveSpeed == 0 && _timeShowHint > 0)
            {
                _timeShowHint -= Time.deltaTime;
                if (_timeShowHint <= 0)
                {
                    CheckAndShowHint().Forget();
                    _timeShowHint = _CountDownShowHint;
                }
            }
        }
        else if (showChecklistPopupTime > 0 && (Time.time > showChecklistPopupTime))
        {
            ShowChecklistPopup().Forget();
        }
    }

    /// <summary>
    /// A hint plays only if at least one item on the belt has not been scanned successfully.
    /// </summary>
    private async UniTask CheckAndShowHint()
    {
        if (spawnItem.transform.childCount > 0)
        {
            bool haveScanning = false;
            for (int i = 0; i < spawnItem.transform.childCount; i++)
            {
                var child = spawnItem.transform.GetChild(i).gameObject;
                if (!child.GetComponent<ItemScan>()
                    .scanSuccess)
                    haveScanning = true;
            }

            if (haveScanning)
                await ShowHint();
        }
    }

    /// <summary>
    /// Plays the scanner hint and waits its returned seconds, then hints the first belt child
    /// unless the close button was pressed meanwhile.
    /// </summary>
    private IEnumerator ShowHint()
    {
        int timeDelay = _barcodeScanner.Hint();
        yield return new WaitForSeconds(timeDelay);

        if (!isClickOnXButton)
        {
            var child = spawnItem.transform.GetChild(0).gameObject;
            timeDelay = child.GetComponent<ItemScan>().Hint();
        }
        
        yield return new WaitForSeconds(timeDelay);
    }

    private void
        SpawnItem()
    {
        // With spawnDelay 1.5 and limitItemLoad 3, a moving belt gets at most one new item every
        // 1.5 seconds, never more than 3 at once, and no more than maxItemScans in total.
        if (_ignoreItemID.Count < maxItemScans &&
            Time.time > spawnTime + spawnDelay &&
            spawnItem.transform.childCount < limitItemLoad &&
            conveyor.GetComponent<Conveyor>().moveSpeed > 0)
        {
            var item = Instantiate(itemScanPrefab, spawnItem.transform);
            // Draws an unused index and registers both its index and name, so later draws skip it.
            var id = GenerateRandom(0, itemScanConfig.Count, _ignoreItemID, _ignoreItemName);
            item.GetComponentInChildren<ItemScan>().InitItemScan(itemScanConfig[id]);
            itemScans.Add(item.GetComponentInChildren<ItemScan>());
            spawnTime = Time.time;
        }
    }

    /// <summary>
    /// Restarts the belt once per empty-belt cycle; clearing needLoadItem keeps SetSliderSpeed from
    /// being called every frame.
    /// </summary>
    private void LoadListItemScan()
    {
        if (needLoadItem && _ignoreItemID.Count < maxItemScans && spawnItem.transform.childCount <= 0)
        {
            needLoadItem = false;
            conveyor.GetComponent<Conveyor>().SetSliderSpeed(conveyorSpeed);
        }
    }

    /// <summary>
    /// An empty belt with all maxItemScans items drawn ends the round; for example, 9 of 9 drawn
    /// finishes, while 6 of 9 only sets needLoadItem so the belt restarts.
    /// </summary>
    public async void CheckGameDone()
    {
        if (spawnItem.transform.childCount <= 0)
        {
            if (_ignoreItemID.Count == maxItemScans)
            {
                isGameDone = true;
                table.GetComponent<Animator>().SetTrigger("checkoutDone");
                // The bill sound finishes before the bill-hint trigger is scheduled 2 seconds
                // later.
                await PlayShowBillSound();
                StartCoroutine(ShowCheckoutHintBill(2f));
            }
            else
            {
                needLoadItem = true;
            }
        }
    }

    private IEnumerator PlayStartGameSound()
    {
        yield return new WaitForSeconds(gameAudioClip[12].length + 1f);
        gameAudio.PlayOneShot(gameAudioClip[13]);
    }

    private IEnumerator PlayGameDoneSound()
    {
        // Integer Range excludes its upper bound, so one of clips 0 to 8 is picked.
        int index = UnityEngine.Random.Range(0, 9);
        gameAudio.PlayOneShot(gameAudioClip[index]);
        yield return new WaitForSeconds(gameAudioClip[index].length + 1f);
    }

    private IEnumerator PlayShowBillSound()
    {
        gameAudio.PlayOneShot(gameAudioClip[14]);
        yield return new WaitForSeconds(gameAudioClip[14].length);
    }

    private IEnumerator PlayQuitGameSound()
    {
        gameAudio.PlayOneShot(gameAudioClip[9]);
        yield return new WaitForSeconds(gameAudioClip[9].length);
    }

    /// <summary>
    /// Setting isClickOnXButton first makes pending hint and popup steps skip their visible work;
    /// StopAllCoroutines runs only after the quit sound ends.
    /// </summary>
    public async void CloseGame()
    {
        isClickOnXButton = true;
        await PlayQuitGameSound();
        StopAllCoroutines();
        FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);
        if (isGameDone)
        {
            GameDone();
        }
        else
        {
            ForceQuit();
        }
    }

    /// <summary>
    /// Rerolls until both the index and its name are unused; max is exclusive. If items 0 and 2
    /// share a name and 0 was drawn, 2 is rejected as well.
    /// </summary>
    private int GenerateRandom(int min, int max, List<int> ignoreItemID, List<string> ignoreItemName)
    {
        int rnd = UnityEngine.Random.Range(min, max);

        while (ignoreItemID.Contains(rnd) || ignoreItemName.Contains(itemScanConfig[rnd].itemName))
        {
            rnd = UnityEngine.Random.Range(min, max);
        }

        ignoreItemID.Add(rnd);
        ignoreItemName.Add(itemScanConfig[rnd].itemName);
        return rnd;
    }

    /// <summary>
    /// Keeps both price labels in step; a total of 25 shows as "25.000".
    /// </summary>
    public void AddPrice(float price)
    {
        _totalPrice += price;
        priceNumber.text = _totalPrice + priceSubfix;
        billPriceNumber.text = _totalPrice + priceSubfix;
    }

    public void ResetTimeShowHint()
    {
        _timeShowHint = _CountDownShowHint;
    }

    IEnumerator ShowCheckoutHintBill(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        table.GetComponent<Animator>().SetTrigger("checkoutHintBill");
    }

    IEnumerator ShowCheckoutHintMoney(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        table.GetComponent<Animator>().SetTrigger("checkoutHintMoney");
    }

    IEnumerator PlayThankYouSound(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        gameAudio.PlayOneShot(gameAudioClip[15]);
    }

    public async void OnClickBill()
    {
        gameAudio.PlayOneShot(gameAudioClip[17]);
        table.GetComponent<Animator>().SetTrigger("checkoutPayMoney");
        StartCoroutine(PlayThankYouSound(gameAudioClip[17].length + 1f));
        // Sets the popup time far enough ahead for the payment sound, the thank-you sound and one
        // extra second to play first.
        showChecklistPopupTime = Time.time + table.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0).Length +
                                 gameAudioClip[17].length + gameAudioClip[15].length + 1f;
    }

    /// <summary>
    /// The isClickMoney guard accepts only the first click. StopAllCoroutines cancels pending
    /// coroutines such as the bill hint. The money tweens to its target over 1 second, and only
    /// then are the success trigger and the popup time set.
    /// </summary>
    public async void OnClickMoney()
    {
        if (!isClickMoney)
        {
            isClickMoney = true;
            StopAllCoroutines();
            gameAudio.PlayOneShot(gameAudioClip[17]);
            money.transform.DOLocalMove(moneyTarget.transform.localPosition, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                table.GetComponent<Animator>().SetTrigger("checkoutSuccess");
                gameAudio.PlayOneShot(gameAudioClip[15]);
                showChecklistPopupTime = Time.time + table.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0).Length +
                                         gameAudioClip[15].length;
            });
        }
    }

    private async UniTask ShowChecklistPopup()
    {
        showChecklistPopupTime = 0;
        // The close button may be pressed during this sound, so the flag is checked after it.
        await PlayGameDoneSound();

        if (!isClickOnXButton)
        {
            _barcodeScanner.gameObject.SetActive(false);
            mrPink.gameObject.SetActive(false);
            checklistPopup.SetActive(true);
            StartCoroutine(CheckListStartAnimationAndVoice());
        }
    }

    /// <summary>
    /// Plays two intro clips back to back, then steps through each child of "ChecklistItem": it
    /// starts the item's hint and plays the item's audio halfway through. Because of integer
    /// division, a delay of 3 waits 1 second on each side.
    /// </summary>
    private IEnumerator CheckListStartAnimationAndVoice()
    {
        gameAudio.PlayOneShot(gameAudioClip[11]);
        yield return new WaitForSeconds(gameAudioClip[11].length);

        gameAudio.PlayOneShot(gameAudioClip[16]);
        yield return new WaitForSeconds(gameAudioClip[16].length);

        int timeDelay;
        Transform childTrans = checklistPopup.transform.Find("ChecklistItem");
        for (int i = 0; i < childTrans.childCount; i++)
        {
            var itemScan = childTrans.GetChild(i).gameObject.GetComponent<ItemScan>();
            timeDelay = itemScan.Hint();
            yield return new WaitForSeconds(timeDelay / 2);
            gameAudio.PlayOneShot(itemScan.audio);
            yield return new WaitForSeconds(timeDelay / 2);
        }
    }
}

/// <summary>
/// One item entry in the JSON level list; its paths are relative to _bundlePath.
/// </summary>
[Serializable]
public class PaymentItemConfig
{
    public string _imagePath;
    public string _audioPath;
    public string _name;
    public int _price;
}

[Serializable]
public class PaymentGameConfig
{
    public List<PaymentLevelConfig> _levelConfig;
    public int _maxItemInGame;
    public string _bundlePath;
}

[Serializable]
public class PaymentLevelConfig
{
    public int _level;
    public List<PaymentItemConfig> _listItem;
}

/// <summary>
/// Runtime form of an item, holding the loaded sprite and clip, as passed to ItemScan.InitItemScan.
/// </summary>
[Serializable]
public class PaymentItemScanConfig
{
    public Sprite sprite;
    public AudioClip audio;
    public string itemName;
    public int price;
}
