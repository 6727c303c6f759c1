/*
 * Spins this object about its local z axis, at speed degrees per second.
 */
using UnityEngine;
using DG.Tweening;

public class RotateAround : MonoBehaviour
{
    [SerializeField] float speed;
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, speed) * Time.deltaTime);
    }

}
