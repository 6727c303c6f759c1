/*
 * Thumbnail that grays out a locked sticker in Start. On click it passes its id and sprite to each
 * registered callback; clicks on unlocked stickers do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickerImgCtrl : MonoBehaviour{

	public int mId;
	public int mTopicId;
	public bool mIsUnlocked;
	private List<OnSticketClickCB> mListClickCB = new List<OnSticketClickCB>();
	public Material mGrayMat;


	public void RegisterClickCB(OnSticketClickCB cb){
		mListClickCB.Add(cb);
	}

	void Start () {
		if(!mIsUnlocked){
			gameObject.GetComponent<Image>().material =  mGrayMat;
		}
	}

	public delegate void OnSticketClickCB(int id, Sprite sprite);

	public void OnClick(){
		if(!mIsUnlocked){
			var s = gameObject.GetComponent<Image>().sprite;
			foreach(var cb in mListClickCB){
				if(cb != null){
					cb(mId, s);
				}
			}
		}
	}

	void Update () {
		
	}
}
