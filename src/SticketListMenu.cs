/*
 * Drives the sticker album screen. Each time it is enabled, it hides the unpin overlay, allows
 * horizontal scrolling and refreshes every sticker slot on every page. It recolors the page
 * indicator dots when the page changes. Disabling resets the same overlay and scroll state, and
 * the back button hands control to the main event menu.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SticketListMenu : MonoBehaviour
{
	public GameObject mListPageParent;
	public Color mPageDisColor;
	public Color mPageFocusColor;
	/// <summary>
	/// the lis sticker of a page, six sticker each one is item
	/// </summary>
	public List<GameObject> mListStickerPage;

	public GameObject mUnpinSticker;
	public GameObject mScrollView;
	public GameObject mMainEventMenu;
	void Start()
	{
		
	}

	public void OnEnable()
	{
        // Hide pin in view
		mUnpinSticker.transform.parent.gameObject.SetActive (false);
		mScrollView.GetComponent<ScrollRect> ().horizontal = true;

        // Update Shole list of Topic, using data from server to update local state of sticker data
		foreach (var pge in mListStickerPage) {
			// Every child of a page must carry a TetStickerCtrl.
			int count = pge.transform.childCount;
			for (int i = 0; i < count; i++) {
				pge.transform.GetChild (i).GetComponent<TetStickerCtrl> ().UpdateState ();
			}
		}
    }

	IEnumerator DoMoveToPage(int pageIndex)
	{
		yield return new WaitForSeconds (0.2f);
		// Shifts the scroll content 1333 units left per page, e.g. page 2 gives x = -2666, then
		// locks horizontal scrolling until OnEnableScroll.
		mScrollView.transform.GetChild (0).transform.GetChild (0).GetComponent<RectTransform>().anchoredPosition = new Vector2(pageIndex * -1333, 0);
		mScrollView.GetComponent<ScrollRect> ().horizontal = false;
	}

    public void OnEnableScroll()
    {
        mScrollView.GetComponent<ScrollRect> ().horizontal = true;
    }

	void OnDisable()
	{
		mUnpinSticker.transform.parent.gameObject.SetActive (false);
		mScrollView.GetComponent<ScrollRect> ().horizontal = true;
	}

	void Update () {
		
	}
	public void OnPageChange(int page)
	{
		int count = mListPageParent.transform.childCount;
		for (int i = 0; i < count; i++) {
			GameObject tmp = mListPageParent.transform.GetChild (i).gameObject;
			// Children without an Image are skipped but still take an index, so page counts every
			// child of mListPageParent.
			if (tmp.GetComponent<Image> () != null) {
				if (i == page) {
					tmp.GetComponent<Image> ().color = mPageFocusColor;
				} else {
					tmp.GetComponent<Image> ().color = mPageDisColor;
				}
			}
		}
    }

    public void OnClickBack()
    {
        this.gameObject.SetActive(false);
        mMainEventMenu.SetActive(true);
    }
}
