/*
 * Sets the object to the opposite of the active flag at Start, then to the flag after duration
 * seconds.
 */
using UnityEngine;

public class DelaySetActive : MonoBehaviour
{
    [SerializeField] private float duration;
    [SerializeField] private bool active;

    private void Start()
    {
        gameObject.SetActive(!active);
        Invoke("SetActive", duration);
    }

    private void SetActive()
    {
        gameObject.SetActive(active);
    }
}
