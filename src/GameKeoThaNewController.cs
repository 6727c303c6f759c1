/*
 * Drag-and-drop question game. Each question's data holds the question sprite, voice and position,
 * plus parallel lists for the draggable items and the drop zones. The controller spawns these from
 * prefabs, plays the voice and waits for its length. It also exposes a static instance holding a
 * flag that the item and zone scripts share.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DataGameKeoThaNew
{
    public AudioClip voiceQues;
    public Sprite spriteQues;
    public Vector3 localPosQues;
    /// <summary>
    /// The item lists and the zone lists are index-aligned: entry i of each position and text list
    /// goes with sprite i.
    /// </summary>
    public List<Vector3> localPosItem = new List<Vector3>();
    public List<Sprite> spriteItem = new List<Sprite>();
    public List<string> textItem = new List<string>();
    public List<Vector3> localPosVungChon = new List<Vector3>();
    public List<Sprite> spriteVungChon = new List<Sprite>();
    public List<string> textVungChon = new List<string>();
}

public class GameKeoThaNewController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the item and drop zone scripts read and write boolStayTrigger through it.
    /// </summary>
    public static GameKeoThaNewController instante;
    public int gameId;
    public RawImage AnhNenOrVideo;
    public Image spriteQues;
    public GameObject Item;
    public Transform ParentItem;
    public GameObject VungChon;
    public Transform ParentVungChon;
    public Text Round;

    public List<DataGameKeoThaNew> listDataGameKeoThaNew = new List<DataGameKeoThaNew>();
    /// <summary>
    /// Set true by a drop zone's OnDrop and false when an item leaves a zone's trigger.
    /// </summary>
    public bool boolStayTrigger = false;

    public int cauHoiHienTai = 0;

    private void Awake()
    {
        instante = this;
    }


    void Start()
    {
    }

    private void PlayGame(int cauHoiHienTai)
    {
        StartCoroutine(_playGame(cauHoiHienTai));
    }

    IEnumerator _playGame(int cauHoiHienTai)
    {
        // Shows the zero-based index over the count, e.g. the first of five questions shows "0/5".
        Round.text = cauHoiHienTai + "/" + listDataGameKeoThaNew.Count;
        spriteQues.sprite = listDataGameKeoThaNew[cauHoiHienTai].spriteQues;
        spriteQues.transform.localPosition = listDataGameKeoThaNew[cauHoiHienTai].localPosQues;
        spriteQues.SetNativeSize();
        // The loop counts follow the sprite lists, so the matching position and text lists must be
        // at least as long.
        for (int i = 0; i < listDataGameKeoThaNew[cauHoiHienTai].spriteItem.Count; i++)
        {
            GameObject item = Instantiate(Item, ParentItem);
            item.GetComponent<Image>().sprite = listDataGameKeoThaNew[cauHoiHienTai].spriteItem[i];
            item.GetComponent<Image>().SetNativeSize();
            // The collider takes the sprite's rect size in pixels, so the hit area matches the
            // native-sized image.
            item.GetComponent<BoxCollider2D>().size = item.GetComponent<Image>().sprite.rect.size;
            item.transform.localPosition = listDataGameKeoThaNew[cauHoiHienTai].localPosItem[i];
            item.transform.GetChild(0).GetComponent<Text>().text = listDataGameKeoThaNew[cauHoiHienTai].textItem[i];
            item.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        for (int i = 0; i < listDataGameKeoThaNew[cauHoiHienTai].spriteVungChon.Count; i++)
        {
            GameObject vungChoni = Instantiate(VungChon, ParentVungChon);
            vungChoni.GetComponent<Image>().sprite = listDataGameKeoThaNew[cauHoiHienTai].spriteVungChon[i];
            vungChoni.GetComponent<Image>().SetNativeSize();
            vungChoni.GetComponent<BoxCollider2D>().size = vungChoni.GetComponent<Image>().sprite.rect.size;
            vungChoni.transform.localPosition = listDataGameKeoThaNew[cauHoiHienTai].localPosVungChon[i];
            vungChoni.transform.GetChild(0).GetComponent<Text>().text = listDataGameKeoThaNew[cauHoiHienTai].textVungChon[i];
        }

        SoundManager.instance.fxSource.clip = listDataGameKeoThaNew[cauHoiHienTai].voiceQues;
        SoundManager.instance.fxSource.Play();

        // Requires a voice clip, since its length sets the wait.
        yield return new WaitForSeconds(listDataGameKeoThaNew[cauHoiHienTai].voiceQues.length);
    }
}
