/*
 * Controls a row of unit-panel icons. On enable it hides the gift for VIP users and the Thai and
 * Indonesian versions, and swaps the sale-off label outside the Vietnam version. ShowReportBtn
 * toggles the report button and shifts the gift to make room, and ChangeSpriteInfoBtn picks the
 * info-button sprite from a downloaded theme, a theme-event sprite or the built-in defaults. Awake
 * publishes the component through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelUnitIconsController : MonoBehaviour
{
    /// <summary>
    /// Anchored positions keyed by layout name; ShowReportBtn reads the two gift entries, so those
    /// keys must stay present.
    /// </summary>
    public Dictionary<string, Vector3> btnGroupLocalPos = new Dictionary<string, Vector3>()
    {
        {"report",new Vector3(-278,-61,0)},
        {"gift_not_report",new Vector3(-388,-57,0)},
        {"gift_have_report",new Vector3(-490,-57,0)},
        {"gift_def",new Vector3(-280,-57,0)},
        
    };
    
    public List<Sprite> spriteDefaultVIP;
    public List<Sprite> spriteDefaultNoti;
    public Image iconParent;
    public Image textSaleOff;
    public Sprite textSaleOffPrefab;
    public GameObject reportBtn;
    public GameObject gift;
    public static PanelUnitIconsController instance;
    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // No method here sets the gift active again.
        if (Define.isUserVip() || Define.isThailanVersion() || Define.isIndoVersion())
        {
            gift.SetActive(false);
        }

        if (!Define.isVietNamVersion())
        {
            textSaleOff.sprite = textSaleOffPrefab;
        }
    }
    /// <summary>
    /// kiểm tra để show nút report
    /// </summary>
    public void CheckShowReportBtn()
    {
        ShowReportBtn(AgeCalculator.IsNewWeek());
    }

    public void ChangeSpriteInfoBtn(bool isVip)
    {
        // A non-null themes entry means theme files are read from persistentDataPath plus its url;
        // a missing file leaves the current sprite.
        if (APIRequest.instance.dataConfig.data.themes != null)
        {
            string path = "";
            if (isVip)
            {
                path = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url +"btn_parent_vip.png";
            }
            else
            {
                path = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url +"btn_parent.png";
            }

            if (System.IO.File.Exists(path))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(path);
                // The 8x8 size is only a start; LoadImage resizes the texture to the image, and
                // the sprite's pivot sits at its bottom-left corner.
                Texture2D _texture = new Texture2D(8, 8);
                _texture.LoadImage(bytes);
                Sprite _sprite = Sprite.Create(_texture,new Rect(0.0f,0.0f,_texture.width,_texture.height),Vector2.zero);
                iconParent.sprite = _sprite;
            }
            
        }
        else
        {
            string theme = HomeManager.GetThemeEvent();
            // The theme-event sprite is used only when the current event matches GetThemeEvent; a
            // null load keeps the current sprite.
            if (HomeManager.mCurrentThemeEvent.Equals(theme))
            {
                if (isVip)
                {
                    Sprite use = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_infomation_vip);
                    if (use)
                    {
                        iconParent.sprite = use;
                    }
                }
                else
                {
                    Sprite use = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_infomation_normal);
                    
                    if (use)
                    {
                        iconParent.sprite = use;
                    }
                }
            }
            else
            {
                if (isVip)
                {
                    // Index 1 is the VIP default and 0 the normal one, so the list needs at least
                    // two sprites.
                    iconParent.sprite = spriteDefaultVIP[1];
                }
                else
                {
                    iconParent.sprite = spriteDefaultVIP[0];
                }
            }
        }
       
        // Runs on every path, resizing the image to whichever sprite it now holds.
        iconParent.SetNativeSize();

    }

    public void ShowReportBtn(bool isShow)
    {
        Debug.Log("is show reporttttttttt: "+ isShow.ToString());
        reportBtn.SetActive(isShow);
        if (isShow)
        {
            // With the report button shown the gift moves further left, x −490 instead of −388.
            gift.GetComponent<RectTransform>().anchoredPosition = btnGroupLocalPos["gift_have_report"];
        }
        else
        {
            gift.GetComponent<RectTransform>().anchoredPosition = btnGroupLocalPos["gift_not_report"];
        }
    }
}
