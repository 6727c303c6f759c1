/*
 * Holds references for a live-class ranking panel, namely praise sprites, stars, avatars and names
 * across two steps, and destroys itself on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelXepHangLiveClass : MonoBehaviour
{
    public Sprite[] ListSpriteKhen;

    public GameObject[] ListSao;

    public Image ImgKhen;

    public GameObject step1;
    
    public GameObject step2;

    public GameObject[] ListImgAvata;
    
    public Text[] listTextName;

    public void DestroyObject()
    {
        Debug.Log("Destroy panel ranking!!!");
        Destroy(gameObject);
    }
}
