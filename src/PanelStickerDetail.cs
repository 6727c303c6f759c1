/*
 * Shows one sticker topic, picked by id. An unlocked topic builds one item per sticker from the
 * server topic list and loads their saved positions. It also lists thumbnails whose clicks go to
 * OnUserChooseSticker. A locked topic shows up to six shadowed previews and the level that unlocks
 * it. Choosing a sticker must pass weekly and daily limits and opens a confirm popup;
 * OnGoToLession then saves the choice to LocalStickerProfile and loads the home scene. Leaving
 * uploads item positions and hands control back to PanelSticker, with mLifeTime timing the visit
 * for analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using TMPro;
using Lean.Localization;
using UnityEngine.Analytics;
using System;
using StaticConfig;

public class PanelStickerDetail : MonoBehaviour {

	public GameObject ListItemStickerParent;
	public GameObject StickerDetailPrefab;
	public int id;
	public string mTopicName;
	public GameObject mListStickerContent;
	public GameObject mUnlockStickerPopup;
	public GameObject mDailyLimitPopup;
	public GameObject mWeeklyLimitPopup;
	public GameObject mNewStickerPanel;
	public GameObject mNewStickerImg;
	public GameObject mTopicNameTxt;
	public bool mIsUnlocked;
	public GameObject mLockPanel;
	public GameObject mListShadowStickers;
	public GameObject mlockBg;
	public TextMeshProUGUI mLockTopicName;
	public TextMeshProUGUI mLockTopicDetail;
	public TextMeshProUGUI mLevelUnlockTxt;
	public TextMeshProUGUI mLevelUnlockDetailTxt;
	public int mUnlockLvl = 1;
	public Material mShadowMat;
	public ParticleSystem mConfestiVFX;
	public AudioClip mlockedAudio;
	public int mTotalSticker;
	public int mUnlockedSticker;
	/// <summary>
	/// Seconds since this panel started, summed in Update and read in minutes when leaving.
	/// </summary>
	private float mLifeTime;
	/// <summary>
	/// Sticker picked in the confirm popup; -1 means none. This is the value OnGoToLession saves.
	/// </summary>
	private int mChoosedStickerId = -1;
	public GameObject mImgStickPref;

	/// <summary>
	/// Logs the entry first, then mIsUnlocked picks which of the two scenes is built, so it must be
	/// set before Start runs.
	/// </summary>
	void Start(){
		UsingFirebaseAnalytic.instance.EnterStickerDetail (id);
		if(mIsUnlocked){
			InitStickers();
			mLockPanel.SetActive(false);
		}else{
			mLockPanel.SetActive(true);
			InitLockedSence();
		}
	}

	/// <summary>
	/// Plays the locked sound only when Define.isVietNamVersion returns true; otherwise the click
	/// does nothing.
	/// </summary>
	public void OnClickLockedBtn(){
        if (Define.isVietNamVersion())
        {
            SoundManager.instance.PlayClip(mlockedAudio);
        }
	}

	private void InitStickers(){
		mTopicNameTxt.GetComponent<TextMeshProUGUI>().text = mTopicName;
		mNewStickerPanel.SetActive(false);
		mNewStickerImg.SetActive(false);
		mUnlockStickerPopup.SetActive(false);
		mDailyLimitPopup.SetActive(false);
		mWeeklyLimitPopup.SetActive(false);
		// Only the topic whose id matches this panel is used, with one item per sticker. The
		// registered OnStickerInitDone callback adds each item's thumbnail to the list.
		for(int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++){
			if(APIRequest.instance.dataListStickerTopic[i].id == id){
				if(APIRequest.instance.dataListStickerTopic[i].stickers != null){
					for(int j = 0; j < APIRequest.instance.dataListStickerTopic[i].stickers.Count; j++){
						GameObject item = Instantiate(StickerDetailPrefab,ListItemStickerParent.transform);
						ItemSticker itemScript = item.GetComponent<ItemSticker>();
						itemScript.urlImg = APIRequest.instance.dataListStickerTopic[i].stickers[j].filePath;
						itemScript.urlAudio = APIRequest.instance.dataListStickerTopic[i].stickers[j].voicePath;
						itemScript.idLesson = APIRequest.instance.dataListStickerTopic[i].stickers[j].lessonId;
						itemScript.id = APIRequest.instance.dataListStickerTopic[i].stickers[j].id;
						itemScript.topicId = APIRequest.instance.dataListStickerTopic[i].stickers[j].topicId;
						itemScript.postionSticker = APIRequest.instance.dataListStickerTopic[i].stickers[j].defaultPos;
						itemScript.RegisterInitCallback(OnStickerInitDone);

						int stickerId = APIRequest.instance.dataListStickerTopic[i].stickers[j].id;
						if(LocalStickerProfile.Instance.IsStickerUnlocked(stickerId)){
							itemScript.SetUnlockState(true);
							// The sticker from the last unlock is marked pinned and handed to the
							// UnpinedStickerCtrl on mNewStickerImg.
							if(stickerId == LocalStickerProfile.Instance.mUnpinedSticker){
								itemScript.SetPinedState(true);
								mNewStickerImg.GetComponent<UnpinedStickerCtrl>().ActivePinFearture(item.GetComponent<ItemSticker>());
							}
						}else{
							itemScript.SetUnlockState(false);
						}
					}
				}
			}
		}
		// Positions are fetched after all items exist, because the callback moves the children of
		// ListItemStickerParent.
		GetPosSticker();
	}

	private void InitLockedSence(){
		// The locked background reuses this panel's own sprite.
		mlockBg.GetComponent<Image>().sprite = gameObject.GetComponent<Image>().sprite;
		for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++){
			if (APIRequest.instance.dataListStickerTopic[i].id == id){
				if (APIRequest.instance.dataListStickerTopic[i].stickers != null){
					for(int j = 0 ; j < APIRequest.instance.dataListStickerTopic[i].stickers.Count ; j++){
						// Only the first six stickers get a shadow preview. Each goes into the
						// matching child of mListShadowStickers, so it needs at least as many
						// children as previews shown.
						if(j < 6){
							GameObject img = mListShadowStickers.transform.GetChild(j).gameObject;
							Define.LoadImage(APIRequest.instance.dataListStickerTopic[i].stickers[j].filePath,  img);
							img.GetComponent<Image>().material = mShadowMat;
						}
					}
				}
			}
		}
		var tempTopicName = mTopicName;
		// Names longer than 7 characters are cut to 7 and get an ellipsis, so "Vegetables" becomes
		// "Vegetab...".
		if (mTopicName.Length > 7){
			tempTopicName = mTopicName.Substring(0,7);
			tempTopicName = tempTopicName + "...";
		}
		mLockTopicName.text = tempTopicName;
		// A locked topic always shows 0 of mTotalSticker.
		mLockTopicDetail.text = "0/"+mTotalSticker + " stickers >>";

		// Both translations take mUnlockLvl as their first format argument.
		var txt1 = LeanLocalization.GetTranslationText("sticker/stickerLvl");
		txt1 = string.Format(txt1, mUnlockLvl);
        mLevelUnlockTxt.text = txt1;
        var txt2 = LeanLocalization.GetTranslationText("sticker/unlockStickerAt");
        txt2 = string.Format(txt2, mUnlockLvl);
        mLevelUnlockDetailTxt.text = txt2;
	}

	void Update() {
        mLifeTime += Time.deltaTime;
    }

    /// <summary>
    /// Called per sticker item with its loaded sprite. It adds a clickable thumbnail and registers
    /// the sticker with StickerManager. For the pinned sticker it also shows the new-sticker panel
    /// with the sprite StickerManager now holds.
    /// </summary>
    public void OnStickerInitDone(Sprite s, int stickerId, bool unlocked){
		var sImg = Instantiate(mImgStickPref, mListStickerContent.transform);
		StickerImgCtrl stickerCtrl = sImg.GetComponent<StickerImgCtrl>();
		stickerCtrl.mId = stickerId;
		stickerCtrl.mTopicId = id;
		stickerCtrl.mIsUnlocked = unlocked;
		stickerCtrl.RegisterClickCB(OnUserChooseSticker);
		sImg.GetComponent<Image>().sprite = s;
		StickerManager.Instance.AddSticker(s, stickerId, id);
		if(LocalStickerProfile.Instance.mUnpinedSticker != -1 && LocalStickerProfile.Instance.mUnpinedSticker == stickerId){
			mNewStickerPanel.SetActive(true);
			mNewStickerImg.SetActive(true);
			mNewStickerImg.GetComponent<Image>().sprite = StickerManager.Instance.GetStickerDefById(LocalStickerProfile.Instance.mUnpinedSticker).mSprite;
		}
	}

	/// <summary>
	/// The limit sound plays only when a popup is shown, not when it is hidden.
	/// </summary>
	public void OnSetVisibleLimitPopup(eStickerLimitPopupType type, bool isActive){
		switch(type){
		case eStickerLimitPopupType.E_Daily:
			mDailyLimitPopup.SetActive(isActive);
			if(isActive){
				SoundManager.instance.PlayFxSound(SoundManager.instance.STICKER_DAILY_LIMIT);
			}
			break;
		case eStickerLimitPopupType.E_Weekly:
			mWeeklyLimitPopup.SetActive(isActive);
			if(isActive){
				SoundManager.instance.PlayFxSound(SoundManager.instance.STICKER_WEEKLY_LIMIT);
			}
			break;
		}
	}

	public void HideAllLimitPopup(){
		mWeeklyLimitPopup.SetActive(false);
		mDailyLimitPopup.SetActive(false);
	}

	public void OnUserChooseSticker(int id, Sprite s){
		DateTime d = DateTime.Now;
		// The weekly count resets the first time this runs in a new week; weekStarted keeps the day
		// of year of that week's Monday.
		var monday = d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7)).DayOfYear;
		// Example: on a Sunday DayOfWeek is 0 and (0+6)%7 is 6, so monday is six days back. On a
		// Wednesday (3+6)%7 is 2, two days back.
		if(PlayerPrefs.GetInt("weekStarted", 0) != monday){
			PlayerPrefs.SetInt("weekStarted", monday);
			PlayerPrefs.SetInt("WeeklyStickerCount", 0);
		}
		var count = PlayerPrefs.GetInt("WeeklyStickerCount", 0);
		// The weekly limit is 8 and the daily limit is 2. Only LocalStickerProfile.DoUnlockSticker
		// raises these counters; this method only reads and resets them. With the weekly count at
		// 8, the weekly popup shows instead.
		if(count < 8){
			var now = System.DateTime.Now.Date;
			var day = now.DayOfYear;
			var check = PlayerPrefs.GetInt("StickerCheckDay", -1);
			// The daily count resets when the stored day of year differs from today's; the default
			// of -1 forces a reset on first use.
			if(day != check){
				PlayerPrefs.SetInt("StickerCheckDay", day);
				PlayerPrefs.SetInt("numOfUnlockSticker", 0);
			}

			var count1 = PlayerPrefs.GetInt("numOfUnlockSticker", 0);
			if(count1 < 2){
				mUnlockStickerPopup.SetActive(true);
				mUnlockStickerPopup.transform.GetChild(0).Find("stickerImg").GetComponent<Image>().sprite = s;
				// Kept until OnGoToLession saves it or CloseChooseStickerPopup clears it.
				mChoosedStickerId = id;
			}else{
				OnSetVisibleLimitPopup(eStickerLimitPopupType.E_Daily, true);
				// Confetti plays with either limit popup.
				mConfestiVFX.Play();
			}
		}else{
			OnSetVisibleLimitPopup(eStickerLimitPopupType.E_Weekly, true);
			mConfestiVFX.Play();
		}
	}

	public void OnGoToLession(){
		// Fallback lesson key used when there is no profile data or every level is finished;
		// otherwise the first unfinished level found in levelInfos replaces it.
		string lession = "24";
		if(APIRequest.instance.profileUser.data != null){
			foreach(KeyValuePair<string, LevelInfo> level in APIRequest.instance.profileUser.data.levelInfos){
				if(!level.Value.isFinishedLevel){
					lession = level.Key;
					break;
				}
			}
		}
		// int.Parse throws if the chosen key is not numeric.
		PlayerPrefs.SetInt ("LevelId", int.Parse(lession));
		int levelId = 1;
		// levelId stays 1 unless a home item's id matches the lesson; if several match, the last
		// one wins.
		if(lession != "-1"){
			foreach (var item in APIRequest.instance.dataHome.data)
			{
				if(item.id == int.Parse(lession)){
					levelId = item.levelId;
				}
			}
		}

		// Minutes on screen are bucketed for analytics. 250 seconds is about 4.17 minutes, giving
		// "3-5"; under 3 gives "-3" and 5 or more gives "+5".
		var lifeTime1 = mLifeTime / 60f;
		var accesTime = "-3";

		if(lifeTime1 < 3){
			accesTime = "-3";
		}
		else if(lifeTime1 < 5){
			accesTime = "3-5";
		}else{
			accesTime = "+5";
		}

		LocalStickerProfile.Instance.mIsEnterLastLession = true;
		// Stores the popup choice, or -1, in the profile for DoUnlockSticker to pick up, and saves
		// the profile.
		LocalStickerProfile.Instance.SaveChooseSticker(mChoosedStickerId);

		UsingFirebaseAnalytic.instance.StickerGotoLession(mChoosedStickerId);

		PlayerPrefs.SetString("TextLevel" ,levelId.ToString ());
		UsingFirebaseAnalytic.instance.ExitStickerDetail(id, accesTime, "goto_lession");
		DataManager.Instance.jalnenixKeyBool.isNotShowPopupFull = true;
		Define.loadScene (Define.SCENE_HOME);
	}

	public void CloseChooseStickerPopup(){
		mUnlockStickerPopup.SetActive(false);
		UsingFirebaseAnalytic.instance.CancleChooseSticker(mChoosedStickerId);
		// Resetting to -1 means a later OnGoToLession saves no choice.
		mChoosedStickerId = -1;
	}

	public void OnClickBack(){
		// Maps each item's ItemSticker id to its anchored x, y and a trailing 0. For a repeated id
		// the first child wins. The map is serialized as a JSON object from id to that array.
		Dictionary<int, float[]> PositionSort = new Dictionary<int, float[]>();
		PositionSort.Clear();
		for(int i = 0; i < ListItemStickerParent.transform.childCount; i++){
			float[] a = { ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x,ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y, 0};
			if (!PositionSort.ContainsKey(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id))
				PositionSort.Add(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id, a);
		}
		Debug.Log(JsonConvert.SerializeObject(PositionSort));
		string positionSortedString = JsonConvert.SerializeObject(PositionSort);
		// With positions to save, teardown waits for the upload callback; otherwise the panel is
		// destroyed now. Destroy takes effect at frame end, so the parent is still reachable on
		// the next line.
		if(PositionSort.Count > 0){
			StartCoroutine(APIRequest.instance.ApiUpdateUserSetting(DataManager.Instance.jalnenixKeyProfile.profileid, DataManager.Instance.jalnenixKeyProfile.token, "SETTING_STICKER_POSITION", id.ToString(), positionSortedString, CallbackApiUpdateUserSetting));
		}else{
			Destroy(gameObject);
			gameObject.transform.parent.gameObject.GetComponent<PanelSticker>().OnEnter();
		}
		var lifeTime1 = mLifeTime / 60f;
		var accesTime = "-3";

		if(lifeTime1 < 3){
			accesTime = "-3";
		}
		else if(lifeTime1 < 5){
			accesTime = "3-5";
		}else{
			accesTime = "+5";
		}
		UsingFirebaseAnalytic.instance.ExitStickerDetail(id, accesTime, "exit");
	}

	private void GetPosSticker(){
		StartCoroutine(APIRequest.instance.ApiGetUserSetting(DataManager.Instance.jalnenixKeyProfile.profileid, DataManager.Instance.jalnenixKeyProfile.token, "SETTING_STICKER_POSITION", id.ToString(), CallbackApiGetPosSticker));
	}

	/// <summary>
	/// When the request fails, nothing moves and items keep their prefab positions.
	/// </summary>
	private void CallbackApiGetPosSticker(bool callback){
		if(callback){
			// Result code "1" means saved positions came back. Each saved position is used only if
			// x is within 600 and y within 300. Out of range or absent, the item falls back to its
			// "x,y" default string, such as "120,-45". Items with no default stay where they are.
			if(APIRequest.instance.dataGetUserSeting.resultCode == "1"){
				for (int i = 0; i < ListItemStickerParent.transform.childCount; i++)
				{
					if(APIRequest.instance.dataGetUserSeting.data.ContainsKey(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString())){
						if(Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0])<= 600 && Mathf.Abs(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1])<=300){
							ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][0],APIRequest.instance.dataGetUserSeting.data[ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id.ToString()][1]);
						}else{
							if(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker != null){
								string[] posArr = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker.Split(',');
								ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(posArr[0]),float.Parse(posArr[1]));
							}
						}
					}else{
						if(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker != null){
							string[] posArr = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker.Split(',');
							ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(posArr[0]),float.Parse(posArr[1]));
						}
					}
					// The pinned sticker's screen point becomes the target for UnpinedStickerCtrl,
					// taken after the item has moved.
					if(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id == LocalStickerProfile.Instance.mUnpinedSticker){
						Vector3 pos = Camera.main.WorldToScreenPoint(ListItemStickerParent.transform.GetChild(i).gameObject.transform.position);
						mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = pos;
					}
				}
			}else{
				// Any other result code applies the default positions to every item.
				for(int i = 0 ; i < ListItemStickerParent.transform.childCount ; i++){
					if(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker != null){
						string[] posArr = ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().postionSticker.Split(',');
						ListItemStickerParent.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(float.Parse(posArr[0]),float.Parse(posArr[1]));
					}
					if(ListItemStickerParent.transform.GetChild(i).GetComponent<ItemSticker>().id == LocalStickerProfile.Instance.mUnpinedSticker){
						Vector3 pos = Camera.main.WorldToScreenPoint(ListItemStickerParent.transform.GetChild(i).gameObject.transform.position);
						mNewStickerImg.GetComponent<UnpinedStickerCtrl>().mTarget = pos;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs whether or not the upload succeeded. Unlike OnClickBack, it finds PanelSticker anywhere
	/// in the scene rather than on the parent.
	/// </summary>
	public void CallbackApiUpdateUserSetting(bool callback){
		Destroy(gameObject);
		FindObjectOfType<PanelSticker>().OnEnter();
	}

	/// <summary>
	/// Shows items whose lesson id appears in a finished list for any home level the user has info
	/// for. The item for DataManager's IdlessonFinished also gets an endless 0.5 second yoyo scale
	/// to 0.8. Without profile data only that item is handled. Positions are fetched afterwards.
	/// </summary>
	private void UnlockSticker(){
		for(int i = 0; i < APIRequest.instance.dataHome.data.Count; i++){
			if(APIRequest.instance.profileUser.data != null){
				if(APIRequest.instance.profileUser.data.levelInfos.ContainsKey(APIRequest.instance.dataHome.data[i].id.ToString())){
					for(int j = 0; j < APIRequest.instance.profileUser.data.levelInfos[APIRequest.instance.dataHome.data[i].id.ToString()].lessonFinished.Count; j++){
						for(int k = 0; k < ListItemStickerParent.transform.childCount; k++){
							if(APIRequest.instance.profileUser.data.levelInfos[APIRequest.instance.dataHome.data[i].id.ToString()].lessonFinished[j] == ListItemStickerParent.transform.GetChild(k).GetComponent<ItemSticker>().idLesson.ToString()){
								ListItemStickerParent.transform.GetChild(k).gameObject.SetActive(true);
							}
							if(DataManager.Instance.jalnenixKeyString.IdlessonFinished == ListItemStickerParent.transform.GetChild(k).GetComponent<ItemSticker>().idLesson.ToString()){
								ListItemStickerParent.transform.GetChild(k).gameObject.SetActive(true);
								ListItemStickerParent.transform.GetChild(k).transform.DOScale (new Vector3(0.8f,0.8f,1), 0.5f).SetEase(Ease.Linear).SetLoops (-1, LoopType.Yoyo);
							}
						}
					}
				}
			}else{
				for(int j = 0; j < ListItemStickerParent.transform.childCount; j++){
					if(DataManager.Instance.jalnenixKeyString.IdlessonFinished == ListItemStickerParent.transform.GetChild(j).GetComponent<ItemSticker>().idLesson.ToString()){
						ListItemStickerParent.transform.GetChild(j).gameObject.SetActive(true);
						ListItemStickerParent.transform.GetChild(j).transform.DOScale (new Vector3(0.8f,0.8f,1), 0.5f).SetEase(Ease.Linear).SetLoops (-1, LoopType.Yoyo);
					}
				}
			}
		}
		GetPosSticker();
	}
}
