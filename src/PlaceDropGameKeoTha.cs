/*
 * Acts as the drop zone of the drag-and-drop round and judges each dropped item by the text of its
 * first child. An item whose text reads true in any letter case is snapped onto the zone, hidden,
 * and its correct sound started; any other item starts the wrong sound and sets the controller's
 * checkNuaDiem flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PlaceDropGameKeoTha : MonoBehaviour, IDropHandler
{
    public static PlaceDropGameKeoTha instance;
    [HideInInspector]
    public bool _onDrop;


    void Awake()
    {

        // Each new instance replaces the static reference, so the items talk to the zone awakened
        // last.
        instance = this;
    }
    public void OnDrop(PointerEventData eventData)
    {


        GameKeoThaController.instance.LopPhu.SetActive(true);




        GameKeoThaController.instance.PlaceVungChon.localScale = new Vector3(1f, 1f, 1f);
        DOTween.Kill(GameKeoThaController.instance.PlaceVungChon.transform);





        int _idInRound = eventData.pointerDrag.gameObject.GetComponent<ItemDragDropGameKeoTha>().idInRound;
        if (eventData.pointerDrag != null)
        {
            if (eventData.pointerDrag.gameObject.transform.GetChild(0).GetComponent<Text>().text.ToLower() == "true")
            {
                eventData.pointerDrag.GetComponent<RectTransform>().anchoredPosition = GetComponent<RectTransform>().anchoredPosition;
                eventData.pointerDrag.GetComponent<Image>().enabled = false;


                if (GameKeoThaController.instance.cortinTrueSound != null)
                {
                    // A running correct-sound coroutine is stopped before the new one starts, so
                    // only one runs at a time.
                    StopCoroutine(GameKeoThaController.instance.cortinTrueSound);
                }
                GameKeoThaController.instance.cortinTrueSound = StartCoroutine(GameKeoThaController.instance.SoundTrue(GameKeoThaController.instance.cauHoiHienTai, _idInRound));


                _onDrop = true;

               
                return;

            }


        }
        if (GameKeoThaController.instance.cortinFalseSound != null)
        {
            StopCoroutine(GameKeoThaController.instance.cortinFalseSound);
        }
        GameKeoThaController.instance.cortinFalseSound = StartCoroutine(GameKeoThaController.instance.SoundFalse(GameKeoThaController.instance.cauHoiHienTai, _idInRound));
        GameKeoThaController.instance.checkNuaDiem = true;
    }
}
