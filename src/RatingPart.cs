/*
 * At Start, slides this object's local Y to toObject's local Y over duration seconds, after delay.
 */
using DG.Tweening;
using UnityEngine;

public class RatingPart : MonoBehaviour {
    public Transform toObject;
    public float duration;
    public float delay;

    void Start() {
        transform.DOLocalMoveY(toObject.localPosition.y, duration).SetDelay(delay);
    }
}
