/*
 * Animates a record button with DOTween. PlayRecording swaps in the recording sprite, pulses three
 * rings under Voice in staggered loops and drains a progress image over seven seconds.
 * StopRecording kills those tweens, hides the rings and refills the image. PlayDotWay bounces
 * three dots nested under Voice's fourth child. Children are found by index, so their order
 * matters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

public class RecordButtonCtrl : MonoBehaviour
{
    /// <summary>
    /// Voice's children 0 to 2 are the rings, each with a ProceduralImage; child 3 holds the dots
    /// under its own child 3.
    /// </summary>
    public GameObject Voice, mImageProcess;
    public GameObject mBtn;

    public Sprite mNormalSpire;
    public Sprite mRecordingSprite;

    private Tween mTweenFillAmount;

    Coroutine mRecordingCor;
    // Start is called before the first frame update
    void Start()
    {
        mBtn.GetComponent<Image>().sprite = mNormalSpire;
    }

    private void OnDestroy()
    {
        mNormalSpire = null;
        mRecordingSprite = null;
    }

    public void PlayRecording()
    {
        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);
        mRecordingCor = StartCoroutine(PlayRecordingAnim());

        mImageProcess.GetComponent<ProceduralImage>().fillAmount = 1;
        // Stored so StopRecording can kill it before it reaches 0.
        mTweenFillAmount = mImageProcess.GetComponent<ProceduralImage>().DOFillAmount(0, 7).SetEase(Ease.Linear);
    }

    public void StopRecording()
    {
        mBtn.GetComponent<Image>().sprite = mNormalSpire;

        // Each ring has two tweens with different targets, its Transform for scale and its
        // ProceduralImage for fade, so both are killed.
        DOTween.Kill(Voice.transform.GetChild(2));
        DOTween.Kill(Voice.transform.GetChild(2).GetComponent<ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(1));
        DOTween.Kill(Voice.transform.GetChild(1).GetComponent<ProceduralImage>());
        DOTween.Kill(Voice.transform.GetChild(0));
        DOTween.Kill(Voice.transform.GetChild(0).GetComponent<ProceduralImage>());

        Voice.transform.GetChild(2).gameObject.SetActive(false);
        Voice.transform.GetChild(1).gameObject.SetActive(false);
        Voice.transform.GetChild(0).gameObject.SetActive(false);

        // Stopping the coroutine keeps rings that are still waiting on their delay from starting
        // new looping tweens after the kills above.
        if (mRecordingCor != null)
        {
            StopCoroutine(mRecordingCor);
            mRecordingCor = null;
        }
        
        if(mTweenFillAmount != null)
        {
            if (mTweenFillAmount.IsPlaying())
                mTweenFillAmount.Kill();
        }
        
        mImageProcess.GetComponent<ProceduralImage>().fillAmount = 1;
    }

    public void PlayDotWay()
    {
        // Started by name with no handle kept, and nothing in this class stops the dot tweens.
        StartCoroutine(nameof(PlayDotAnim));
    }


    private IEnumerator PlayRecordingAnim()
    {
        mBtn.GetComponent<Image>().sprite = mRecordingSprite;
        // Zero-duration fades set each ring's alpha to 0 before it is shown.
        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0, 0);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0, 0);

        Voice.transform.GetChild(2).gameObject.SetActive(true);
        Voice.transform.GetChild(1).gameObject.SetActive(true);
        Voice.transform.GetChild(0).gameObject.SetActive(true);

        Voice.transform.GetChild(2).transform.localScale = new Vector3(1, 1, 1);
        Voice.transform.GetChild(1).transform.localScale = new Vector3(1, 1, 1);
        Voice.transform.GetChild(0).transform.localScale = new Vector3(1, 1, 1);

        // Each ring loops from scale 1 to 0.5 and from alpha 0 to 0.35 over 3 s, restarting from
        // those start values each cycle.
        Voice.transform.GetChild(2).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

        Voice.transform.GetChild(2).GetComponent<ProceduralImage>().DOFade(0.35f, 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        
        yield return new WaitForSeconds(1f);
        
        Voice.transform.GetChild(1).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

        Voice.transform.GetChild(1).GetComponent<ProceduralImage>().DOFade(0.35f, 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        yield return new WaitForSeconds(2f);

        // Child 2 starts at 0 s, child 1 at 1 s and child 0 at 3 s, which is when child 2 begins
        // its second cycle, so those two run in step.
        Voice.transform.GetChild(0).DOScale(new Vector3(0.5f, 0.5f, 0.5f), 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        Voice.transform.GetChild(0).GetComponent<ProceduralImage>().DOFade(0.35f, 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
    }

    private IEnumerator PlayDotAnim()
    {
        // Every dot moves to the first dot's y plus 10, so all share one top height. Each yoyos
        // over 0.5 s while fading to 0.1 alpha, 0.2 s apart.
        float y = Voice.transform.GetChild(3).GetChild(3).GetChild(0).localPosition.y;
        Voice.transform.GetChild(3).GetChild(3).GetChild(0).transform.DOLocalMoveY(y + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Voice.transform.GetChild(3).GetChild(3).GetChild(0).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.2f);
        Voice.transform.GetChild(3).GetChild(3).GetChild(1).transform.DOLocalMoveY(y + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Voice.transform.GetChild(3).GetChild(3).GetChild(1).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.2f);
        Voice.transform.GetChild(3).GetChild(3).GetChild(2).transform.DOLocalMoveY(y + 10, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Voice.transform.GetChild(3).GetChild(3).GetChild(2).GetComponent<ProceduralImage>().DOFade(0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }
}
