/*
 * Shows a two-step intro whose images follow the current Lean Localization language. Finishing it
 * opens the first lesson listed in HomeManager and then destroys the intro.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class PanelIntro : MonoBehaviour
{
    public GameObject step1, step2;
    public Sprite step1_Sprite_EN, step2_Sprite_EN, step1_Sprite_TH, step2_Sprite_TH, step1_Sprite_ES, step2_Sprite_ES, step1_Sprite_IN, step2_Sprite_IN;

    /// <summary>
    /// Runs on every enable, so the sprites follow the language at that moment. Portuguese reuses
    /// the English sprites, and any unlisted language keeps the sprites already on the images.
    /// </summary>
    private void OnEnable()
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":
                step1.GetComponent<Image>().sprite = step1_Sprite_EN;
                step2.GetComponent<Image>().sprite = step2_Sprite_EN;
                break;
            case "Thai":
                step1.GetComponent<Image>().sprite = step1_Sprite_TH;
                step2.GetComponent<Image>().sprite = step2_Sprite_TH;
                break;
            case "Portuguese":
                step1.GetComponent<Image>().sprite = step1_Sprite_EN;
                step2.GetComponent<Image>().sprite = step2_Sprite_EN;
                break;
            case "Spanish":
                step1.GetComponent<Image>().sprite = step1_Sprite_ES;
                step2.GetComponent<Image>().sprite = step2_Sprite_ES;
                break;
            case "Indonesian":
                step1.GetComponent<Image>().sprite = step1_Sprite_IN;
                step2.GetComponent<Image>().sprite = step2_Sprite_IN;
                break;
        }
    }
    /// <summary>
    /// Moves from the first intro image to the second.
    /// </summary>
    public void OnclickStep1()
    {
        step1.SetActive(false);
        step2.SetActive(true);
    }

    /// <summary>
    /// Shows the loading overlay and asks for the first lesson's part list, with HomeManager's
    /// callback. It then copies that lesson's ids and sticker into DataManager and destroys the
    /// intro. listLesson must already hold at least one lesson.
    /// </summary>
    public void OnClickStep2()
    {
        HomeManager.instance.Loadding1.SetActive(true);
        Home_Lesson home_Lesson = HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>();
        HomeManager.instance.CallApiListPart(home_Lesson.idLesson, HomeManager.instance.CallbackListPart);
        DataManager.Instance.jalnenixKeyInt.idLevel = home_Lesson.idLevel;
        DataManager.Instance.jalnenixKeyInt.idLesson = home_Lesson.idLesson;
        DataManager.Instance.jalnenixKeyInt.idUnit = home_Lesson.idUnit;
        DataManager.Instance.jalnenixKeyString.urlSticker = home_Lesson.urlSticker;
        DataManager.Instance.jalnenixKeyInt.idSticker = home_Lesson.mStickerId;
        DataManager.Instance.jalnenixKeyInt.idTopic = home_Lesson.idTopic;
        Destroy(gameObject);
    }
}
