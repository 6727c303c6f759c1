/*
 * A notification card that shows its text and time label at once, loads its icon from a URL in the
 * background, and runs a stored action when clicked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;
using TMPro;
using System.Collections.Generic;

public class NotifyCardController : MonoBehaviour
{
    [HideInInspector]
    public string idNotify;
    public ProceduralImage icon;
    public TMP_Text contentText;
    public TMP_Text timeCountText;

    private System.Action ShowURLButtonAction;

    public void Initialize(string _id, string avatarPath, string content, string timeCount, System.Action showURL = null)
    {
        StartCoroutine(GetImageFromURL(avatarPath, res => icon.sprite = res));
        idNotify = _id;
        contentText.text = content;
        timeCountText.text = timeCount;

        // A null showURL keeps any action already stored, so OnBtnClicked may do nothing.
        if (showURL != null)
        {
            ShowURLButtonAction = showURL;
            
        }
        
    }

    public void OnBtnClicked()
    {
        ShowURLButtonAction?.Invoke();
    }

    private IEnumerator GetImageFromURL(string url, System.Action<Sprite> sprite)
    {
        UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url);
        yield return uwr.SendWebRequest();
        // On a network or HTTP error the callback is skipped and the icon keeps its current
        // sprite; the request is disposed either way.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Sprite loaded = SA_Extensions_Texture2D.ToSprite(DownloadHandlerTexture.GetContent(uwr));
            sprite.Invoke(loaded);
        }
        uwr.Dispose();
    }
}
