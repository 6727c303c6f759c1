/*
 * Widens this RectTransform to a reference area's width, narrows it by the shrink fraction, widens
 * it back, then destroys the object. ChangeWidth runs each phase and ChangeSize picks the next one
 * by iteration count.
 */
using UnityEngine;
using System.Collections;

public class ExpandingAnimation : MonoBehaviour
{
    [SerializeField] private RectTransform referenceArea;
    [SerializeField] private float duration;
    [Range(0, 1)][SerializeField] private float shrink;
    [SerializeField] private float shrinkDuration;
    float elapsedTime;

    RectTransform rectTransform;
    float startWidth;
    float endWidth;
    int iteration;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        startWidth = rectTransform.rect.width;
        endWidth = referenceArea.rect.width;
        StartCoroutine(ChangeWidth());
    }

    IEnumerator ChangeWidth()
    {
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Mathf.Lerp clamps t, so a last frame where elapsedTime passes duration lands exactly
            // on endWidth.
            float width = Mathf.Lerp(startWidth, endWidth, elapsedTime / duration);
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            yield return null;
        }
        iteration++;
        ChangeSize();
    }

    void ChangeSize()
    {
        if (iteration == 1)
        {
            elapsedTime = 0;
            duration = shrinkDuration;
            // Uses the old startWidth: start 100, reference 300 and shrink 0.2 give 260, so the
            // width then shrinks from 300 to 260.
            endWidth = Mathf.Lerp(startWidth, endWidth, 1 - shrink);
            startWidth = referenceArea.rect.width;
            StartCoroutine(ChangeWidth());
        }
        else if (iteration == 2)
        {
            elapsedTime = 0;
            // The regrow phase keeps shrinkDuration and goes from 260 back to 300.
            startWidth = endWidth;
            endWidth = referenceArea.rect.width;
            StartCoroutine(ChangeWidth());
        }
        else if (iteration == 3)
        {
            Destroy(gameObject);
        }
    }
}
