using UnityEngine;

public class ZPositionReset : MonoBehaviour
{
    private void Start()
    {
        Invoke("ResetZPosition", 0.25f);    // don't need to act immediately, layout should be done calculate after awake
    }

    void ResetZPosition()
    {
        var trans = GetComponent<RectTransform>();
        // Keeps x and y and zeroes only the depth.
        trans.anchoredPosition3D = new Vector3(trans.anchoredPosition.x, trans.anchoredPosition.y, 0);
    }
}
