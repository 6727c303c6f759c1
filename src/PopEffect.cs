/*
 * Pulses the RectTransform's scale out to PopSize and back with a DOTween yoyo tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopEffect : MonoBehaviour
{
    [Header("Effect")]
    public Vector3 PopSize = Vector3.one;
    public float PopDuration = 0.25f;

    public RawImage PopImage;

    private Tween _mTweenObj;
    private LoopType _loopType;
    private int _loopTimes;
    // Start is called before the first frame update
    void Start()
    {
        if (PopImage == null)
        {
            PopImage = GetComponent<RawImage>();
        }
        _loopType = LoopType.Yoyo;
        // Two yoyo loops make one out-and-back pulse: with the defaults, 0.25 s out to PopSize and
        // 0.25 s back.
        _loopTimes = 2;
    }

    public void DoPop()
    {
        // The yoyo returns to whatever scale the transform had when DoPop was called.
        _mTweenObj = GetComponent<RectTransform>().DOScale(PopSize, PopDuration).SetLoops(_loopTimes, _loopType).SetEase(Ease.Linear).OnComplete(OnFinish);
    }

    public void OnFinish()
    {
    }
}
