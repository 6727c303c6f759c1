/*
 * Runs a shopping mini-game. Init parses the JSON config, loads the current level's item lists
 * from the asset bundle, finds the CheckNote, Stall and Cart children, merges all categories into
 * the sell list and starts play. CheckNote builds its shopping list through the static Instance,
 * so Awake must set it before that happens. On every FixedUpdate step the game either shows the
 * checklist popup once every entry is bought, or checks each item selected on the stall against
 * the unbought entries: a match goes into the cart, anything else plays a fail animation. The
 * close button plays a quit sound and then ends the game as done or as a forced quit, and both
 * paths destroy the game object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using System;
using Cysharp.Threading.Tasks;

public class BuyItemsGame : ILorrorixGame
{
	// assignables 
	public static BuyItemsGame Instance { get; private set; }

	
	/// <summary>
	/// InitByBundle overwrites these serialized defaults, and buyItemType, with the values from the
	/// JSON config.
	/// </summary>
	[SerializeField] public int maxItemSellInRow = 12; // number of items sell in stall
	[SerializeField] public int maxItemBuy = 10; // number of items in Check Note

	[SerializeField] public float HINT_TIMER = 30f; // default HINT_TIEM = 30s


	/// <summary>
	/// Only "food", "drink" and "fruit" select a list in GetBuyItemConfigsList; any other value
	/// makes it return null.
	/// </summary>
	public string buyItemType   = "food";
	
	[SerializeField] private TextAsset  _configFile;
	private BuyItemsGameConfig          _configData;

	[SerializeField] 
	private AudioSource gameAudio;
	[SerializeField] 
	private AudioSource bgMusic;
	
	[SerializeField] 
	private List<AudioClip> gameAudioClip;
	

	[SerializeField] 
	private List<AudioClip> gameCongratsClip;
	
	[SerializeField] 
	private List<BuyItemConfig> itemFoodConfigList;
	
	[SerializeField] 
	private List<BuyItemConfig> itemDrinkConfigList;
	
	[SerializeField] 
	private List<BuyItemConfig> itemFruitConfigList;
	
	/// <summary>
	/// Rebuilt in Init from the three category lists, so the stall can offer items from every
	/// category while the checklist draws from just one.
	/// </summary>
	[SerializeField] 
	private List<BuyItemConfig> itemSellConfigList;

	private CheckNote checkNoteItemMgr;
	private Stall stallMgr;
	private Cart cartMgr;

	private GameObject checklistPopup;

	/// <summary>
	/// Latch that lets ShowChecklistPopup run its sequence once, even though FixedUpdate calls it
	/// on every step after the game is done.
	/// </summary>
	private bool isShowPopup = false;
	
	public List<BuyItemConfig> GetBuyItemConfigsList()
	{
		switch (buyItemType)
		{
			case "food":
				return itemFoodConfigList;
			case "drink":
				return itemDrinkConfigList;
			case "fruit":
				return itemFruitConfigList;
			default: return null;
		}
	}
	
	public List<BuyItemConfig> GetSellItemConfigsList()
	{
		return itemSellConfigList;
	}

	/// <summary>
	/// A missing or empty check note counts as done; otherwise the result is true only when every
	/// entry's ItemBuy reports bought.
	/// </summary>
	private bool IsGameDone()
	{
		bool result = true;

		if (checkNoteItemMgr && checkNoteItemMgr.GetListBuyItems().Count > 0)
		{
			foreach (var item in checkNoteItemMgr.GetListBuyItems())
			{
				if (!item.GetComponentInChildren<ItemBuy>().IsBought())
				{
					result = false;
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Awaiting the quit sound lets it play out in full before GameDone or ForceQuit destroys this
	/// object; StopAllCoroutines then cuts off any voice sequences still pending.
	/// </summary>
	async public void OnCloseButtionPressed()
	{
		await PlaySoundQuitGame();
		FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);
		StopAllCoroutines();
		if (IsGameDone())
		{
			GameDone();
		}
		else
		{	
			ForceQuit();
		}
	}

	/// <summary>
	/// The base Update stops adding play time once this returns true.
	/// </summary>
	protected override bool IsGameFinished()
	{
		return IsGameDone();
	}

	void Awake() {
		// A duplicate destroys only this component, not its GameObject, and leaves the first
		// instance in place.
		if (Instance != null && Instance != this) {
			Destroy(this);
			return;
		} 
		Instance = this;
	}
	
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
		_trackingGameId = "sm_buyItem";
		// base.Init must run first because it sets _level, which InitByBundle uses to pick the
		// level config.
		await base.Init(level);
		
		InitByBundle();

		checkNoteItemMgr = GetComponentInChildren<CheckNote>();
		stallMgr = GetComponentInChildren<Stall>();
		cartMgr = GetComponentInChildren<Cart>();
		// The child must be named exactly "ChecklistPopup"; otherwise Find returns null and
		// reading gameObject throws.
		checklistPopup = transform.Find("ChecklistPopup").gameObject;
		checklistPopup.SetActive(false);

		// This must follow InitByBundle, which refills the three category lists that are
		// concatenated here.
		itemSellConfigList = itemFoodConfigList.Concat(itemFruitConfigList).Concat(itemDrinkConfigList).ToList();

		StartPlay();
	}

	void InitByBundle()
	{
		string configJson = _configFile.text;
		_configData       = JsonUtility.FromJson<BuyItemsGameConfig>(configJson);

		buyItemType       = _configData._buyItemType;
		maxItemBuy        = _configData._maxItemBuy;
		maxItemSellInRow  = _configData._maxItemSellInRow;
		HINT_TIMER        = _configData._hint_time;
		
		// Falls back to the first entry when no level matches; for example, with levels 1, 2 and 3
		// and _level 5, level 1's items are used.
		BuyItemsLevelConfig config = _configData._levelConfig[0];
		foreach (var level in _configData._levelConfig)
		{
			if (level._level == _level)
			{
				config = level;
				break;
			}
		}

		LoadAllItemByLevel(config);
	}

	private void LoadAllItemByLevel(BuyItemsLevelConfig levelConfig)
	{
		LoadListItem(levelConfig._itemFoodConfigList, itemFoodConfigList);
		LoadListItem(levelConfig._itemDrinkConfigList, itemDrinkConfigList);
		LoadListItem(levelConfig._itemFruitConfigList, itemFruitConfigList);
	}

	/// <summary>
	/// Refills the serialized list in place. Asset paths are _bundlePath and the item path joined
	/// with no separator, so any separator must be part of the config strings.
	/// </summary>
	private void LoadListItem(List<BuyItemInputConfig> input, List<BuyItemConfig> output)
	{
		output?.Clear();

		foreach (var item in input)
		{
			Sprite    s  = _bundleData.LoadAsset<Sprite>(_configData._bundlePath + item._imagePath);
			AudioClip ac = _bundleData.LoadAsset<AudioClip>(_configData._bundlePath + item._audioPath);

			BuyItemConfig cfg = new BuyItemConfig();
			cfg.sprite         = s;
			cfg.audio          = ac;
			cfg.itemName       = item._name;
			cfg.isNeedPlate    = item._isNeedPlate;

			output.Add(cfg);
		}
	}

	/// <summary>
	/// The first unbought entry with the same sprite name takes the purchase. With two apples on
	/// the list, the first apple marks entry one, the second marks entry two, and a third apple
	/// fails.
	/// </summary>
	private void CheckItemToBuy(ItemSelling item)
	{
		if (item == null || checkNoteItemMgr == null || checkNoteItemMgr.GetListBuyItems().Count == 0)
		{
			return;
		}

		bool isCorrectItem = false;
		GameObject buyItemPrefab = null;

		foreach (var obj in checkNoteItemMgr.GetListBuyItems())
		{
			if (obj.GetComponent<ItemBuy>().IsBought())
			{
				continue;
			}

			if (item.GetSpriteName() == obj.GetComponent<ItemBuy>().GetSpriteNameItemBuy())
			{
				isCorrectItem = true;
				buyItemPrefab = obj;
				break;
			}
		}

		if (isCorrectItem && checkNoteItemMgr != null)
		{
		    // A correct purchase restarts the stall's hint countdown.
		    stallMgr.ResetTimeRemainHint();
			
			checkNoteItemMgr.SetItemBought(buyItemPrefab);
			cartMgr.AddBoughtItem(item);
			
			DoBuyItemSuccess(item);
		}
		else
		{
			DoBuyItemFail(item);
		}

		// Deselecting in both branches keeps FixedUpdate from checking the same item again on the
		// next step.
		stallMgr.CancelSelectItem(item);
	}

	private void DoBuyItemFail(ItemSelling item)
	{
		item.PlayAnimationBuyFailed();
		gameAudio.PlayOneShot(gameAudioClip[2]);
	}
	
	private void DoBuyItemSuccess(ItemSelling item)
	{
		StartCoroutine(PlaySuccessBuyItem(item));
		gameAudio.PlayOneShot(gameAudioClip[1]);
	}


	IEnumerator PlaySuccessBuyItem(ItemSelling item)
	{
		float jumpPosY = 5f;
		float jumpTime = 1f;
		int numJump = 1;

		Vector3[] v = new Vector3[4];
		cartMgr.GetComponent<RectTransform>().GetWorldCorners(v);
		float cartWidth = Mathf.Abs((v[0] - v[2]).x);
	
		// The offset stays within a third of the cart's width around its centre; a cart 600 units
		// wide gives a value between -100 and 100.
		float posX = UnityEngine.Random.Range(-cartWidth/ 6, cartWidth / 6); // avoid grab outside the cart

		Transform vTrans = cartMgr.transform;
		item.transform.DOJump(new Vector3(vTrans.position.x + posX,vTrans.position.y), jumpPosY, numJump, jumpTime);
		Quaternion  r = item.transform.rotation;
		// The integer Range excludes its upper bound, so the added rotation is 0 to 88.
		int randomRotate = UnityEngine.Random.Range(0, 89);
		item.transform.DORotate(new Vector3(r.x, r.y, r.z + randomRotate), 0.5f, RotateMode.Fast);
		item.transform.DOScale(1.3f, 0.5f);
		yield return new WaitForSeconds(1);
	}

	IEnumerator PlayFailAnimation(ItemSelling item)
	{
		item.transform.DOScale(1.3f, 0.5f);
		yield return new WaitForSeconds(0.3f);
		item.transform.DOScale(1f, 0.2f);
	}

	IEnumerator PlaySoundStartGame()
	{
		yield return new WaitForSeconds(gameAudioClip[7].length + 1.5f);
		gameAudio.PlayOneShot(gameAudioClip[4]);
	}

	IEnumerator PlaySoundQuitGame()
	{
		gameAudio.PlayOneShot(gameAudioClip[0]);
		yield return new WaitForSeconds(gameAudioClip[0].length);
	}

	protected override void StartPlay()
	{
		base.StartPlay();
	}

	/// <summary>
	/// base.ForceQuit unloads the bundle and notifies listeners before this object is destroyed.
	/// </summary>
	protected override void ForceQuit()
	{
		Debug.Log("ForceQuit");
		bgMusic.Pause();
		
		FindObjectOfType<MarketGamesLoader>().SetActiveNumPlay(true);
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

	private void Start()
	{
		StartCoroutine(PlaySoundStartGame());
	}

	void FixedUpdate()
	{
		if (IsGameDone())
		{
			ShowChecklistPopup();
		}
		else if (stallMgr && stallMgr.GetListItemSelected().Count > 0)
		{
			// Walks a copy of the selection, so changes made to it during CheckItemToBuy do not
			// disturb the loop.
			foreach (var item in stallMgr.GetListItemSelected().ToArray())
			{
				CheckItemToBuy(item);
			}
		}
	}

	/// <summary>
	/// Plays a congratulations voice, waits two seconds, fills and shows the popup, plays clip 3
	/// and waits for its length (converted to milliseconds), then starts reading the checklist
	/// aloud.
	/// </summary>
	private async void ShowChecklistPopup()
	{
		if (isShowPopup)
		{
			return;
		}
		
		isShowPopup = true;
		StartCoroutine(StartVoiceCongrats());
		await UniTask.Delay(2000);
		
		checklistPopup.SetActive(true);
		checklistPopup.GetComponent<ChecklistPopup>().LoadChecklistPopup(checkNoteItemMgr.GetListBuyItems());
		
		gameAudio.PlayOneShot(gameAudioClip[3]);
		
		await UniTask.Delay((int)(gameAudioClip[3].length * 1000));
		gameAudio.PlayOneShot(gameAudioClip[5]);
		StartCoroutine(StartVoiceChecklist());
	}

	/// <summary>
	/// After clip 5, each child under ChecklistItem is revealed and its sound is played in order,
	/// two seconds apart; every child needs an ItemBuy on its root.
	/// </summary>
	private IEnumerator StartVoiceChecklist()
	{
		gameAudio.PlayOneShot(gameAudioClip[5]);
		yield return new WaitForSeconds(gameAudioClip[5].length);
		
		// read txt name
		var childTrans = checklistPopup.transform.Find("ChecklistItem");
		for (int i = 0; i < childTrans.childCount; i++)
		{
			var itemSound = childTrans.GetChild(i).gameObject.GetComponent<ItemBuy>();

			itemSound.ShowInChecklist();
			gameAudio.PlayOneShot(itemSound.sound);

			yield return new WaitForSeconds(2f);
		}
	}

	private IEnumerator StartVoiceCongrats()
	{
		var i = UnityEngine.Random.Range(0,gameCongratsClip.Count);
		gameAudio.PlayOneShot(gameCongratsClip[i]);
		
		yield return new WaitForSeconds(gameCongratsClip[i].length + 1f);
	}
	
	/// <summary>
	/// Draws with replacement, so the shopping list can contain the same item more than once.
	/// </summary>
	public BuyItemConfig GetRandomItemBuy()
	{
		List<BuyItemConfig> lstItemBuyConfigs = GetBuyItemConfigsList();
		int id = UnityEngine.Random.Range(0, lstItemBuyConfigs.Count);
		return lstItemBuyConfigs[id];
	}

	public BuyItemConfig GetRandomItemSell()
	{
		List<BuyItemConfig> lstSellItemConfigs = itemSellConfigList;
		int id = UnityEngine.Random.Range(0, lstSellItemConfigs.Count);
		return lstSellItemConfigs[id];
	}
}
