/*
 * Edits one profile's name, birthday, gender and avatar. Each gender button's first child acts as
 * its selection marker, and the selected gender is read back from whichever marker is active. The
 * avatar is downloaded from a URL when the form opens, and can be replaced from the device
 * gallery, which also writes the chosen image to the profile's temporary image path.
 */
using UnityEngine;
using TMPro;  
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.Networking;

public class EditProfileForm : MonoBehaviour
{
    public Image avatarImage;
    public InputField nameProfileText;
    public InputField birthdayText;
    public System.Collections.Generic.List<Button> groupBtn;
    public TMP_Text error;

    /// <summary>
    /// Only switches the matching marker on, so markers left from an earlier opening stay on unless
    /// SetOffAllGender ran first. Gender 1 selects button 1; any other value selects button 0.
    /// </summary>
    public void Initialize(string avatarPath, string name, string birthday, int gender) {
        StartCoroutine(GetImageFromURL(avatarPath, new System.Action<Sprite>((Sprite res) => {
            avatarImage.sprite = res;
        })));
        nameProfileText.text = name;
        birthdayText.text = AgeCalculator.TransToNewFormat(birthday);
        groupBtn[FromBoolToInt(gender)].transform.GetChild(0).gameObject.SetActive(true);
    }

    int FromBoolToInt(int input) {
        return input == 1 ? 1 : 0;
    }

    /// <summary>
    /// Returns 0 for button 0 and 1 for any later button; if no marker is active the result is also
    /// 1.
    /// </summary>
    public int ReturnGenderValue() {
        for (int i = 0; i < groupBtn.Count; i++) {
            if (groupBtn[i].transform.GetChild(0).gameObject.activeInHierarchy) {
                return i == 0 ? 0 : 1;
            }
        }
        return 1;
    }

    /// <summary>
    /// Makes the selection exclusive: the marker at index is shown and every other one hidden; an
    /// index outside the list hides them all.
    /// </summary>
    public void SetValueGenderOnClick(int index) {
        for (int i = 0; i < groupBtn.Count; i++) {
            if (i == index) {
                groupBtn[i].transform.GetChild(0).gameObject.SetActive(true);
            } else {
                groupBtn[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    public void SetOffAllGender() {
        for (int i = 0; i < groupBtn.Count; i++) {
            groupBtn[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Calls back only on a successful download, so a failed request leaves the current sprite in
    /// place; the sprite pivot is the texture centre.
    /// </summary>
    IEnumerator GetImageFromURL(string url, System.Action<Sprite> sprite) {
        UnityWebRequest uwr = new UnityWebRequest(url);
        DownloadHandlerTexture texD = new DownloadHandlerTexture(false);
        uwr.downloadHandler = texD;
        yield return uwr.SendWebRequest();
        if (!uwr.isNetworkError && !uwr.isHttpError) {
            Texture2D tex = texD.texture;
            Sprite myProfileSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2f);
            sprite(myProfileSprite);
        }
        uwr.Dispose();
    }

	public void OnAvatarClicked()
    {
		PickImageFromGallery(1024);
	}

	/// <summary>
	/// Both storage permissions must be granted; the result entries follow the order in which they
	/// were requested.
	/// </summary>
	void PickImageFromGallery( int maxSize )
    {
        AndroidRuntimePermissions.Permission[] result = AndroidRuntimePermissions.RequestPermissions("android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_EXTERNAL_STORAGE");
        if(result[0] == AndroidRuntimePermissions.Permission.Granted && result[1] == AndroidRuntimePermissions.Permission.Granted)
        {
            Debug.Log("We have all the permissions!");
            NativeGallery.Permission permission = NativeGallery.GetImageFromGallery( ( path ) =>
            {
                Debug.Log("Image path: " + path);
                // A null path is skipped. The loaded image is capped at maxSize, duplicated, saved
                // under the profile's temporary image path and shown as the new avatar.
                if( path != null )
                {
                    // Create Texture from selected image
                    Texture2D texture = NativeGallery.LoadImageAtPath( path, maxSize, true, true, false );

                    if( texture == null )
                    {
                        Debug.Log( "Couldn't load texture from " + path );
                        return;
                    }

                    Texture2D newTexture = ImagePersistor.DuplicateTexture(texture);

                    string path_avatar = LocalPathUtils.GetTempImagePathForProfile(APIRequest.instance.profileData.profileid);
                    ImagePersistor.SaveTextureToFile(newTexture, path_avatar);
                    Sprite sprite = ImagePersistor.SpriteFromTexture(newTexture);
                    
                    avatarImage.sprite = sprite;
                }
            }, "", "image/png");

            Debug.Log("Permission result: " + permission);
        }
        else
        {
            Debug.Log("Some permission(s) are not granted...");
        }
        
        
	}
}
