/*
 * Slides a list panel between a shown position (y 72.5) and a hidden one (y -52.5), turning the
 * toggle button's child 180 degrees when shown. A shown panel hides itself after IDLE_TIME seconds
 * without scrolling, and any scroll change restarts that count.
 */
using UnityEngine;
using DG.Tweening;

public class stickerDetailListCtrl : MonoBehaviour
{
	public float MOVE_DURATION = 0.5f;
	public float IDLE_TIME = 3f;
	public GameObject mControlBtnChild;
	float POS_DEFAUL = 72.5f;
	public eListViewStatus mStatus;

	bool mAutoHide = true;
	float mShowTimeCounter = 0;
	Tween mTween       = null;

    bool mIsMoving = false;

	void Start()
	{
		// Fires once and acts only if ChangeStatus has not run yet, since every call to it clears
		// mAutoHide.
		Invoke ("OnTrigetAutoHide", IDLE_TIME);
        GetComponent<UnityEngine.UI.ScrollRect> ().onValueChanged.AddListener(OnScrollViewChange);
	}

    public void OnScrollViewChange(Vector2 value)
    {
        mShowTimeCounter = 0;
    }

	void OnTrigetAutoHide(){
		if (mAutoHide) {
			ChangeStatus ();
		}
	}

	public void ChangeStatus()
	{
		// Calls during a slide are ignored; the tween's OnComplete sets the final status.
		if (mIsMoving) {
			return;
		}
		if (mTween != null) {
			mTween.Kill ();
			mTween = null;
		}
			
		mAutoHide = false;

		Vector2 posTmp = GetComponent<RectTransform> ().anchoredPosition;

		switch (mStatus) {
		case eListViewStatus.HIDE:
			// If the panel already sits at the target, nothing moves and the status stays the
			// same.
			if (posTmp.y != POS_DEFAUL) {
                    posTmp.y = POS_DEFAUL;
                    mIsMoving = true;
					mStatus = eListViewStatus.MOVING;
					mShowTimeCounter = 0;
					mTween = GetComponent<RectTransform> ().DOAnchorPos (posTmp, MOVE_DURATION).SetEase (Ease.Linear).OnComplete (()=>{
                        mIsMoving = false;
						mStatus = eListViewStatus.SHOW;
					});
					mControlBtnChild.GetComponent<RectTransform> ().rotation = Quaternion.Euler (0f, 0f, 180f);
				}
				break;
		case eListViewStatus.SHOW:
			// -72.5 + 20 gives the hidden y of -52.5.
			if (posTmp.y != -POS_DEFAUL + 20f) {
                    posTmp.y = -POS_DEFAUL + 20f;
					mStatus = eListViewStatus.MOVING;
					mShowTimeCounter = 0;

                    mIsMoving = true;

					mTween = GetComponent<RectTransform> ().DOAnchorPos (posTmp, MOVE_DURATION).SetEase (Ease.Linear).OnComplete(()=>{
                        mIsMoving = false;
						mStatus = eListViewStatus.HIDE;
					});
					mControlBtnChild.GetComponent<RectTransform> ().rotation = Quaternion.Euler (0f, 0f, 0f);
				}
				break;
		default:
				break;
		}
	}

	void Update()
	{
		switch (mStatus) {
		case eListViewStatus.SHOW:
			
			mShowTimeCounter += Time.deltaTime;
			if (mShowTimeCounter >= IDLE_TIME) {
				ChangeStatus ();
			}

			break;
		default:
			break;
		}
	}

	void OnDestroy()
	{
		// Cancels any pending auto-hide invoke.
		CancelInvoke ();
	}
}
