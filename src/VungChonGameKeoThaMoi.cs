/*
 * Drop zone for dragged items. A drop sets the controller's shared flag, and an entering collider
 * starts a wobble. An exiting collider stops the wobble, straightens the zone and clears the flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class VungChonGameKeoThaMoi : MonoBehaviour, IDropHandler
{
    public void OnDrop(PointerEventData eventData)
    {
        Debug.Log("DROPPPPPPPPPPPPPPPPPPPPPPPPPPPPPPP");
        GameKeoThaNewController.instante.boolStayTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Snapping to -10 first makes the yoyo loop swing between -10 and 10 degrees.
        transform.DOLocalRotate(new Vector3(0, 0, -10), 0);
        transform.DOLocalRotate(new Vector3(0, 0, 10), 0.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        transform.DOKill();
        transform.DOLocalRotate(Vector3.zero, 0);
        GameKeoThaNewController.instante.boolStayTrigger = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {

    }

}
