/*
 * Shows the assigned ball image when ShowBallImage is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandAnimController : MonoBehaviour
{
    [SerializeField]
    private Image ballImage;

    public void ShowBallImage()
    {
        ballImage.enabled = true;
    }
}
