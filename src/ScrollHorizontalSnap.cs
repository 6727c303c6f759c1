using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides a horizontal scroll view to one item of an evenly spaced list. SetValue picks the item;
/// while enabled, Update eases the scroll position there and then disables this component, so the
/// user can scroll freely again. Item 0 is the left end and item count - 1 the right end.
/// </summary>
public class ScrollHorizontalSnap : MonoBehaviour
{
    public ScrollRect scrollRect;
    public float snapSpeed = 10f;
    private float targetPosition;

    private void Awake()
    {
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
        }
    }

    public void SetValue(int index, int count)
    {
        targetPosition = count > 1 ? Mathf.Clamp01((float)index / (count - 1)) : 0f;
    }

    private void Update()
    {
        float position = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetPosition, snapSpeed * Time.deltaTime);
        if (Mathf.Abs(position - targetPosition) < 0.001f)
        {
            position = targetPosition;
            enabled = false;
        }
        scrollRect.horizontalNormalizedPosition = position;
    }
}
