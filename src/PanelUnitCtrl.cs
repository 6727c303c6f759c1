/*
 * Applies a theme each time the object is enabled. When HomeManager.GetThemeEvent equals
 * HomeManager.mCurrentThemeEvent, it loads the sticker, report and level button sprites through
 * ImagePersistor, recolours their Text children, turns off mNormalHippoLiveClass and turns on
 * mMidAutumHippo. Otherwise it shows mNormalHippoLiveClass and destroys mMidAutumHippo.
 */
using System;
using Lean.Localization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PanelUnitCtrl : MonoBehaviour
{
    public Image mStickerBtn;
    public Image mReportBtn;
    public Image mLevelBtn;
    public Color mMidAutumnColorSticker;
    public Color mMidAutumnColorLv;
    public GameObject mNormalHippoLiveClass;
    public GameObject mMidAutumHippo;
    private void OnEnable()
    {
        var currentEvent = HomeManager.GetThemeEvent();
        if (HomeManager.mCurrentThemeEvent.Equals(currentEvent))
        {
            var icomSticker = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_sticker);
            // A sprite that fails to load leaves the button's existing sprite in place.
            if (icomSticker)
            {
                mStickerBtn.sprite = icomSticker;
            }

            var icomReport = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_report);
            if (icomReport)
            {
                mReportBtn.sprite = icomReport;
            }

            var icomLevel = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_level);
            if (icomLevel)
            {
                mLevelBtn.sprite = icomLevel;
            }

            // Only direct children that carry a Text component are recoloured; deeper descendants
            // keep their colour.
            var childCount = mLevelBtn.gameObject.transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var cLvBtn = mLevelBtn.gameObject.transform.GetChild(i).gameObject;
                if (cLvBtn.GetComponent<Text>()!=null)
                {
                    cLvBtn.GetComponent<Text>().color = mMidAutumnColorLv;
                }
            }
            
            childCount = mStickerBtn.gameObject.transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var cStickerBtn = mStickerBtn.gameObject.transform.GetChild(i).gameObject;
                if (cStickerBtn.GetComponent<Text>()!=null)
                {
                    cStickerBtn.GetComponent<Text>().color = mMidAutumnColorSticker;
                }
            }

            // Needs the sticker button to have at least two children, and the second one must
            // carry an Image.
            mStickerBtn.gameObject.transform.GetChild(1).gameObject.GetComponent<Image>().color =
                mMidAutumnColorSticker;
            
            mNormalHippoLiveClass.SetActive(false);
            mMidAutumHippo.SetActive(true);
            
        }
        else
        {
            mNormalHippoLiveClass.SetActive(true);
            if (mMidAutumHippo != null)
            {
                Destroy(mMidAutumHippo);
            }
        }

        // Runs on both branches, after the sprite swaps and the destroy, so assets that are no
        // longer referenced can be released.
        Resources.UnloadUnusedAssets();
    }
}
