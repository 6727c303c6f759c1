/*
 * Shows a sticker image: Start hands a non-empty urlImg to HomeManager to load into this object.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;

public class Sticker1 : MonoBehaviour {

    public string urlImg;

    void Start()
    {
        if (urlImg != "")
            HomeManager.instance.LoadImage(urlImg, gameObject);
    }
    /// <summary>
    /// Joins persistentDataPath and urlImg by plain concatenation, so urlImg needs its own leading
    /// separator. The sprite uses a bottom-left pivot.
    /// </summary>
    void LoadImageSticker(string urlImg)
    {
        string localFilePath = Application.persistentDataPath + urlImg;
        if(File.Exists(localFilePath))
        {
            byte[] fileData = File.ReadAllBytes(localFilePath);
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(fileData);
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1f);
            gameObject.GetComponent<Image>().sprite = sprite;
            gameObject.GetComponent<Button>().enabled = true;
        }
    }
}
