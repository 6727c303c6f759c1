/*
 * Draggable answer item: pressing it swaps its pulse for a wobble, and releasing it restores the
 * pulse. Dragging moves it by the pointer delta while it is half-faded.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ItemGameKeoThaNew : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private RectTransform rectransform;
    private Canvas canvas;
    private GameObject obj;
    private Vector3 pos;

    private void Awake()
    {
        rectransform = GetComponent<RectTransform>();
        // Takes the first Canvas found in the scene, whose scaleFactor converts the drag delta.
        canvas = FindObjectOfType<Canvas>();
    }
    void OnMouseDown()
    {        
        obj = gameObject;
        pos = gameObject.transform.localPosition;
        transform.DOKill();
        transform.DOLocalRotate(new Vector3(0, 0, -10), 0);
        transform.DOLocalRotate(new Vector3(0, 0, 10), 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    void OnMouseUp()
    {
        transform.DOKill();
        obj.transform.DOScale(new Vector3(1, 1, 1), 0); ;
        obj.transform.DOLocalRotate(new Vector3(0, 0, 0), 0);
        obj.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Stops blocking raycasts so the drop zone under the pointer can receive OnDrop.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        GetComponent<Image>().DOFade(0.6f, 0);
        // Converts screen pixels to canvas units: at scale factor 2, a 10 px move shifts the item
        // 5 units.
        rectransform.anchoredPosition += eventData.delta / canvas.scaleFactor;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        // The EventSystem sends OnDrop before OnEndDrag, so a zone's flag is already set when this
        // runs.
        if (GameKeoThaNewController.instante.boolStayTrigger)
        {
            Debug.Log("abccccccccccc");
        }
        else
        {
            pos = transform.localPosition;
        }
        GetComponent<Image>().DOFade(1f, 0);
    }

}
