/*
 * Lets the player drag a sticker to its target sticker. After three seconds without a touch, it
 * shows a looping hint that moves from the sticker to the target. Dragging follows the mouse with
 * the grab offset kept. On release, the sticker is placed if it is within mDistance of the target,
 * and otherwise it slides back to its start point. ActivePinFearture must supply the target before
 * the hint or a release runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

public class TetUnpinSticker : MonoBehaviour
{
    public GameObject mVFX = null;
    private bool mIsMoving = false;
    private Vector2 mDefaultPos;

    private Vector3 _offsetPosition;
    private Canvas _mainCanvas;
    private TetStickerCtrl mStickerTarget;

    public GameObject mPinPanel;

    public GameObject mGuildingObj;
    private Sequence mGuildingSequence;

    private bool mIsGuildingShow = false;

    private void Awake()
    {
        // Unity calls OnEnable between Awake and Start on the first enable, so this value is the
        // one OnEnable restores the first time.
        mDefaultPos = GetComponent<RectTransform>().anchoredPosition;
    }

    private void Start()
    {
        mPinPanel = transform.parent.gameObject;
        mDefaultPos = GetComponent<RectTransform>().anchoredPosition;
    }

    public void OnEnable()
    {
        GetComponent<RectTransform>().anchoredPosition = mDefaultPos;
        mIsGuildingShow = false;
        // The flag reset lets the delayed hint play unless a pointer down sets it first.
        Invoke("ShowGuilding", 3.0f);
    }

    /// <summary>
    /// ShowGuilding and OnUserReleased both read this target without a null check.
    /// </summary>
    public void ActivePinFearture(TetStickerCtrl item)
    {
        mStickerTarget = item;
    }

    public float AjustX = 0.0f;
    public float mDistance = 0.0f;

    void ShowGuilding()
    {
        if (mIsGuildingShow)
        {
            return;
        }

        mGuildingObj.SetActive(true);

        Vector3 startPos = gameObject.transform.position;
        mGuildingObj.transform.position = startPos;
        mGuildingObj.SetActive(true);

        Vector3 target = mStickerTarget.transform.position;
        // A finished or paused sequence is not killed here before it is replaced.
        if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
            mGuildingSequence.Kill();

        mGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
        mGuildingSequence = DOTween.Sequence();

        // The move time grows with world distance, for example 10 units gives 1.4 seconds.
        float timeMove = Vector3.Distance(target, startPos) * 0.14f;
        // The hint pulses for 4 × 0.39 = 1.56 s, moves to the target, then pulses for 4 × 0.3 =
        // 1.2 s. The whole sequence then restarts with no end.
        mGuildingSequence.Append(mGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear))
            .Append(mGuildingObj.transform.DOMove(target, timeMove).SetEase(Ease.Linear))
            .Append(mGuildingObj.GetComponent<RectTransform>().DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.Linear)).SetLoops(-1, LoopType.Restart);
    }

    public void OnPointerDown()
    {
        // Setting the flag makes any pending ShowGuilding call return early.
        mIsGuildingShow = true;
        mGuildingObj.SetActive(false);
        mIsMoving = true;

        if (_mainCanvas == null)
        {
            _mainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }

        Vector2 localPointerPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.mousePosition, _mainCanvas.worldCamera, out localPointerPosition);
        // The offset stores where the sticker was grabbed, so Update keeps that point under the
        // pointer rather than snapping its center to it.
        _offsetPosition = _mainCanvas.transform.TransformPoint(localPointerPosition) - this.transform.position;
    }

    void Update()
    {
        if (mIsMoving)
        {
            Vector2 localPointerPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.mousePosition, _mainCanvas.worldCamera, out localPointerPosition);
            this.transform.position = _mainCanvas.transform.TransformPoint(localPointerPosition) - _offsetPosition;

            // Release is detected by polling mouse button 0 each frame, and OnUserReleased runs
            // before dragging stops.
            if (Input.GetMouseButtonUp(0))
            {
                OnUserReleased();
                mIsMoving = false;
            }
        }
    }

    public void OnUserReleased()
    {
        float distanceSticker = Vector3.Distance(gameObject.transform.position,mStickerTarget.transform.position);
        Debug.Log("---TetSticker distance = " + distanceSticker);
        // On success the target updates, the effect plays, the sticker image hides, and the
        // grandparent list turns scrolling back on. The hint is also stopped for good.
        if (distanceSticker < mDistance)
        {
            mStickerTarget.UpdateState();

            mVFX.GetComponent<ParticleSystem>().Play();
            gameObject.GetComponent<Image>().enabled = false;
            gameObject.transform.parent.transform.parent.GetComponent<SticketListMenu>().OnEnableScroll();

            mGuildingSequence.Kill();
            mIsGuildingShow = true;
        }
        else
        {
            // If the sticker is too far away, its anchored position tweens back to the position
            // saved at start over 0.5 s.
            GetComponent<RectTransform>().DOAnchorPos(mDefaultPos, 0.5f).SetEase(Ease.Linear).OnComplete(OnReturnFinish);
        }
    }

    public void OnReturnFinish()
    {
    }

    public Vector3 mTarget = Vector3.zero;
    private Vector3 mPreviosMousePos = Vector3.zero;
    private Vector3 mStartTouchPos = Vector3.zero;
}
