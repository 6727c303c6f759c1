/*
 * Represents one sticker topic tile. On Start it compares the topic's unlock level with the
 * player's progress to decide the lock state, shows a shortened title and an "unlocked/total"
 * count, and remembers those numbers. A click recomputes the lock state, instantiates a detail
 * panel under PanelSticker's canvas, hands it the topic data, and shows a loading indicator until
 * the detail background image arrives. SetProfileLevel and SetUnlockLvl only affect Start when
 * called before it runs.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;


public class TopicSticker : MonoBehaviour
{
	public Image imgTopic;
	public string urlBgTopicDetail;
	public string nameTopic;
	public int idTopic;
	private int CurentProfileLevel = 24;
	// Panel that display "Work hard to reach Below lvl to unlock
	public GameObject mLockPanel;
	// Using Display the lock panel
	private int mUnlockLevel = 1;

	private bool mUnclocked = false;
	private int mTotalSticker = 0;
	private int mUnlockedSticker = 0;

	public void SetProfileLevel(int levelId){
		CurentProfileLevel = levelId;
	}

	public void SetUnlockLvl(int lvl){
		mUnlockLevel = lvl;
	}

    public void Start()
	{

		int currentLvlId = 0;
		// Takes the levelId of the last home entry whose id equals the profile level; -1 or no
		// match leaves 0. Progress is that plus 1, or starting_level if higher. E.g. levelId 3 and
		// starting_level 2 give 4, so an unlock level of 5 stays locked.
		if (CurentProfileLevel!= -1) {
			foreach (var item in APIRequest.instance.dataHome.data) {
				if (item.id == CurentProfileLevel) {
					currentLvlId = item.levelId;
				}
			}
		}
		int value1 = currentLvlId+1;
		int value2 = APIRequest.instance.userInfo.users [0].starting_level;
		int value3 = Mathf.Max (value1, value2);
		if (mUnlockLevel <= value3) {
			mLockPanel.SetActive (false);
			mUnclocked = true;
		} else {
			mLockPanel.SetActive (true);
			mUnclocked = false;
		}

		string nameTopicString = nameTopic;
		// Titles over 10 characters become their first 10 plus "...", e.g. "Animals of Asia" shows
		// as "Animals of...".
		if (nameTopic.Length > 10) {
			nameTopicString = nameTopic.Substring (0, 10);
			nameTopicString += "...";
		}
		// Child 0 holds the title and child 1 the count label; both need a TextMeshProUGUI.
		transform.GetChild (0).gameObject.GetComponent<TextMeshProUGUI> ().text = nameTopicString;


        int unlockedCount = 0;
        DataListStickerTopic topicData = APIRequest.instance.dataListStickerTopic.Find(a=>a.id==idTopic);
       // Without topic data, the count label is left untouched and both totals stay 0.
       if (topicData!=null && topicData.stickers != null) {
			for (int i = 0; i < topicData.stickers.Count; i++) {
				if (LocalStickerProfile.Instance.IsStickerUnlocked (topicData.stickers [i].id)) {
					unlockedCount++;	
				}
			}
			transform.GetChild (1).gameObject.GetComponent<TextMeshProUGUI> ().text = ""+unlockedCount + "/"+topicData.stickers.Count 
				+ " stickers >>";

			mTotalSticker = topicData.stickers.Count;
			mUnlockedSticker = unlockedCount;
		}
	}

	public void OnClickTopic(bool isAuto )
	{
		int currentLvlId = 0;
		// Recomputes the lock state with the same rule as Start, so the detail panel gets the
		// current value.
		if (CurentProfileLevel!= -1) {
			foreach (var item in APIRequest.instance.dataHome.data) {
				if (item.id == CurentProfileLevel) {
					currentLvlId = item.levelId;
				}
			}
		}
		int value1 = currentLvlId+1;
		int value2 = APIRequest.instance.userInfo.users [0].starting_level;
		int value3 = Mathf.Max (value1, value2);

		if (mUnlockLevel <= value3) {
			mUnclocked = true;
		} else {
			mUnclocked = false;
		}

		SoundManager.instance.PlayFxSound ("roadmap_onclick");
		// Instantiate Panel Detail.
		PanelSticker panel = FindObjectOfType<PanelSticker> ();
		GameObject panelDetailTopic = GameObject.Instantiate (panel.PanelStickerDetail, panel.Canvas.transform);
		PanelStickerDetail detailTopic = panelDetailTopic.GetComponent<PanelStickerDetail>();
		if (detailTopic != null) {
			Debug.Log ("Click id Tocpic; " + idTopic);
			detailTopic.id = idTopic;
			detailTopic.mIsUnlocked = mUnclocked;
			detailTopic.mTopicName = nameTopic;
			detailTopic.mTotalSticker = mTotalSticker;
			detailTopic.mUnlockedSticker = mUnlockedSticker;
			detailTopic.mUnlockLvl = mUnlockLevel;
		}
		StartCoroutine (DelayShowLoading(panelDetailTopic, panel));
	}

	IEnumerator DelayShowLoading(GameObject obj, PanelSticker pn)
	{
		yield return new WaitForSeconds (0.5f);
		pn.Loading.SetActive (true);
		Define.LoadImage(urlBgTopicDetail, obj.gameObject);
		Image imgSticker = obj.GetComponent<Image>();
		// Polls once per frame until the loaded sprite is assigned; the loading indicator stays
		// visible until then.
		while (imgSticker.sprite == null) {
			yield return null;
		}
		pn.Loading.SetActive (false);
	}
}
