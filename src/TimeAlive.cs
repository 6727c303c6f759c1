/*
 * Deactivates its own GameObject timeAlive seconds after each OnEnable, so the timer restarts
 * every time the object is re-enabled.
 */
using UnityEngine;


public class TimeAlive : MonoBehaviour
{
    [SerializeField]
    private float timeAlive;

    void OnEnable()
    {
        Invoke("DisableObject", timeAlive);
    }

    void DisableObject()
    {
        if(gameObject.activeSelf)
            gameObject.SetActive(false);
    }


}
