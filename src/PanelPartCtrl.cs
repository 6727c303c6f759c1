/*
 * Reskins a lesson panel when the current theme event matches, then after a 5.5 second delay calls
 * HomeManager.OnClickBackPart(true), but only if four conditions hold: a trial flag, a HomeManager
 * setting, the lesson code and the local autoShowWarningKQHT flag. That flag starts false and
 * changes only through SetValueAutoShowWarningKQHT. CancelCoroutine stops the pending delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelPartCtrl : MonoBehaviour
{
    public Image mBgImage;
    public Image btnBack;

    /// <summary>
    /// Must be true when the delay ends, or the back action does not fire.
    /// </summary>
    private bool autoShowWarningKQHT = false;

    private Coroutine showWarningPanelKQHT;

    private void Start()
    {
        string temStr = HomeManager.GetThemeEvent();
        if (HomeManager.mCurrentThemeEvent.Equals(temStr))
        {
            Sprite bgSprite = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.bgFolder, ResourcesLocation.bg_Lesson);
            // A Unity object tests false when null, so a failed load keeps the sprite already on
            // the Image.
            if (bgSprite)
            {
                mBgImage.sprite = bgSprite;
            }

            Sprite iconBtnSprite = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_liveclass_btn_back);
            if (iconBtnSprite)
            {
                btnBack.sprite = iconBtnSprite;
            }
        }

        // The null check keeps this component to one pending delay.
        if (showWarningPanelKQHT == null)
        {
            showWarningPanelKQHT = StartCoroutine(ToShowWarningKQHT());
        }
    }

    IEnumerator ToShowWarningKQHT()
    {
        yield return new WaitForSeconds(5.5f);
        ToShowPopupWarningKQHT();
    }

    void ToShowPopupWarningKQHT()
    {
        // PlayerPrefs returns 0 for an absent key, so a player with no saved CompleteUnitTrial
        // counts as not complete.
        if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0 && HomeManager.instance.GetValueShowWarningKQHT() && DataManager.Instance.jalnenixKeyString.lesson_Code.Equals("L1U01B01") && autoShowWarningKQHT)
        {
            HomeManager.instance.OnClickBackPart(true);
        }
    }

    public void CancelCoroutine()
    {
        if (showWarningPanelKQHT != null)
        {
            StopCoroutine(showWarningPanelKQHT);
            Debug.Log(showWarningPanelKQHT);
        }
    }

    public void SetValueAutoShowWarningKQHT(bool val)
    {
        autoShowWarningKQHT = val;
    }


}
