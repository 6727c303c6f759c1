/*
 * Lets the player drag a newly won sticker onto its slot. Three seconds after Start, unless the
 * sticker has been touched, a looping hint moves a guide object from this sticker toward the
 * ItemSticker set by ActivePinFearture, which must be set before the hint or a release. Pointer
 * down hides the hint for good and starts following the pointer. On mouse release, the ItemSticker
 * is placed at this object's local position, an effect plays, this image and the pin panel hide,
 * and the profile's unpinned id is cleared and saved.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnpinedStickerCtrl : MonoBehaviour {
	
	public GameObject mVFX;
	public Vector3 mTarget = Vector3.zero;
	Vector3 mPreviosMousePos = Vector3.zero;
	// To calculate the delta distance
	Vector3 mStartTouchPos = Vector3.zero;
	// To store the previous touch position
	bool mIsMoving = false;
	Vector2 mDefaultPos;
	Vector3 _offsetPosition;
	Canvas _mainCanvas;
	ItemSticker mItemSticker;
	
	public GameObject mPinPanel;
	public GameObject mGuildingObj;
	// Guilding when pin sticker hang over some time
	Sequence mGuildingSequence;
	// Sequence to play guilding animation
	bool mIsGuildingShow = false;
	// To check the guilding show or not
	void Start () {
		mDefaultPos = GetComponent<RectTransform>().anchoredPosition;

		Invoke ("ShowGuilding", 3f);
	}

	public void ActivePinFearture(ItemSticker item)
	{
		mItemSticker = item;
	}

	void ShowGuilding()
	{
		if (mIsGuildingShow) {
			return;
		}

		Vector3 startPos = gameObject.transform.position;
		startPos.y -= 0.8f;
		startPos.x += 0.8f;
		mGuildingObj.transform.position = startPos;
		mGuildingObj.SetActive (true);
		Vector3 endPos = mItemSticker.transform.position;
		Vector3[] v = new Vector3[4];
		mItemSticker.GetComponent<RectTransform>().GetWorldCorners(v);

		// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right; with a pivot of 0
		// on an axis, half the corner span is added so the hint aims at the sticker's middle.
		if (mItemSticker.GetComponent<RectTransform> ().pivot.x == 0f) {
			endPos.x += (Mathf.Abs ((v [0] - v [2]).x) / 2f);
		}
		if (mItemSticker.GetComponent<RectTransform> ().pivot.y == 0f) {
			endPos.y += (Mathf.Abs ((v [0] - v [1]).y) / 2f);
		}
		endPos.y -= 0.5f;
		endPos.x += 0.5f;

		// Stopping a still-playing sequence before building a new one keeps two hints from
		// tweening the same object.
		if (mGuildingSequence != null && mGuildingSequence.IsPlaying ()) {
			mGuildingSequence.Kill ();
		}
		mGuildingObj.GetComponent<RectTransform> ().localScale = Vector3.one;
		mGuildingSequence = DOTween.Sequence ();
		
		// Travel time grows with distance, e.g. 5 world units take 0.7 s. Each cycle is 1.56 s of
		// pulses, the move, then 1.2 s of pulses, repeated forever.
		float moveTime = Vector3.Distance (endPos, startPos) * 0.14f;
		mGuildingSequence.Append(mGuildingObj.GetComponent<RectTransform>().DOScale (new Vector3 (0.8f, 0.8f, 0.8f), 0.39f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear)).
		Append(
			mGuildingObj.transform.DOMove(endPos, moveTime).SetEase(Ease.Linear)
		).Append(
			mGuildingObj.GetComponent<RectTransform>().DOScale (new Vector3 (0.8f, 0.8f, 0.8f), 0.3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear)
			).SetLoops (-1, LoopType.Restart);
	}

	public void OnPointerDown()
	{
		mIsGuildingShow = true;
		mGuildingObj.SetActive (false);

		mIsMoving = true;

		if(_mainCanvas == null)
		{
			_mainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle((_mainCanvas.transform as RectTransform),(Vector2)Input.mousePosition, _mainCanvas.worldCamera, out localPoint);

		// Storing the gap between pointer and sticker keeps the sticker from jumping under the
		// pointer when the drag begins.
		_offsetPosition = _mainCanvas.transform.TransformPoint(localPoint) - transform.position;		
	}


	void Update () {
		if (mIsMoving) {

			Vector2 localPoint;
			RectTransformUtility.ScreenPointToLocalPointInRectangle( (_mainCanvas.transform as RectTransform), (Vector2)Input.mousePosition, _mainCanvas.worldCamera, out localPoint );
	
			transform.position =  _mainCanvas.transform.TransformPoint(localPoint) - _offsetPosition;
			
			// Release is polled here rather than taken from a pointer-up event, and OnUserReleased
			// runs before the drag flag clears.
			if (Input.GetMouseButtonUp (0)) {
				OnUserReleased();
				mIsMoving = false;
			}
		}
	}
	public void OnUserReleased()
	{
		mItemSticker.SetPinedState (false);
		
		mVFX.GetComponent<ParticleSystem> ().Play ();
		gameObject.GetComponent<Image> ().enabled = false;
		// Only x and y are copied, so the ItemSticker's local z becomes 0.
		mItemSticker.GetComponent<RectTransform> ().localPosition = new Vector2(gameObject.GetComponent<RectTransform>().localPosition.x, 
						gameObject.GetComponent<RectTransform>().localPosition.y);
		mPinPanel.SetActive (false);
		
		LocalStickerProfile.Instance.mUnpinedSticker = -1;
		LocalStickerProfile.Instance.SaveProfile ();
	}
	
	public void OnReturnFinish()
	{
	}
}
