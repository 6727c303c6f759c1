/*
 * Scrolls a UI scroll view while arrow or WASD keys are held, moving its normalized position each
 * frame by an amount based on frame time. Awake picks the target once. Update uses scrollType to
 * poll only left/right or only up/down keys and calls the matching move method, which steps the
 * position and stops at the 0 or 1 end.
 */
using UnityEngine;

public class ControlScrollByArrow : MonoBehaviour
{
    public enum ScrollType { HORIZONTAL, VERTICAL };
    /// <summary>
    /// Chosen in the Inspector; Update treats any value other than HORIZONTAL as vertical.
    /// </summary>
    public ScrollType scrollType;

    UnityEngine.UI.ScrollRect scrollRect;
    UnityEngine.UI.MyScrollRect myScrollRect;

    /// <summary>
    /// Only one target is kept: a ScrollRect wins, and MyScrollRect is looked up only when none is
    /// found, so later code tests scrollRect first. With neither component present, every key press
    /// does nothing.
    /// </summary>
    private void Awake()
    {
        scrollRect = GetComponent<UnityEngine.UI.ScrollRect>();
        if (scrollRect != null)
        {
            return;
        }
        myScrollRect = GetComponent<UnityEngine.UI.MyScrollRect>();
    }

    // Update is called once per frame
    void Update()
    {
        if (scrollType == ScrollType.HORIZONTAL)
        {
            // Each direction is a separate check, so holding Left and Right (or Up and Down) runs
            // two opposite steps in one frame and they roughly cancel.
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                MoveScrollLeftRight(true);
            }
            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                MoveScrollLeftRight(false);
            }
        }
        else
        {
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                MoveScrollUpDown(true);
            }
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                MoveScrollUpDown(false);
            }

        }
    }

    /// <summary>
    /// Holding Up raises the normalized position and Down lowers it, mirroring the usual vertical
    /// direction.
    /// </summary>
    void MoveScrollUpDown(bool isUp)
    {
        if (!isUp)
        {
            if (scrollRect)
            {
                if (scrollRect.verticalNormalizedPosition <= 0)
                {
                    return;
                }
                // Subtracting Time.deltaTime every frame sweeps the full 0–1 range in about one
                // second; at 60 fps each step is about 0.0167. The bound is checked before the
                // step, so from 0.01 one step lands near -0.007, and the next frame's check then
                // stops further movement.
                scrollRect.verticalNormalizedPosition -= Time.deltaTime;
            }
            else if (myScrollRect)
            {
                if (myScrollRect.verticalNormalizedPosition <= 0)
                {
                    return;
                }
                // MyScrollRect moves ten times slower, taking about ten seconds for the full
                // range.
                myScrollRect.verticalNormalizedPosition -= Time.deltaTime / 10;
            }
        }
        else
        {
            if (scrollRect)
            {
                if (scrollRect.verticalNormalizedPosition >= 1)
                {
                    return;
                }
                scrollRect.verticalNormalizedPosition += Time.deltaTime;
            }
            else if (myScrollRect)
            {
                if (myScrollRect.verticalNormalizedPosition >= 1)
                {
                    return;
                }
                myScrollRect.verticalNormalizedPosition += Time.deltaTime / 10;
            }
        }
    }

    /// <summary>
    /// Mirror of MoveScrollUpDown for the horizontal axis: Left lowers horizontalNormalizedPosition
    /// and Right raises it, with the same rates and end checks. It acts only when scrollType is
    /// HORIZONTAL.
    /// </summary>
    void MoveScrollLeftRight(bool isLeft)
    {
        if (isLeft)
        {
            if (scrollType == ScrollType.HORIZONTAL)
            {
                if (scrollRect)
                {
                    if (scrollRect.horizontalNormalizedPosition <= 0)
                    {
                        return;
                    }
                    scrollRect.horizontalNormalizedPosition -= Time.deltaTime;
                }
                else if (myScrollRect)
                {
                    if (myScrollRect.horizontalNormalizedPosition <= 0)
                    {
                        return;
                    }
                    myScrollRect.horizontalNormalizedPosition -= Time.deltaTime / 10;
                }
            }
        }
        else
        {
            if (scrollType == ScrollType.HORIZONTAL)
            {
                if (scrollRect)
                {
                    if (scrollRect.horizontalNormalizedPosition >= 1)
                    {
                        return;
                    }
                    scrollRect.horizontalNormalizedPosition += Time.deltaTime;
                }
                else if (myScrollRect)
                {
                    if (myScrollRect.horizontalNormalizedPosition >= 1)
                    {
                        return;
                    }
                    myScrollRect.horizontalNormalizedPosition += Time.deltaTime / 10;
                }
            }
        }
    }
}
