/*
 * Handles the user's birth-year choice. It highlights the matching option, stores the value in
 * PlayerPrefs and uploads it with the profile id and phone number. On success it sends an
 * analytics event and moves on to the home scene. The options and the phone form are assigned in
 * the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using TMPro;

public class AgeCategoryController : MonoBehaviour
{
    public Sprite BackgroundSelect;
    public Sprite BackgroundUnSelect;
    public PhoneForm Phone;
    public List<AgeCategory> ageCategories;
    private string ageRegistered = string.Empty;
    public void SelectAge(int age)
    {
        // Every option is visited, so the ones whose age matches are highlighted and all others
        // are reset. If two options share an age, each match triggers its own save and upload.
        for (int i = 0; i < ageCategories.Count; i++)
        {
            if (ageCategories[i].age == age)
            {
                ageRegistered = age + "";
                ageCategories[i].SelectAge();
                WaitingCycle.WaitingForResponse(null);
                SaveAgeCategory(age.ToString());
            }
            else
            {
                ageCategories[i].UnSelectAge();
            }
        }
    }
    /// <summary>
    /// Saves the fixed value "&lt;2013" without touching the option visuals or ageRegistered, so
    /// the success callback logs whatever ageRegistered last held.
    /// </summary>
    public void SetBefore2013Year()
    {
        Debug.Log("Choose Before 2013");
        WaitingCycle.WaitingForResponse(null);
        SaveAgeCategory("<2013");
    }
    // Account info before register.
    // Call api uplaod year of user ...
    private void SaveAgeCategory(string age)
    {
        PlayerPrefs.SetString(DataInfo.YEAR_OF_USER, age);

        // The profile id defaults to 0 when it was never stored, which gives the string "0".
        var userId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID) + "";
        var phone = Phone.GetPhone();

        Debug.Log("Get Phone: " + phone);
        WaitingCycle.WaitingForResponse(null);
        StartCoroutine(APIRequest.instance.ApiAgeCategory(userId, phone, age, OnUploadAgeSuccessCallBack));
    }
    /// <summary>
    /// Only a successful upload leaves this screen; on failure the user stays here.
    /// </summary>
    private void OnUploadAgeSuccessCallBack(bool isSuccess)
    {
        if (isSuccess)
        {
            Debug.Log("Upload success: " + ageRegistered);

            // Push event firebase.
            var phone = Phone.GetPhone();
            Debug.Log("ppppppppppppppppppppppppppppppppp: " + phone);
            UsingFirebaseAnalytic.instance.JalnenixAgeRegister(ageRegistered, Phone.GetPhone());
            var pms = new Dictionary<string, string>();

            // Jump to HomeScene.
            FindObjectOfType<RegisterLoginController>().GoToHomeScene();
        }
        else
        {
            Debug.Log("Upload failed");
        }
    }
}
