/*
 * Plays the end-of-lesson celebration. OnEnter starts DoShow, which spawns confetti, pops this
 * panel in, flies the bird in through its animator triggers, then fires the confetti with a
 * good-job sound. SetEndPage only swaps the displayed sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EndPageCtrl : MonoBehaviour
{
    public GameObject mPinkBird;
    public GameObject mVfx;
    public GameObject mEndPageImage;
    public AudioSource mAudioPlayer;
    public AudioClip mAudio_goodjob;
    public void OnEnter()
    {
        StartCoroutine(DoShow());
    }
    public void SetEndPage(Sprite s)
    {
        mEndPageImage.GetComponent<Image>().sprite = s;
    }
    public IEnumerator DoShow()
    {
        GameObject confetti = Instantiate(Resources.Load<GameObject>("ConfettiBlastRainbow"), transform);
        // The sorting layer is copied from mVfx before it is destroyed two lines later, so this
        // order must stay.
        confetti.GetComponent<ParticleSystemRenderer>().sortingLayerID = mVfx.GetComponent<ParticleSystemRenderer>().sortingLayerID;
        confetti.GetComponent<ParticleSystemRenderer>().sortingOrder = 10;
        Destroy(mVfx);
        // The shader is changed on the shared material, so every renderer using that material is
        // affected.
        mPinkBird.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Sprites/Default");
        mPinkBird.SetActive(false);
        // The panel starts at a tenth of its size and grows to full size over 0.15 s.
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(0.1f, 0.1f, 1);
        gameObject.SetActive(true);
        gameObject.GetComponent<RectTransform>().DOScale(Vector3.one, 0.15f);
        yield return new WaitForSeconds(0.5f);


        // Timeline from the start: the bird appears at 0.5 s and moves over 1.5 s, switches to
        // wait at 1.2 s, to happy at 1.4 s, and the confetti plays at 1.6 s.
        mPinkBird.SetActive(true);
        mPinkBird.GetComponent<Animator>().SetTrigger("fly_1");
        mPinkBird.GetComponent<RectTransform>().DOLocalMoveX(-406, 1.5f);
        yield return new WaitForSeconds(0.7f);
        mPinkBird.GetComponent<Animator>().SetTrigger("wait");
        yield return new WaitForSeconds(0.2f);
        mPinkBird.GetComponent<Animator>().SetTrigger("happy");

        confetti.transform.position = Vector3.zero;
        // The confetti is placed at the world origin and scaled by 320.
        confetti.transform.localScale = Vector3.one * 320;
        yield return new WaitForSeconds(0.2f);
        confetti.GetComponent<ParticleSystem>().Play();
        mAudioPlayer.PlayOneShot(mAudio_goodjob);
    }
}
