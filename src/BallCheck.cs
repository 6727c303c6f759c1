/*
 * Handles pointer events on the balls of one tracing net, sharing state through
 * NumberController.instance. A press on the ball at sibling index 0 sets checkEnterPointFist and
 * counts it in dem. Later balls are counted only when entered in sibling order, and pointCheckDone
 * is set once dem reaches the net's child count. Each ball plays a one-shot rise, drop and fade,
 * whose tweens are kept in arrTween so DragCheck can kill them and restore StartPos.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BallCheck : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    /// <summary>
    /// Set to 1 on the first animation so a ball animates once; DragCheck puts it back to 0 when a
    /// stroke is reset.
    /// </summary>
    public int enterCount;
    public Vector3 StartPos;
    /// <summary>
    /// Six slots, matching the j &lt; 6 kill loops in DragCheck.
    /// </summary>
    public Tween[] arrTween = new Tween[6];
    GameObject abc;
    private void Awake()
    {
        StartPos = transform.localPosition;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (NumberController.instance.boolDragCheck)
        {
            // Balls after the first animate on enter only after index 0 was pressed during this
            // drag.
            if (eventData.pointerCurrentRaycast.gameObject.transform.GetSiblingIndex() != 0 && NumberController.instance.checkEnterPointFist && enterCount == 0)
            {
                enterCount = 1;
                NumberController.instance.PlayAudioOnPointerDown();
                abc = eventData.pointerEnter.gameObject;
                Vector2 localPos = abc.transform.localPosition;
                arrTween[0] = abc.transform.DOLocalRotate(new Vector3(0, 0, 180), 0.6f);
                arrTween[1] = abc.transform.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.6f);
                // The tweens send the ball up-left, then drop it from where it stopped. From (100,
                // 0) it rises to (68, 40) over 0.3s, then falls to (68, -90) while fading and
                // shrinking to 0.75.
                arrTween[2] = abc.transform.DOLocalMove(new Vector3(localPos.x - 32, localPos.y + 40, 0), 0.3f).OnComplete(() =>
                {
                    localPos = abc.transform.localPosition;
                    arrTween[3] = abc.transform.DOLocalMove(new Vector3(localPos.x, localPos.y - 130, 0), 0.3f);
                    arrTween[4] = abc.GetComponent<Image>().DOFade(0, 0.3f);
                    arrTween[5] = abc.transform.DOScale(new Vector3(0.75f, 0.75f, 0.75f), 0.3f);
                });
            }
        }
        // This counting runs whether or not boolDragCheck is set.
        var netTotal =
            NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent).childCount;

        // A net with one ball is done on any enter.
        if (netTotal == 1)
        {
            NumberController.instance.pointCheckDone = true;
        }
        else if (NumberController.instance.dem ==
                 eventData.pointerCurrentRaycast.gameObject.transform.GetSiblingIndex() &&
                 NumberController.instance.checkEnterPointFist)
        {
            NumberController.instance.dem++;
            if (NumberController.instance.dem == netTotal)
            {
                NumberController.instance.pointCheckDone = true;
            }
            
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (NumberController.instance.boolDragCheck)
        {
            if (eventData.pointerCurrentRaycast.gameObject.transform.GetSiblingIndex() == 0)
            {
                NumberController.instance.checkEnterPointFist = true;
                NumberController.instance.dem++;
                if (enterCount == 0)
                {
                    enterCount = 1;
                    NumberController.instance.PlayAudioOnPointerDown();
                    abc = eventData.pointerEnter.gameObject;
                    Vector2 localPos = abc.transform.localPosition;
                    arrTween[0] = abc.transform.DOLocalRotate(new Vector3(0, 0, 180), 0.6f);
                    arrTween[1] = abc.transform.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.6f);
                    arrTween[2] = abc.transform.DOLocalMove(new Vector3(localPos.x - 32, localPos.y + 40, 0), 0.3f).OnComplete(() =>
                    {
                        localPos = abc.transform.localPosition;
                        arrTween[3] = abc.transform.DOLocalMove(new Vector3(localPos.x, localPos.y - 130, 0), 0.3f);
                        arrTween[4] = abc.GetComponent<Image>().DOFade(0, 0.3f);
                        arrTween[5] = abc.transform.DOScale(new Vector3(0.75f, 0.75f, 0.75f), 0.3f);
                    });
                }
            }
            
        }
    }
    private void OnDestroy()
    {
        if (arrTween != null)
        {
            for (int i = 0; i < arrTween.Length; i++)
            {
                arrTween[i].Kill();
            }
            arrTween = null;
        }
    }
}
