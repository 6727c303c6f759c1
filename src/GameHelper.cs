/*
 * Exposes four GameObject references to the Unity Inspector.
 */
using DG.Tweening;
using UnityEngine;

public class GameHelper : MonoBehaviour
{
    public GameObject handPoint;
    public GameObject handGuide;
    public GameObject circleGuide;
    public GameObject lineRenderer;
}
