/*
 * Keeps the player's sticker state in one shared Instance, saved as JSON in the persistent data
 * folder. It holds the unlocked sticker ids, a chosen sticker waiting to be unlocked, and the
 * sticker to pin on screen. A choice is stored through SaveChooseSticker. DoUnlockSticker later
 * turns that choice, or a fallback, into an unlocked id and clears the choice. Every save writes
 * the whole Instance. LoadProfile swaps Instance for the loaded copy, so references taken before
 * loading still point at the old object.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

[System.Serializable]
public class LocalStickerProfile{// save local sticker unlocked, to user profile
	public static LocalStickerProfile Instance = new LocalStickerProfile();

	public List<int> mListUnlockedSticker;
	public int mChoosedSticker = -1; // user chosed sticker (use comfirmed from UnlockedStickerPopup
	public int mUnpinedSticker = -1; // sticker will auto place on screean, user no need to click
	public bool mIsEnterLastLession;
	public bool mIsUnlockStickerFromLorrorixCall;

	/// <summary>
	/// Private, so JsonUtility leaves it out of the JSON; only the public fields are stored.
	/// </summary>
	private string DATA_PATH = "sp.json";

	private LocalStickerProfile(){
		mListUnlockedSticker = new List<int>();
	}

	public void LoadProfile(){
		string path = Path.Combine(Application.persistentDataPath, DATA_PATH);
		if(File.Exists(path)){
			var dataAsJson = File.ReadAllText(path);
			var loadedData = JsonUtility.FromJson<LocalStickerProfile>(dataAsJson);
			if(loadedData != null){
				// Instance is replaced only when parsing gives an object; a missing file or a null
				// result keeps the current Instance and its defaults.
				Instance = loadedData;
			}
		}		
	}

	public void SaveProfile(){
		// Serializes Instance rather than this object, so calling it on any other copy still saves
		// the shared one.
		string data = JsonUtility.ToJson(Instance);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, DATA_PATH), data);
	}

	public bool IsStickerUnlocked(int id){
		foreach(var i in mListUnlockedSticker){
			if(id == i){
				return true;
			}
		}
		return false;
	}

	public void SaveChooseSticker(int stickerId){
		mChoosedSticker = stickerId;
		SaveProfile();
	}

	public void OverideProfileFromServer(List<int> listUnlockedSticker){
		// Skipped while a LorrorixCall unlock is in progress, so the server list cannot overwrite it.
		if(!StickerManager.Instance.mIsUnlockStickerFromLorrorixCall){
			mListUnlockedSticker = listUnlockedSticker;
			SaveProfile();
		}
	}

	public int GetChooseSticker(){
		return mChoosedSticker;
	}

	/// <summary>
	/// Scans topics and their stickers in the order the server list holds them and returns the
	/// first sticker not yet unlocked. Returns -1 when all are unlocked or no topic has stickers.
	/// </summary>
	private int GetAvailableSticker(){
		for(int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++){
			if(APIRequest.instance.dataListStickerTopic[i].stickers != null){
				foreach(var sticker in APIRequest.instance.dataListStickerTopic[i].stickers){
					if(!IsStickerUnlocked(sticker.id)){
						return sticker.id;
					}
				}
			}
		}
		return -1;
	}

	public void DoUnlockSticker(){
		int chooseID = GetChooseSticker();
		bool i = false;
		string param = "";
		if(chooseID != -1){//user Choose sticker then we auto unlock it
			i = true;
			mUnpinedSticker = chooseID;
			param = "UserChoose";
			// These two counters are the weekly and daily tallies that
			// PanelStickerDetail.OnUserChooseSticker checks against its limits of 8 and 2.
			var count = PlayerPrefs.GetInt("WeeklyStickerCount", 0);
			count ++;
			PlayerPrefs.SetInt("WeeklyStickerCount", count);

			var count1 = PlayerPrefs.GetInt("numOfUnlockSticker", 0);
			count1 ++;
			PlayerPrefs.SetInt("numOfUnlockSticker", count1);
		}else{// we will check random func / default unlock by lession id 
			// With no choice, the last lesson's sticker is used unless it is already unlocked; in
			// that case the first free sticker is taken.
			var lastLessionSticker = DataManager.Instance.jalnenixKeyInt.idSticker;
			if(IsStickerUnlocked(lastLessionSticker)){
				var tmpStickerId = GetAvailableSticker();
				if(tmpStickerId != -1){
					i = true;
					mUnpinedSticker = tmpStickerId;
					param = "RandomSticker";
				}else{
					param = "NoStickerLeft";
				}
			}else{
				i = true;
				mUnpinedSticker = lastLessionSticker;
				param = "LesionSticker";
			}
		}
		UsingFirebaseAnalytic.instance.UnlockSticker(mUnpinedSticker, param);
		Instance.mListUnlockedSticker.Add(mUnpinedSticker);
		// Clearing the choice with -1 also saves the profile, which stores the id added just
		// above.
		Instance.SaveChooseSticker(-1);
	}
}
