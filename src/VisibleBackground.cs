/*
 * Turns the background image off while this renderer is seen by no camera, and back on when it is
 * seen.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisibleBackground : MonoBehaviour
{
    [SerializeField] Image backGround;

    private void OnBecameInvisible()
    {
        backGround.enabled = false;
    }
    private void OnBecameVisible()
    {
        backGround.enabled = true;
    }
}
