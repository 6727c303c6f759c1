/*
 * On click, downloads an MP3 clip from the shared domain plus urlAudio and plays it through the
 * assigned AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
public class ButtonPhatAmChuan : MonoBehaviour
{
    public AudioSource audioSource;
    public string urlAudio;
    IEnumerator LoadAudioClip(string urlClip)
    {
        // The using block disposes the request once its clip has been handed to the AudioSource.
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlClip, AudioType.MPEG))
        {
            yield return www.SendWebRequest();

            AudioClip myClip = DownloadHandlerAudioClip.GetContent(www);
            audioSource.clip = myClip;
            audioSource.Play();
        }
    }
    public void OnClickOpenAudio()
    {
        if (urlAudio != null)
        {
            StartCoroutine(LoadAudioClip(LocalPathUtils.domain + urlAudio));
        }
    }
}
