/*
 * Draggable item that follows the pointer at 60% opacity and, on release, always returns to
 * startPos, wherever it was dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;


public class ItemGameKeoThaUpdate : MonoBehaviour, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The local position restored after every drag; whoever places the item must set it, or the
    /// item snaps to the origin.
    /// </summary>
    public Vector3 startPos;

    private RectTransform rectransform;
    private Canvas canvas;
    private CanvasGroup canvasGroup;

    void Awake()
    {
        rectransform = GetComponent<RectTransform>();
        canvas = FindObjectOfType<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 0.6f;
        rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 1f;
        transform.localPosition = startPos;

    }
}
