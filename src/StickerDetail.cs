/*
 * Sticker view that, when clicked, opens an enlarged copy under PanelSticker's Canvas2. It streams
 * the voice clip from LocalPathUtils.domain plus urlAudio. It can also spawn and remove a
 * LapLanhAnimation instance.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;

public class StickerDetail : MonoBehaviour {

    public GameObject Image;
    public GameObject StikerDetailPrefab;
    public string urlAudio;
    public string urlImg;
    public AudioSource audioSource;

    public int id;
    private bool check = false;

    public GameObject LapLanhAnimation;
    /// <summary>
    /// Static, so all instances share one reference, and DestroyLaplanh removes only the most
    /// recently spawned animation.
    /// </summary>
    public static GameObject aniLapLanh;

    void OnEnable() {
        // Clears any clip left from an earlier showing each time the object is enabled.
        if (audioSource != null)
            audioSource.clip = null;
    }

    public void OnClickShowStickerDetail()
    {
        GameObject targetGameObj = Instantiate(StikerDetailPrefab, FindObjectOfType<PanelSticker>().Canvas2.transform);
        targetGameObj.GetComponent<ItemSticker>().Image.GetComponent<Image>().sprite = gameObject.GetComponent<Image>().sprite;
        // Hides the first child of the copy's Image. OnclickStickerVisible leaves that child shown
        // and plays a fixed sound instead of the voice clip.
        targetGameObj.GetComponent<ItemSticker>().Image.transform.GetChild(0).gameObject.SetActive(false);
        if (urlAudio != "")
            StartCoroutine(LoadAudioClip(LocalPathUtils.domain + urlAudio));
    }

    IEnumerator LoadAudioClip(string urlClip)
    {
        // Requests the clip as MPEG. On a network error it only logs; otherwise it assigns the
        // clip to audioSource and plays it.
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlClip, AudioType.MPEG))
        {
            yield return www.Send();

            if (www.isNetworkError)
            {
                Debug.Log(www.error);
            }
            else
            {
                AudioClip _audioClip = DownloadHandlerAudioClip.GetContent(www);
                audioSource.clip = _audioClip;
                audioSource.Play();
            }
        }
    }

    void LoadImageSticker(string urlImg)
    {
        string localFilePath = Application.persistentDataPath + urlImg;
        if (File.Exists(localFilePath))
        {
            byte[] fileData = File.ReadAllBytes(localFilePath);
            // Same file loading as Sticker1 but with an 8x8 starting texture, which LoadImage
            // resizes.
            Texture2D tex = new Texture2D(8, 8);
            tex.LoadImage(fileData);
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1f);
            gameObject.GetComponent<Image>().sprite = sprite;
            gameObject.GetComponent<Button>().enabled = true;
        }
    }

    public void DestroyGameObject()
    {
        SoundManager.instance.StopfxSource();
        Destroy(gameObject);
    }
    public void OnclickStickerVisible()
    {
		SoundManager.instance.StopfxSource();
        GameObject targetGameObj = Instantiate(StikerDetailPrefab, FindObjectOfType<PanelSticker>().Canvas2.transform);
        targetGameObj.GetComponent<ItemSticker>().Image.GetComponent<Image>().sprite = gameObject.GetComponent<Image>().sprite;
		SoundManager.instance.PlayFxSound (SoundManager.instance.MO_STICKER);
    }

    public void SinhLaplanh()
    {
        aniLapLanh = Instantiate(LapLanhAnimation);
    }

    public void DestroyLaplanh()
    {
        Destroy(aniLapLanh);
    }
}
