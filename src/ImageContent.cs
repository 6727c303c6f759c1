/*
 * Plays this object's AudioSource each time the object is enabled; it needs an AudioSource on the
 * same object.
 */
using UnityEngine;

public class ImageContent : MonoBehaviour
{
    private void OnEnable()
    {       
        this.gameObject.GetComponent<AudioSource>().Play();
    }
}
