/*
 * Drives the intro before gameplay. At Start the owl glides linearly to (0, -157, -1) over 1.5s,
 * triggers its "isTalking" animation and plays the gameplay voice. Once the voice clip's length
 * plus 0.5s has passed, DoActionAfterAudioEnd receives "startGame" and runs the countdown. The
 * countdown hides the owl, shows imgNum[2], [1] and [0] one second apart with a sound each, then
 * calls StartFirstStep on the parent GameISpeakManager. The permission step leads through
 * CheckPermission to AfterGrantPermission.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Unity.VectorGraphics;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ISpeakTutorialController : MonoBehaviour
{
    public enum ISpeakGuideState
    {
        showGuidePermission = 1,
        showGuidePermissionDone = 2,
        showGuideGameplay = 3,
        showGuideGameplayDone = 4,
    }

    public ISpeakGuideState guideState = ISpeakGuideState.showGuidePermission;
    private GameISpeakManager manager;
    public GameObject owl;
    private bool isShowPermission;
    public List<Image> imgNum;

    private void Awake()
    {
        manager = GetComponentInParent<GameISpeakManager>();
    }

    private void Start()
    {
        StartGuide();
    }

    public void StartGuide()
    {
        owl.GetComponent<RectTransform>().DOLocalMove(new Vector3(0, -157, -1), 1.5f).SetLoops(1)
            .SetEase(Ease.Linear).OnComplete(SetOwlAnim);
    }

    private void SetOwlAnim()
    {
        owl.GetComponent<Animator>().SetTrigger("isTalking");
        PrepareToStartGameplay();
    }

    /// <summary>
    /// PlayGuidingVoice passes true for isEnd. A step other than "permission", "startGame" or an
    /// unknown one still leads to the countdown.
    /// </summary>
    private void DoActionAfterAudioEnd(bool isEnd, string step)
    {
        if (!isEnd) return;
        switch (step)
        {
            case "permission":
                StartCoroutine(CheckPermission());
                break;
            case "startGame":
                StartCoroutine(ShowCountdownTime());
                break;
            default:
                StartCoroutine(ShowCountdownTime());
                break;
        }
    }

    IEnumerator PlayGuidingVoice(string step, System.Action<bool, string> callback)
    {
        SoundManager.instance.StopfxSource();
        switch (step)
        {
            case "permission":
                SoundManager.instance.PlayFxSound(SoundManager.instance.ISPEAK_GUIDE_PERMISSION);
                // The wait reads fxSource.clip after the play call, so it lasts the length of
                // whatever clip fxSource holds then.
                yield return new WaitForSeconds(SoundManager.instance.fxSource.clip.length);
                yield return new WaitForSeconds(0.5f);
                break;
            case "startGame":
                // AfterGrantPermission checks this state before starting the gameplay guide.
                guideState = ISpeakGuideState.showGuideGameplay;
                SoundManager.instance.PlayFxSound(SoundManager.instance.ISPEAK_GUIDE_GAME);
                yield return new WaitForSeconds(SoundManager.instance.fxSource.clip.length);
                yield return new WaitForSeconds(0.5f);
                break;
            default:
                yield return new WaitForSeconds(1);
                break;
        }

        yield return null;
        callback.Invoke(true, step);
    }

    IEnumerator CheckPermission()
    {
        yield return null;
        isShowPermission = true;
        yield return new WaitForSeconds(0.5f);
        AfterGrantPermission();
    }

    public void PrepareToStartGameplay()
    {
        StartCoroutine(PlayGuidingVoice("startGame",
            DoActionAfterAudioEnd));
    }

    /// <summary>
    /// StartFirstStep runs 3.5s after this starts: 0.5s, then three 1s ticks.
    /// </summary>
    IEnumerator ShowCountdownTime()
    {
        yield return new WaitForSeconds(0.5f);
        owl.SetActive(false);
        SetImageNumerByTime(2);
        SoundManager.instance.PlayFxSound("3 2 1 new");
        yield return new WaitForSeconds(1);
        SetImageNumerByTime(1);
        SoundManager.instance.PlayFxSound("3 2 1 new");
        yield return new WaitForSeconds(1);
        SetImageNumerByTime(0);
        SoundManager.instance.PlayFxSound("3 2 1 new");
        yield return new WaitForSeconds(1);
        manager.StartFirstStep();
    }

    /// <summary>
    /// Needs at least three images; a step outside 0 to 2 changes nothing.
    /// </summary>
    private void SetImageNumerByTime(int step)
    {
        switch (step)
        {
            case 0:
                imgNum[0].gameObject.SetActive(true);
                imgNum[1].gameObject.SetActive(false);
                imgNum[2].gameObject.SetActive(false);
                break;
            case 1:
                imgNum[0].gameObject.SetActive(false);
                imgNum[1].gameObject.SetActive(true);
                imgNum[2].gameObject.SetActive(false);
                break;
            case 2:
                imgNum[0].gameObject.SetActive(false);
                imgNum[1].gameObject.SetActive(false);
                imgNum[2].gameObject.SetActive(true);
                break;
        }
    }

    private void AfterGrantPermission()
    {
        // Runs the gameplay guide only when the permission step ran and the state is not
        // showGuideGameplay.
        if (isShowPermission && guideState != ISpeakGuideState.showGuideGameplay)
        {
            PrepareToStartGameplay();
        }
    }
}
