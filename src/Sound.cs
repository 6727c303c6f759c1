/*
 * Serializable settings for one named clip: volume 0 to 1, pitch 0.1 to 3, and a runtime
 * AudioSource hidden from the inspector.
 */
using UnityEngine;
using UnityEngine.Audio;
[System.Serializable]
public class Sound{

	public string name;

	public AudioClip audioClip;

	[Range(0f,1f)]
    public float volume;
	[Range(0.1f,3f)]
	public float pitch;

    [HideInInspector]
	public AudioSource audioSource;

	public bool loop;

}
