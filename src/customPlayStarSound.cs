/*
 * After mDelayTime seconds from Start, picks one of three clips by the ea value of a
 * starFxController on the same object and plays it through the object's AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class customPlayStarSound : MonoBehaviour
{

    public AudioClip MotSao;
    public AudioClip HaiSao;
    public AudioClip BaSao;
    public float mDelayTime;

    IEnumerator PlayStar()
    {
        yield return new WaitForSeconds(mDelayTime);
        // ea is read after the delay, so its value at that moment decides; any value other than 1,
        // 2 or 3 plays nothing.
        if (this.GetComponent<starFxController>().ea==1)
        {
            this.GetComponent<AudioSource>().clip = MotSao;
            this.GetComponent<AudioSource>().Play();
        }
        else if (this.GetComponent<starFxController>().ea == 2)
        {
            this.GetComponent<AudioSource>().clip = HaiSao;
            this.GetComponent<AudioSource>().Play();
        }
        else if (this.GetComponent<starFxController>().ea == 3)
        {
            this.GetComponent<AudioSource>().clip = BaSao;
            this.GetComponent<AudioSource>().Play();
        }
    }

    private void Start()
    {
        StartCoroutine(PlayStar());
    }
}
