/*
 * Shows the signed-in user's profile card and runs the edit-and-save flow around an
 * EditProfileForm. Profile data is read from the shared APIRequest instance, converted to
 * ProfileData and stored back there, and both the card and the editor are filled from that stored
 * copy. Saving collects the editor's fields, the saved profile id and token from PlayerPrefs and a
 * local avatar file, sends them through APIRequest, and on success closes the editor and rebuilds
 * the card.
 */
using UnityEngine;
using TMPro;
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Networking;

public class EditForm : MonoBehaviour
{
    public ShowProfileForm showListProfile;
    public EditProfileForm editProfile;       

    private void Start() {
        FillDataProfile();
    }

    /// <summary>
    /// Uses only the first user and the first access token; the card's click callback opens the
    /// editor with the same stored data.
    /// </summary>
    private void FillDataProfile() {
        UserInfo userInfo = APIRequest.instance.userInfo;
        APIRequest.instance.profileData = ConvertToDisplayData(userInfo.users[0], userInfo.access_token[0]);
        ProfileData data = APIRequest.instance.profileData;
        Debug.Log(APIRequest.instance.profileData);
        showListProfile.card.Initialize(data.avatarPath, data.name, AgeCalculator.GetYearNumbers(data.birthday), () => {
            EditCurrentProfile();
        });
    }

    public void EditCurrentProfile() {
        editProfile.gameObject.SetActive(true);
        ProfileData data = APIRequest.instance.profileData;
        editProfile.Initialize(data.avatarPath, data.name, data.birthday, data.gender);
    }

    ProfileData ConvertToDisplayData(ProfileInfo info, Profile profile) {
        return new ProfileData() {
            profileid = info.id.ToString(),
            token = profile.token,
            avatarPath = info.avatar,
            name = info.profile_name,
            birthday = info.birthday,
            gender = info.gender
        };
    }

    public void SaveProfile() {
        Save(() => {
            Debug.Log("Save done and back!");
            BackFromEditProfile();
            FillDataProfile();
        });
    }

    /// <summary>
    /// If nothing was saved, the PlayerPrefs defaults of -1 and an empty token are sent as they
    /// are.
    /// </summary>
    void Save(Action action) {
        string profileName = editProfile.nameProfileText.text.Trim();
        string dateBirthday = AgeCalculator.ReturnStandardFormat(editProfile.birthdayText.text.Trim());
        int genderValue = editProfile.ReturnGenderValue();
        int profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        // An existing avatar file is decoded and re-encoded to PNG; without one, an empty byte
        // array is sent.
        string path = string.Format("{0}/{1}.png", Application.persistentDataPath, APIRequest.instance.profileData.profileid);
        byte[] avatarInBytes;

        if (File.Exists(path)) {
            byte[] data = File.ReadAllBytes(path);
            Texture2D tex = new Texture2D(192, 192, TextureFormat.RGB24, false);
            tex.LoadImage(data);
            tex.Apply();
            avatarInBytes = tex.EncodeToPNG();
            Destroy(tex);
        } else {
            avatarInBytes = new byte[0];
        }

        // The passed action runs only when the update reports success; on failure nothing closes
        // the editor.
        StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(profileName, dateBirthday, genderValue, avatarInBytes, profileid, token,
            new Action<bool, string>((bool res, string res2) => {
                Debug.Log(res);
                Debug.Log(res2);
                if (res) {
                    action?.Invoke();
                }
            })));
    }

    public void BackFromEditProfile() {
        editProfile.SetOffAllGender();
        editProfile.gameObject.SetActive(false);
    }

    /// <summary>
    /// Back first closes an open editor; only a back with the editor hidden destroys this form.
    /// </summary>
    public void ProfileBack() {
        if (editProfile.gameObject.activeInHierarchy) {
            BackFromEditProfile();
        } else {
            Destroy(gameObject);
        }
    }
}
