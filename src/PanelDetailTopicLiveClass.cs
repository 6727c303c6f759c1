/*
 * Fills the detail panel for a live-class topic. A caller picks one of the SetData methods to
 * write two label-and-time rows, colouring the live or upcoming row red and the rest grey, and
 * optionally shows a waiting button that plays a clip. Start pauses the background music, wires
 * the join and replay buttons to OnClickLiveClass with false and true, and swaps in themed sprites
 * when the current theme event matches. OnClickBack restores the music and returns to the
 * controller's list.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelDetailTopicLiveClass : MonoBehaviour
{
    private LiveClassController liveClassController;

    public GameObject Title;

    public GameObject Description;

    public GameObject PhatTrucTiep;

    public GameObject PhatLai;

    public GameObject ImgLine1;

    public GameObject ImgLine2;

    public GameObject TextLine1;

    public GameObject TextLine2;

    public Sprite SpriteLive;

    public Sprite SpriteTime;

    public GameObject TextTimeLine1;

    public GameObject TextTimeline2;

    public GameObject BtnThamGiaLiveClass;

    public GameObject BtnTime;

    public GameObject BtnXemLai;

    public GameObject btnChuaDenGio;

    public GameObject BgImgContent;

    public GameObject ImageLive;
    
    public Image mBg;
    public Image btnBack;
    void Start()
    {
        SoundManager.instance.PauseIsPlayMusicBackGround(true);

        // Found on a parent, so this panel must sit under a LiveClassController for JoinClass and
        // OnClickBack to work.
        liveClassController = GetComponentInParent<LiveClassController>();
        BtnThamGiaLiveClass.GetComponent<Button>().onClick.AddListener(()=>
        {
            JoinClass(false);
        });

        BtnXemLai.GetComponent<Button>().onClick.AddListener(()=>
        {
            JoinClass(true);
        });
        
        var eventTheme = HomeManager.GetThemeEvent();
        if (HomeManager.mCurrentThemeEvent.Equals(eventTheme))
        {
            var sprite = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.bgFolder, ResourcesLocation.bg_Liveclass_Detail);
            // Replaces the sprite only when loading returned one, keeping the default otherwise.
            if (sprite)
                mBg.sprite = sprite;

            var spriteBack = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_liveclass_btn_back);
            if (spriteBack)
                btnBack.sprite = spriteBack;
        }
    }
    
    public void OnClickBack()
    {
        // Destroy takes effect at the end of the frame, so the two calls below still run on this
        // component.
        Destroy(gameObject);
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        liveClassController.OnClickListInfoLiveClass(0);
    }

    public void JoinClass(bool isReplay)
    {
        liveClassController.OnClickLiveClass(isReplay);
    }
    /// <summary>
    /// Gives both row icons the time sprite at its native size; the status and index-2 layouts call
    /// this before writing their text.
    /// </summary>
    public void SetImageLine()
    {
        ImgLine1.GetComponent<Image>().sprite = SpriteTime;
        ImgLine1.GetComponent<Image>().SetNativeSize();
        ImgLine2.GetComponent<Image>().sprite = SpriteTime;
        ImgLine2.GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Row 1 is the upcoming slot in red (255,0,0) and row 2 the next slot in grey (84,84,84); no
    /// buttons change.
    /// </summary>
    public void SetDataSmaller(string str1, string str2)
    {
        TextLine1.GetComponent<Text>().text = "Sắp diễn ra";
        TextLine1.GetComponent<Text>().color = new Color32(255,0,0,255);
        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = new Color32(255,0,0,255);

        TextLine2.GetComponent<Text>().text = "Giờ phát tiếp theo";
        TextLine2.GetComponent<Text>().color = new Color32(84,84,84,255);
        TextTimeline2.GetComponent<Text>().text = str2;
        TextTimeline2.GetComponent<Text>().color = new Color32(84,84,84,255);
    }

    /// <summary>
    /// Both rows are grey, and the waiting button is shown and immediately plays the given clip.
    /// </summary>
    public void SetDataBigger(string str1, string str2, AudioClip audio)
    {
        TextLine1.GetComponent<Text>().text = "Khung giờ thứ nhất";
        TextLine1.GetComponent<Text>().color = new Color32(84,84,84,255);
        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = new Color32(84,84,84,255);
        TextLine2.GetComponent<Text>().text = "Khung giờ thứ hai";
        TextLine2.GetComponent<Text>().color = new Color32(84,84,84,255);
        TextTimeline2.GetComponent<Text>().text = str2;
        TextTimeline2.GetComponent<Text>().color = new Color32(84,84,84,255);
        btnChuaDenGio.SetActive(true);
        btnChuaDenGio.GetComponent<AudioSource>().clip = audio;
        btnChuaDenGio.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Row 1 is the past slot in grey and row 2 the upcoming one in red; the waiting button and its
    /// clip are used only when isChuaDenGio is true.
    /// </summary>
    public void SetDataLiveIndex2(string str1, string str2, bool isChuaDenGio, AudioClip audio)
    {
        PhatTrucTiep.SetActive(true);
        SetImageLine();
        TextLine1.GetComponent<Text>().text = "Đã diễn ra";
        TextLine1.GetComponent<Text>().color = new Color32(84,84,84,255);

        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = new Color32(84,84,84,255);
        TextLine2.GetComponent<Text>().text = "Sắp diễn ra";
        TextLine2.GetComponent<Text>().color = new Color32(255,0,0,255);
        
        TextTimeline2.GetComponent<Text>().text = str2;
        TextTimeline2.GetComponent<Text>().color = new Color32(255,0,0,255);
        if (isChuaDenGio)
        {
            btnChuaDenGio.SetActive(true);
            btnChuaDenGio.GetComponent<AudioSource>().clip = audio;
            btnChuaDenGio.GetComponent<AudioSource>().Play();
        }
        
    }

    /// <summary>
    /// liveIndex selects which row is live: 1 makes row 1 red and row 2 grey, and any other value
    /// makes row 2 red and row 1 grey. For example, liveIndex 2 gives row 1 the past label and row
    /// 2 the live label. The join button's visibility follows isShowBtnThamGiaLiveClass.
    /// </summary>
    public void SetDataStatus1(int liveIndex , string str1, string st2, bool isShowBtnThamGiaLiveClass)
    {
        
        ImageLive.SetActive(true);
        PhatTrucTiep.SetActive(true);
        SetImageLine();
        TextLine1.GetComponent<Text>().text = liveIndex == 1? "Đang phát trực tiếp" :"Đã diễn ra";
        TextLine1.GetComponent<Text>().color = liveIndex == 1? new Color32(255,0,0,255) :new Color32(84,84,84,255);
        
        TextTimeLine1.GetComponent<Text>().text = str1;
        TextTimeLine1.GetComponent<Text>().color = liveIndex == 1? new Color32(255,0,0,255) :new Color32(84,84,84,255);
        TextLine2.GetComponent<Text>().text = liveIndex == 1 ? "Giờ phát tiếp theo":"Đang phát trực tiếp";
        TextLine2.GetComponent<Text>().color = liveIndex == 1? new Color32(84,84,84,255):new Color32(255,0,0,255);
        
        TextTimeline2.GetComponent<Text>().text = st2;
        TextTimeline2.GetComponent<Text>().color = liveIndex == 1? new Color32(84,84,84,255):new Color32(255,0,0,255);

        Debug.Log("BtnThamGiaLiveClass active "+isShowBtnThamGiaLiveClass);
        BtnThamGiaLiveClass.SetActive(isShowBtnThamGiaLiveClass);
    }
}
