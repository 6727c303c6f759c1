/*
 * Keeps one shared registry of sticker definitions keyed by id, and looks up sticker file paths in
 * the topic data held by APIRequest.
 */
using UnityEngine;
using System.Collections.Generic;

public class StickerManager
{
	public static StickerManager Instance = new StickerManager();
	List<StickerDef> mListSticker = new List<StickerDef>();
	public bool mIsUnlockStickerFromLorrorixCall = false;
	public void AddSticker(Sprite s, int id, int topicId)
	{
		// A duplicate id keeps the first definition and drops the new sprite and topic.
		StickerDef pSticker = mListSticker.Find(x => x.mID == id);
		if (pSticker == null) {
			pSticker = new StickerDef (s, id, topicId);
			mListSticker.Add (pSticker);
		}
	}
	public StickerDef GetStickerDefById(int id)
	{
		return mListSticker.Find(x => x.mID == id);
	}

	/// <summary>
	/// Scans every topic's stickers in order and returns the first matching filePath, or null when
	/// no id matches.
	/// </summary>
	public string GetStickerUrlById(int id) {
		for (int i=0; i<APIRequest.instance.dataListStickerTopic.Count; i++) {
			for (int j=0; j<APIRequest.instance.dataListStickerTopic[i].stickers.Count; j++) {
				if (APIRequest.instance.dataListStickerTopic [i].stickers [j].id == id) {
					return APIRequest.instance.dataListStickerTopic [i].stickers [j].filePath;
				}
			}
		}
		return null;
	}

	public void ClearAllSticker()
	{
		mListSticker.Clear ();
	}
}
