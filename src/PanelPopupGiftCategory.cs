/*
 * Gift popup for category games, with two modes chosen by jalnenixState.typeGiftCategory. DAILY
 * fills slot 0 of titles and iconNum from the login count; any other value fills slot 1 from the
 * completed-lesson count. Each mode hides the other slot, shows its own root object and plays its
 * own clip. Both buttons store a shown flag in PlayerPrefs for the current mode. Playing then
 * opens the category screen, while closing asks HomeManager to check the gift popups again.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
public class PanelPopupGiftCategory : MonoBehaviour
{
    [SerializeField] private GameObject objDaily;
    [SerializeField] private GameObject objLearn;

    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip clipDaily;
    [SerializeField] private AudioClip clipLearn;

    [SerializeField] private List<Image> titles;
    [SerializeField] private List<Image> iconNum;

    [SerializeField] private List<Sprite> titleCMS;
    [SerializeField] private List<Sprite> iconNumCMS;

    private void OnEnable()
    {
        // Runs on every enable, so a reused object is refreshed for the current mode.
        InitUI();
    }

    private void InitUI()
    {
        if (DataManager.Instance.jalnenixState.typeGiftCategory == TYPE_GIFT_CATEGORY.DAILY)
        {
            // The count doubles as a 1-based index into the sprite lists, e.g. categoryGameLogin 3
            // picks titleCMS[2]; a count of 0 or above the list size throws.
            titles[0].sprite = getSpriteTitle(DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin);
            iconNum[0].sprite = getSpriteNumCMS(DataManager.Instance.jalnenixCategoryConfig.categoryGameLogin);

            // SetNativeSize resizes to the sprite that is currently assigned, so it must come
            // after the sprite is set.
            titles[0].SetNativeSize();
            iconNum[0].SetNativeSize();

            titles[1].gameObject.SetActive(false);
            iconNum[1].gameObject.SetActive(false);

            Debug.Log("dailyyyyy");
            objDaily.SetActive(true);
            objLearn.SetActive(false);

            

            if (source != null && clipDaily != null)
            {
                source.clip = clipDaily;
                source.PlayOneShot(clipDaily);
            }
        }
        else
        {
            titles[1].sprite = getSpriteTitle(DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson);
            iconNum[1].sprite = getSpriteNumCMS(DataManager.Instance.jalnenixCategoryConfig.categoryGameCompleteLesson);

            titles[0].gameObject.SetActive(false);
            iconNum[0].gameObject.SetActive(false);

            titles[1].SetNativeSize();
            iconNum[1].SetNativeSize();

            Debug.Log("learnnn");
            objDaily.SetActive(false);
            objLearn.SetActive(true);
            if (source != null && clipLearn != null)
            {
                source.clip = clipLearn;
                source.PlayOneShot(clipLearn);
            }
        }
    }

    private Sprite getSpriteTitle(int _num)
    {
        // Converts the 1-based count into a 0-based list index.
        return titleCMS[_num - 1];
    }
    private Sprite getSpriteNumCMS(int _num)
    {
        return iconNumCMS[_num - 1];
    }

    public void OnPlayCategory()
    {
        if (DataManager.Instance.jalnenixState.typeGiftCategory == TYPE_GIFT_CATEGORY.DAILY)
        {
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY, DataInfo.YES);
        }
        else
        {
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_LEARN, DataInfo.YES);
        }

        // categoryType is set to -1 before the category screen opens.
        CategoryTabRecentPlay.categoryType = -1;
        HomeManager.instance.OnClickBtnCategory();
        Destroy(this.gameObject);
    }

    public void OnClose()
    {
        if (DataManager.Instance.jalnenixState.typeGiftCategory == TYPE_GIFT_CATEGORY.DAILY)
        {
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_DAILY, DataInfo.YES);
        }
        else
        {
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_GIFT_LEARN, DataInfo.YES);
        }
        // The shown flag is saved before HomeManager checks the gift popups.
        HomeManager.instance.CheckShowPopupGiftCategory();
        Destroy(this.gameObject);
    }
}
