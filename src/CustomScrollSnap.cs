/*
 * Moves a content RectTransform vertically by running coroutines that pass a start and an end
 * anchored y to an AnchorLerp. EndDrag throws the content by an offset the size of a velocity, and
 * LerpToPage moves it to one entry of snapPoints. Start must run before either coroutine, because
 * it creates the AnchorLerp that both of them yield on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class CustomScrollSnap : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public UnityAction holdAction;
    public UnityAction releaseAction;

    [SerializeField] private float snapDuration = 0.1f;
    [SerializeField] bool non_LinearMovement;
    [SerializeField] float maxStretching = 100;
    [SerializeField] float holdThresHold = 0.3f;
    [SerializeField] float sensitivity = 1;
    [SerializeField] float snapDelayDuration = 0.5f;
    [SerializeField] private RectTransform content;

    public float[] snapPoints;
    [HideInInspector] public AnchorLerp lerp;

    private Canvas canvas;
    private float initTime;
    private bool holdActionTriggered;
    private RectTransform rectContent;
    private float maxHeight;
  
    void Start()
    {
        this.canvas = GetComponentInParent<Canvas>();
        this.lerp = new AnchorLerp();
        rectContent = content.GetComponent<RectTransform>();

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
       
    }

    public void OnDrag(PointerEventData eventData)
    {
       
    }
  

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    IEnumerator EndDrag(float velocity)
    {
        
        float start = this.content.anchoredPosition.y;
        // The velocity is added to y as a plain distance. For example, a velocity of 200 from y =
        // 50 gives a target of y = 250, reached over snapDelayDuration.
        float end = start + velocity;
        
        yield return lerp.NonLinearLerp(start, end, this.snapDelayDuration,this.content);
    }
    IEnumerator LerpToPage(int destinationPage)
    {
        float start = this.content.anchoredPosition.y;
        // destinationPage indexes snapPoints directly, so it must be from 0 to snapPoints.Length -
        // 1.
        float end = snapPoints[destinationPage];
       
        // non_LinearMovement picks which AnchorLerp routine runs, and both use snapDuration.
        if (!this.non_LinearMovement)
        {
            yield return this.lerp.Lerp(start, end, this.snapDuration, this.content);
        }
        else
        {
            yield return lerp.NonLinearLerp(start, end, this.snapDuration, this.content);
        }
    }


}
