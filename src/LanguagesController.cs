/*
 * Drives the first-run language picker: on Start it turns on one toggle, from the server config
 * when no language has been saved yet, otherwise from the current Lean Localization language. A
 * choice held in the static currentLanguage is applied by SetLanguageByString, which saves it,
 * resets sound and some settings, and destroys the picker.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class LanguagesController : MonoBehaviour
{

    public enum Language
    {
        Vietnamese,
        English,
        Thai,
        Portuguese,
    }
    public Toggle toggle_VN;
    public Toggle toggle_EN;
    public Toggle toggle_TH;
    public Toggle toggle_BR;
    public Toggle toggle_ES;
    public Toggle toggle_IN;
    /// <summary>
    /// Static, so it keeps its value across picker instances; it starts empty until
    /// SetCurrentLanguage is called.
    /// </summary>
    private static string currentLanguage = "";

    // Start is called before the first frame update
    void Start()
    {
        SetBeginLanguage();
    }
    public void SetCurrentLanguage(string language)
    {
        currentLanguage = language;
    }
    public void SetLanguageByString()
    {
        // Compared ignoring case, so the language is only reassigned when it really differs.
        if(!currentLanguage.ToLower().Equals(LeanLocalization.CurrentLanguage.ToLower()))
        {
            LeanLocalization.CurrentLanguage = currentLanguage;
        }
        if(!currentLanguage.Equals("Vietnamese"))
        {
            FindObjectOfType<PanelAccountDetail>().ShowMGM(false);
        }
        UsingFirebaseAnalytic.instance.SaveLanguage(currentLanguage);
        // Saving the applied Lean language makes this key non-empty, so later SetBeginLanguage
        // calls take the saved-language branch.
        FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE, LeanLocalization.CurrentLanguage);
        

        // Deactivating and reactivating the sound manager's object runs its disable and enable
        // handlers before ChangeMusicEn.
        SoundManager.instance.gameObject.SetActive(false);
        SoundManager.instance.gameObject.SetActive(true);
        SoundManager.instance.ChangeMusicEn();
        PlayerPrefs.SetString("Sub_UnSub", "0");
        UserConfigForm.instance.OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
        Destroy(gameObject);
    }

     public void SetBeginLanguage()
     {
         // Empty means no language was ever applied; the config's enable value then picks the
         // toggle: 1 Vietnamese, 2 Thai, 6 Indonesian, anything else English.
         if (FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, "").Equals(""))
         {
             switch (APIRequest.instance.dataConfig.data.enable)
             {
                 case 1:
                     toggle_VN.isOn = true;
                     break;
                 case 2:
                     toggle_TH.isOn = true;
                     break;
                 case 6:
                     toggle_IN.isOn = true;
                     break;
                 default:
                     toggle_EN.isOn = true;
                     break;
             }
            
         }
         else
         {
             switch (LeanLocalization.CurrentLanguage)
             {
                 case "Vietnamese":
                     toggle_VN.isOn = true;
                     break;
                 case "English":
                     toggle_EN.isOn = true;
                     break;
                 case "Thai":
                     toggle_TH.isOn = true;
                     break;
                 case "Portuguese":
                     toggle_BR.isOn = true;
                     break;
                 case "Spanish":
                     toggle_ES.isOn = true;
                     break;
                 case "Indonesian":
                     toggle_IN.isOn = true;
                     break;
                 // Any other language name falls back to the English toggle.
                 default:
                     toggle_EN.isOn = true;
                     break;
             }
         }
     }

}
