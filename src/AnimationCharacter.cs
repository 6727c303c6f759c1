/*
 * Drives a Spine UI character. Start loops "idle" on track 0, and ClickBtn plays "stand" once on
 * that track, waits for it to complete, then loops "idle" again.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class AnimationCharacter : MonoBehaviour
{
    public SkeletonGraphic  co_gai;

    void Start()
    {
        co_gai.AnimationState.SetAnimation(0, "idle", true);
    }

    /// <summary>
    /// Shows the waiting indicator for five seconds of scaled time, then hides it.
    /// </summary>
    IEnumerator showWait()
    {
        WaitingCycle.WaitingForResponse();
        yield return new WaitForSeconds(5);
        WaitingCycle.HideCycle();
    }

    IEnumerator ShowListAnimClip()
    {
        var Track = co_gai.AnimationState.SetAnimation(0, "stand", false);
        
        yield return new WaitForSpineAnimationComplete(Track);
        
        co_gai.AnimationState.SetAnimation(0, "idle", true);
    }

    public void ClickBtn()
    {
        StartCoroutine(ShowListAnimClip());
    }
}
