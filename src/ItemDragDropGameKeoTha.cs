/*
 * Lets a UI answer item be dragged onto the drop zone of a round run through the
 * GameKeoThaController and PlaceDropGameKeoTha singletons. Pointer down clears the drop flag,
 * turns off raycast blocking on all answer items so the zone below can receive OnDrop, and pulses
 * the zone; pointer up and drag end undo both.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemDragDropGameKeoTha : MonoBehaviour, 
    IDragHandler, IEndDragHandler ,IPointerDownHandler,IPointerUpHandler
{
    public Vector3 startPos;

    private RectTransform rectransform;
    private Canvas canvas;
    private CanvasGroup canvasGroup;
    [HideInInspector]
    public int idInRound;

    private void Awake()
    {
        rectransform = GetComponent<RectTransform>();
        canvas = FindObjectOfType<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();

    }

    public void OnDrag(PointerEventData eventData)
    {
        // Any drag stops the guide coroutine and destroys the guide.
        if (GameKeoThaController.instance.cortinHuongDan != null)
        {
            StopCoroutine(GameKeoThaController.instance.cortinHuongDan);
            Destroy(GameKeoThaController.instance.Guides);
        }
        if (GameKeoThaController.instance.CheckKeoItem == true)
        {
            canvasGroup.alpha = .6f;
            // Pointer delta is in screen pixels, so dividing by the canvas scale keeps the item
            // under the pointer: 20 px at scale 2 moves it 10 units.
            rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGroup.alpha = 1f;
        foreach (Transform t in GameKeoThaController.instance.transformAns)
        {
            t.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        // OnDrop on the zone runs before OnEndDrag and sets _onDrop only for a correct item;
        // otherwise the item slides back to startPos.
        if (!PlaceDropGameKeoTha.instance._onDrop)
        {
            transform.DOLocalMove(startPos, .2f);
            

        }
        DOTween.Kill(GameKeoThaController.instance.PlaceVungChon.transform);
        GameKeoThaController.instance.PlaceVungChon.localScale = new Vector3(1f, 1f, 1f);
    }


    public void OnPointerDown(PointerEventData eventData)
    {

        PlaceDropGameKeoTha.instance._onDrop = false;

        foreach (Transform t in GameKeoThaController.instance.transformAns)
        {
            t.GetComponent<CanvasGroup>().blocksRaycasts = false;

        }
        GameKeoThaController.instance.PlaceVungChon.DOScale(new Vector3(1.2f, 1.2f, 1.2f), .5f).SetLoops(-1, LoopType.Yoyo); ;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        foreach (Transform t in GameKeoThaController.instance.transformAns)
        {
            t.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        DOTween.Kill(GameKeoThaController.instance.PlaceVungChon.transform);
    }
}
