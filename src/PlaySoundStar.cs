/*
 * At Start, sets MotSao, HaiSao or BaSao as the AudioSource clip when ea on the attached
 * starFxController is 1, 2 or 3, then plays it. Any other value plays nothing.
 */
using UnityEngine;

public class PlaySoundStar : MonoBehaviour {
    public AudioClip MotSao, HaiSao, BaSao;
    void Start () {
        if (GetComponent<starFxController>().ea == 1) {
            GetComponent<AudioSource>().clip = MotSao;
            GetComponent<AudioSource>().Play();
        } else if (GetComponent<starFxController>().ea == 2) {
            GetComponent<AudioSource>().clip = HaiSao;
            GetComponent<AudioSource>().Play();
        } else if (GetComponent<starFxController>().ea == 3) {
            GetComponent<AudioSource>().clip = BaSao;
            GetComponent<AudioSource>().Play();
        }
    }
}
