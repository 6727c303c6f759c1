/*
 * Drives one popup instance. Each Show method sets statePopup, fills the text from a serialized
 * list of lines and swaps the icon and button sprites. OnClose and OnAction then act on whichever
 * state was set last. Both of them clear the shared popup flags in DataManager's math config, may
 * load another scene depending on the state, release MathManager's reference to the popup and
 * destroy the popup object. While isShowPopupMath is still true, MathUIManager will not create
 * another popup.
 */
using Lean.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MathPopup : MonoBehaviour
{
    /// <summary>
    /// Only OnClose and OnAction read this field. If it is left at NONE, neither method loads a
    /// scene.
    /// </summary>
    public STATE_POPUP_MATH statePopup=STATE_POPUP_MATH.NONE;
    private void OnEnable()
    {
        // Registers this object as the current popup on the shared MathManager. OnClose and
        // OnAction set that reference back to null before destroying the object.
        MathManager.instance.objPopup = gameObject;
    }

    [SerializeField] private Text txtContent;
    [SerializeField] private Image icon, imgButton;
    [SerializeField] private AudioSource audioSource;

    [Header("Limit lesson , game")]
    [SerializeField] private List<string> contentLesson;
    [SerializeField] private List<string> contentGame;
    [SerializeField] private Sprite iconLesson, spButtonLesson;

    [Header("Limit lesson per week")]
    [SerializeField] private List<string> contentLimitLesson;
    [SerializeField] private Sprite iconLessonLimit, spButtonLessonLimit;
    [SerializeField] private AudioClip clipLimit;

    [Header("Limit game per day")]
    [SerializeField] private List<string> contentLimitPart;
    [SerializeField] private Sprite iconPartLimit, spButtonPartLimit;
    [SerializeField]     private GameObject point;


    [Header("Congratulation complete Lesson 1")]
    [SerializeField] private List<string> contentCongratulation;
    [SerializeField] private Sprite iconCongratulation, spButtonCongratulation;
    [SerializeField] private GameObject pointCongratulation;
    [SerializeField] private GameObject lighting;


    [Header("Level Coming soon")]
    [SerializeField] private List<string> contentLevelLimit;
    [SerializeField] private Sprite iconLockLevel, spButtonLockLevel;

    [Header("Network Error")]
    [SerializeField] private List<string> contentNetworkError;
    [SerializeField] private Sprite iconNetworkError, spButtonNetworkError;

    [Header("Limit Lesson Not Enough Product")]
    [SerializeField] private List<string> contentLimitLessonProduct;
    [SerializeField] private Sprite iconLimitLessonProduct, spButtonLimitLessonProduct;
    [SerializeField] private AudioClip clip;

    public void ShowLockLesson()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LESSON_COMPLETE_PREVIOUS;
        txtContent.text = getContent(contentLesson);
        icon.sprite = iconLesson;
        imgButton.sprite = spButtonLesson;
    }

    public void ShowLockGame()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_PART_COMPLETE_PREVIOUS;
        txtContent.text = getContent(contentGame);
        // This method uses the same icon and button sprites as ShowLockLesson. Only the text and
        // the state are different.
        icon.sprite = iconLesson;
        imgButton.sprite = spButtonLesson;
    }

    public void ShowLockLimitLessonPerWeek()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LESSON_PER_WEEK;
        txtContent.text = getContent(contentLimitLesson);
        icon.sprite = iconLessonLimit;
        imgButton.sprite = spButtonLessonLimit;

        // The voice clip plays only when Define.isVietNamVersion() returns true.
        if (Define.isVietNamVersion())
        {
            audioSource.clip = clipLimit;
            audioSource.PlayOneShot(clipLimit);
        }
    }

    public void ShowLockLimitPartFreeUser()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_PART_FREE_PER_DAY;
        txtContent.text = getContent(contentLimitPart);
        icon.sprite = iconPartLimit;
        // Resizes the icon to the native pixel size of the sprite just assigned, so that icons of
        // different sizes keep their proportions.
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.sprite = spButtonPartLimit;
        // The point object is turned on only by this variant. Because each popup is a new
        // instance, it starts in whatever state the prefab has.
        point.SetActive(true);
    }

    public void ShowCongratulationL1()
    {
        statePopup = STATE_POPUP_MATH.CONGRATULATION_COMPLETE_L1;
        txtContent.text = getContent(contentCongratulation);
        icon.sprite = iconCongratulation;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.sprite = spButtonCongratulation;
        lighting.SetActive(true);
        pointCongratulation.SetActive(true);

    }

    public void ShowLockLevel()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LEVEL_COMING_SOON;
        txtContent.text = getContent(contentLevelLimit);
        icon.sprite = iconLockLevel;
        imgButton.sprite = spButtonLockLevel; 
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.GetComponent<Image>().SetNativeSize();
    }

    public void ShowLockLessonNotEnoughProduct()
    {
        statePopup = STATE_POPUP_MATH.LIMIT_LESSON_NOT_ENOUGH_PRODUCT;
        txtContent.text = getContent(contentLimitLessonProduct);
        lighting.SetActive(true);
        icon.sprite = iconLimitLessonProduct;
        imgButton.sprite = spButtonLimitLessonProduct;
        // The icon is fixed at 256 by 256 and then scaled by 1.25, so it shows at an effective 320
        // by 320.
        icon.GetComponent<RectTransform>().sizeDelta = new Vector2(256, 256);
        icon.gameObject.transform.localScale = new Vector2(1.25f, 1.25f);
        imgButton.GetComponent<Image>().SetNativeSize();


        if (Define.isVietNamVersion())
        {
            audioSource.clip = clip;
            audioSource.PlayOneShot(clip);
        }
    }

    public void ShowNetworkError()
    {
        statePopup = STATE_POPUP_MATH.NETWORK_ERROR;
        // The text comes from a Lean Localization key and not from contentNetworkError, so that
        // list is not read.
        txtContent.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        icon.sprite = iconNetworkError;
        imgButton.sprite = spButtonNetworkError;
        icon.GetComponent<Image>().SetNativeSize();
        imgButton.GetComponent<Image>().SetNativeSize();
    }
    /// <summary>
    /// lấy nội dung thông báo
    /// </summary>
    /// <returns> nội dung thông báo</returns>
    private string getContent(List<string> listContent)
    {
        // Each entry is followed by a newline. For example, ["A", "B"] gives "A\nB\n", and an
        // empty list gives an empty string.
        string content = string.Empty;
        for (int i = 0; i < listContent.Count; i++)
        {
            content += listContent[i] + "\n";
        }
        return content;
    }

    public void OnClose()
    {
        Debug.Log("on close popup");
        // Clearing isShowPopupMath lets MathUIManager create the next popup. Its ShowPanel methods
        // return early while this flag is true.
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = false;
        // Only the network error state reloads the math scene on close. It sets the channel first,
        // so the loaded scene knows it came from the math scene.
        if (statePopup == STATE_POPUP_MATH.NETWORK_ERROR)
        {
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
            Define.loadScene(Define.SCENE_MATH);
        }
        // Releases MathManager's reference before Destroy, so MathManager does not keep pointing
        // at a destroyed popup.
        MathManager.instance.objPopup = null;
        Destroy(gameObject);
    }
    public void OnAction()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        DataManager.Instance.jalnenixMathConfig.isClickPartMath = false;
        // These checks are separate ifs, but each one tests a different state, so at most one of
        // them runs. A popup for the free-user daily limit records the registration source and the
        // parent-info channel, resets the math data, sends the analytics event and loads the home
        // account scene.
        if (statePopup == STATE_POPUP_MATH.LIMIT_PART_FREE_PER_DAY)
        {
            DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;
            UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.Math);
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;
            DataManager.Instance.jalnenixState.channelInfoParent = CHANNEL_INFO_PARENT.Math;
            DataManager.Instance.ResetDataMath();
            UsingFirebaseAnalytic.instance.TrackingOnClickRegisterVipMath();
            Define.loadScene(Define.SCENE_HOME_ACCOUNT);
        }
        if (statePopup == STATE_POPUP_MATH.NETWORK_ERROR)
        {
            DataManager.Instance.ResetDataMath();
            Define.loadScene(Define.SCENE_MATH);
        }

        // The not-enough-product state goes to the categories scene only when the API has at least
        // one category. Otherwise the popup just closes.
        if (statePopup == STATE_POPUP_MATH.LIMIT_LESSON_NOT_ENOUGH_PRODUCT && APIRequest.instance.dataCategories != null && APIRequest.instance.dataCategories.data != null && APIRequest.instance.dataCategories.data.Count > 0)
        {
            DataManager.Instance.ResetDataMath();
            Define.loadScene(Define.SCENE_CATEGORIES);
        }

        MathManager.instance.objPopup = null;
        Destroy(gameObject);
    }

   
}



