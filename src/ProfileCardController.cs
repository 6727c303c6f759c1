/*
 * Fills a profile card: the name and optional age are set immediately. The avatar is downloaded
 * from a URL in a coroutine and applied when it arrives, and the edit button runs a stored
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;

public class ProfileCardController : MonoBehaviour
{
    public Image avatarImage;
    public TMP_Text nameText;
    public TMP_Text ageText;

    /// <summary>
    /// Kept when a later Initialize call passes no callback; while it is null, the edit button does
    /// nothing.
    /// </summary>
    Action EditProfile;

    public void Initialize(string avatarPath, string name, string age = null, Action editProfile = null)
    {
        StartCoroutine(GetImageFromURL(avatarPath, (res) => { avatarImage.sprite = res; }));
        nameText.text = name;
        // An empty or null age hides the age label instead of showing blank text.
        if (!string.IsNullOrEmpty(age))
        {
            ageText.text = age;
            ageText.gameObject.SetActive(true);
        }
        else
        {
            ageText.gameObject.SetActive(false);
        }
        if (editProfile != null)
        {
            EditProfile = editProfile;
        }
    }

    public void OnEditButtonClicked()
    {
        EditProfile?.Invoke();
    }

    IEnumerator GetImageFromURL(string url, Action<Sprite> sprite)
    {
        UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url);

        yield return uwr.SendWebRequest();

        // On a network or HTTP error the callback is not invoked, so the card keeps its previous
        // sprite. The request is disposed in both cases.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            Sprite mSprite = DownloadHandlerTexture.GetContent(uwr).ToSprite();
            sprite.Invoke(mSprite);
        }
        uwr.Dispose();
    }
}
