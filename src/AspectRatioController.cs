/*
 * Measures in Awake how the screen's aspect compares with the base size (1334x750 by default) and
 * derives a child scale factor from it.
 */
using UnityEngine;

public class AspectRatioController : MonoBehaviour
{
    [SerializeField]
    private float ratio;
    [SerializeField]
    private float ratioChild;
    [SerializeField]
    private Transform trans;
    [Range(0f, 1f)]
    public float match;
    private float oldMatch;
    private float step;

    [SerializeField]
    private float baseWidth = 1334f;
    [SerializeField]
    private float baseHeight = 750f;
    [SerializeField]
    private Vector3 currentScale = Vector3.one;

    private void Awake()
    {
        float widthRatio = baseWidth / Screen.width;
        float heightRatio = baseHeight / Screen.height;
        // ratio is screen aspect over base aspect: 1920x1080 gives about 0.9995 and returns
        // ratioChild, while 2048x1536 gives about 0.7496 and returns 1.
        ratio = heightRatio / widthRatio;
        Debug.Log("ratioo: " + ratio);
    }

    public float GetScaleChild()
    {
        if (ratio >= 0.75)
        {
            return ratioChild;
        }
        return 1f;
    }
}
