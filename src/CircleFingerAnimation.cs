/*
 * Animates three child rings into an endless staggered pulse. Start caches the first three
 * children and their ProceduralImage, then starts the coroutine. The coroutine turns on each ring
 * 0.4 s, 0.6 s and 0.8 s after start. Each ring scales to 1 and fades to transparent over 1.375 s,
 * on infinite Restart loops, so each one jumps back to its start values every cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;
using DG.Tweening;

public class CircleFingerAnimation : MonoBehaviour
{
    private Transform firstChild;

    private Transform secondChild;

    private Transform thirdChild;

    private ProceduralImage firstImage; 
    
    private ProceduralImage secondImage;

    private ProceduralImage thirdImage;

    void Start()
    {
        // The object needs at least three children; GetChild throws for a missing index.
        firstChild = this.transform.GetChild(0);
        firstImage = firstChild.GetComponent<ProceduralImage>();
        secondChild = this.transform.GetChild(1);
        secondImage = secondChild.GetComponent<ProceduralImage>();
        thirdChild = this.transform.GetChild(2);
        thirdImage = thirdChild.GetComponent<ProceduralImage>();
        
        StartCoroutine(AnimationFinger());
    }

    private IEnumerator AnimationFinger()
    {
        yield return new WaitForSeconds(0.4f);
        firstChild.gameObject.SetActive(true);
        // A loop count of -1 repeats forever. Restart snaps back to the starting scale each cycle
        // instead of reversing.
        firstChild.DOScale(new Vector3(1f, 1f, 1f), 1.375f).SetLoops(-1, LoopType.Restart);
        firstImage.DOFade(0, 1.375f).SetLoops(-1, LoopType.Restart);

        yield return new WaitForSeconds(.2f);
        secondChild.gameObject.SetActive(true);
        secondChild.DOScale(new Vector3(1f, 1f, 1f), 1.375f).SetLoops(-1, LoopType.Restart);
        secondImage.DOFade(0, 1.375f).SetLoops(-1, LoopType.Restart);

        yield return new WaitForSeconds(.2f);
        thirdChild.gameObject.SetActive(true);
        thirdChild.DOScale(new Vector3(1f, 1f, 1f), 1.375f).SetLoops(-1, LoopType.Restart);
        thirdImage.DOFade(0, 1.375f).SetLoops(-1, LoopType.Restart);
    }
}
