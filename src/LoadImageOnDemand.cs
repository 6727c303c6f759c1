/*
 * Reads an image file from a path into a texture and shows it on this object's Image or
 * ProceduralImage when LoadImage is called. It clears that sprite again when the object is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.UI.ProceduralImage;



public class LoadImageOnDemand : MonoBehaviour {
    public string path;
    private ProceduralImage proceduralImage;
    private Image image;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Only the component cached by the last LoadImage is set, and Image is checked first.
    /// </summary>
    void OnDisable ()
    { 
        if (image)
        {
            image.sprite = null;
        }
        else if (proceduralImage)
        {
            proceduralImage.sprite = null;
        }
    }

    public void LoadImage()
    {
        Debug.Log("path : " + path);
        if (!string.IsNullOrEmpty(path))
        {
            // The 1x1 size is a placeholder because LoadImage resizes the texture to fit the file.
            // The true argument makes the texture non-readable after upload.
            Texture2D tex2d = new Texture2D(1, 1);
            tex2d.LoadImage(File.ReadAllBytes(path), true);
            
            // Image takes priority, and if neither component exists the texture is loaded but
            // never shown.
            if (TryGetComponent<Image>(out image))
            {
                image.sprite = tex2d.ToSprite();
            }
            else if(TryGetComponent<ProceduralImage>(out proceduralImage))
            {
                proceduralImage.sprite = tex2d.ToSprite();
            }
            Debug.Log("Load done");

        }
    }
}
