/*
 * Blinks the image for as long as it is enabled. It waits timeStart seconds, fades alpha to 0 in
 * 0.25 s, waits 0.5 s, fades back to 1, waits 0.5 s, and repeats on a 1.5 s cycle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArrowEffect : MonoBehaviour
{
    public float timeStart;
    public Image img;

    private void OnEnable()
    {
        TaskUtil.Delay(this, () =>
        {
            FadeInAnim();
        }, timeStart);
    }

    private void FadeInAnim()
    {
        img.DOFade(0, 0.25f).OnComplete(FadeInComplete);
    }

    private void FadeOutAnim()
    {
        img.DOFade(1, 0.25f).OnComplete(FadeOutComplete);
    }

    private void FadeInComplete()
    {
        TaskUtil.Delay(this, () =>
        {
            FadeOutAnim();
        }, 0.5f);
    }

    private void FadeOutComplete()
    {
        TaskUtil.Delay(this, () =>
        {
            FadeInAnim();
        }, 0.5f);
    }

}
