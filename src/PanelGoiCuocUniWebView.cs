/*
 * Drives a purchase panel with a promotional countdown, a video preview and a registration form.
 * Start plays a sound, sets timerStart from the remote config value time_sales and prepares the
 * video; Update then ticks timerStart down every frame and rewrites timeKM. OnclickPopUpDangKyMua
 * opens the form, OnClickDangKyMua checks it and sends ApiBuyPackage, and CallBackBuyPackage shows
 * a success popup, an error message or a dialog. mIsTestAB, set by SetABTest, chooses which buy
 * button is shown and which analytics events are logged.
 */
using System;
using System.Collections;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using DG.Tweening;

public class PanelGoiCuocUniWebView : MonoBehaviour
{
    public GameObject PopupDangKyMua;
    public InputField inputDangNhap;
    public InputField inputSoDienThoai;
    public InputField inputDiaChi;
    public TMP_Text textErrorStep3;
    public Button btnXacNhan;
    public Image imgPlay;
    public GameObject Video_Game;
    public GameObject MandenVideo;
    public GameObject PopUpThanhToanPrefab;
    public Text timeKM;
    public MyScrollRect scrollRect;
    private bool mIsTestAB;
    public GameObject mBuyBtn;
    public GameObject mBuy_ABBtn;
    private double timerStart;
    /// <summary>
    /// Call this before the form is opened so the matching buy button is visible and the right
    /// analytics events are logged. mIsTestAB is false until this is called.
    /// </summary>
    public void SetABTest(bool isTest)
    {
        mIsTestAB = isTest;
        mBuyBtn.SetActive(!isTest);
        mBuy_ABBtn.SetActive(isTest);
    }
    void Awake()
    {
    }
    IEnumerator Start()
    {
        SoundManager.instance.PlayFxSound(SoundManager.instance.DANG_KY_KH);
        GetTimeCountdown();
        Video_Game.GetComponent<VideoPlayer>().Prepare();
        // The coroutine only waits for the video to be prepared. Playback starts later, from
        // ClickPlayPause.
        yield return new WaitUntil(() => Video_Game.GetComponent<VideoPlayer>().isPrepared);
    }

    void Update()
    {
        // timerStart holds the seconds left. Each frame subtracts the frame time, and the text
        // shows hours, minutes and seconds, with a fixed 00 in the days position.
        timerStart -= Time.deltaTime;
        TimeSpan _tTime = TimeSpan.FromSeconds(timerStart);
        timeKM.text = $"Trợ giá khóa học tới 51%.Còn<b><color=#EC2727> 00 </color>ngày <color=#EC2727>{_tTime.Hours.ToString("00")}</color> giờ <color=#EC2727> {_tTime.Minutes.ToString("00")}</color> phút <color=#EC2727>{_tTime.Seconds.ToString("00")}</color> giây</b>";
    }

    void GetTimeCountdown()
    {
        var s = FirebaseRemoteConfig.DefaultInstance.GetValue("time_sales").StringValue;
        Debug.Log("res: " + s);

        TimeSpan _time;
        // The value "default" counts down to the next local midnight, for example 5400 s at 22:30.
        // Any other value is read as a number of hours, and text that does not parse falls back to
        // 2 hours, or 7200 s.
        if (s.Equals("default"))
        {
            _time = DateTime.Today.AddDays(1) - DateTime.Now;
        }
        else
        {
            int num = 0;
            if (!int.TryParse(s, out num))
            {
                num = 2;
            }
            Debug.Log("num: " + num);
            _time = DateTime.Now.AddHours(num) - DateTime.Now;
        }
        // Floored so the countdown starts on a whole second.
        timerStart = System.Math.Floor(_time.TotalSeconds);
    }

    /// <summary>
    /// Each of these three handlers opens an external page whose address ends with the string from
    /// Define.EndPointJalnenixNew().
    /// </summary>
    public void OnClickDieuKhoan()
    {
        Application.OpenURL("https://www.kidslearning.example/dieu-khoan" + Define.EndPointJalnenixNew());
    }

    public void OnClickChinhSachBaoMat()
    {
        Application.OpenURL("https://www.kidslearning.example/chinh-sach-bao-mat" + Define.EndPointJalnenixNew());
    }

    public void OnClickDieuKienGiaoDich()
    {
        Application.OpenURL("https://www.kidslearning.example/dieu-kien-giao-dich-chung" + Define.EndPointJalnenixNew());
    }

    public void ClickPlayPause()
    {
        // Toggles based on the player's current state. The play icon and overlay are shown only
        // while the video is paused.
        if (IsPlaying == true)
        {
            Video_Game.GetComponent<VideoPlayer>().Pause();
            imgPlay.gameObject.SetActive(true);
            MandenVideo.SetActive(true);
        }
        else
        {
            Video_Game.GetComponent<VideoPlayer>().Play();
            imgPlay.gameObject.SetActive(false);
            MandenVideo.SetActive(false);
        }
    }

    public bool IsPlaying
    {
        get
        {
            return Video_Game.GetComponent<VideoPlayer>().isPlaying;
        }
    }

    public void OnclickPopUpDangKyMua()
    {
        // Opening the form pauses the video. The name, address and error fields are cleared each
        // time, while the phone field is prefilled from the user info when it is not null.
        Video_Game.GetComponent<VideoPlayer>().Pause();
        imgPlay.gameObject.SetActive(true);
        MandenVideo.SetActive(true);

        PopupDangKyMua.SetActive(true);
        inputDangNhap.text = "";
        inputDiaChi.text = "";
        textErrorStep3.text = "";
        if (APIRequest.instance.userInfo.info.phone != null)
        {
            inputSoDienThoai.text = APIRequest.instance.userInfo.info.phone;
        }
        else
        {
            inputSoDienThoai.text = "";
        }
        if (mIsTestAB)
        {
            UsingFirebaseAnalytic.instance.COD_AB_Register();
        }
        else
        {
            UsingFirebaseAnalytic.instance.CODRegister();
        }

    }



    public void OnClickDisablePopUp()
    {
        PopupDangKyMua.SetActive(false);
    }

    public void OnClickDangKyMua()
    {
        // Fields are checked in the order name, phone, address. Only the first empty field's
        // message is shown before returning.
        if (inputDangNhap.text == "")
        {
            textErrorStep3.text = "Vui lòng nhập họ tên";
            return;
        }
        if (inputSoDienThoai.text == "")
        {
            textErrorStep3.text = "Vui lòng nhập số điện thoại";
            return;
        }
        if (inputDiaChi.text == "")
        {
            textErrorStep3.text = "Vui lòng nhập địa chỉ";
            return;
        }
        // The user id defaults to -1 and the token to an empty string when nothing is stored. Both
        // are passed to ApiBuyPackage as strings.
        int _currnetUserId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string _currnetToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // The confirm button stays disabled until CallBackBuyPackage re-enables it, so a second
        // request cannot be sent while one is pending.
        btnXacNhan.interactable = false;
        StartCoroutine(APIRequest.instance.ApiBuyPackage(inputDangNhap.text, inputSoDienThoai.text, inputDiaChi.text, "1", "1", _currnetUserId.ToString(), _currnetToken, "", "", "", "", CallBackBuyPackage));
    }

    /// <summary>
    /// callback false means the request itself failed. On true, resultCode 1 is success and any
    /// other code is a server-side rejection. The form stays open on a rejection, to show its
    /// message, and is closed otherwise.
    /// </summary>
    private void CallBackBuyPackage(bool callback)
    {
        // Re-enabled first, so every outcome below leaves the button usable.
        btnXacNhan.interactable = true;
        if (callback)
        {
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                PopupDangKyMua.SetActive(false);
                Debug.Log("BUY SUCSESS");
                ShowPopUpThanhToanThanhCong("Nhân viên Sollabex sẽ gọi cho bạn và xác nhận đơn hàng sau vài phút nữa!");
                textErrorStep3.text = "";
                if (mIsTestAB)
                {
                    UsingFirebaseAnalytic.instance.CODConfirm_AB_Btn("success");
                }
                else
                {
                    UsingFirebaseAnalytic.instance.CODConfirm("success");
                }
            }
            else
            {
                Debug.Log("BUY ERROR");
                textErrorStep3.text = APIRequest.instance.buyPackage.message;
                if (mIsTestAB)
                {
                    UsingFirebaseAnalytic.instance.CODConfirm_AB_Btn("Fail");
                }
                else
                {
                    UsingFirebaseAnalytic.instance.CODConfirm("Fail");
                }
            }
        }
        else
        {
            if (mIsTestAB)
            {
                UsingFirebaseAnalytic.instance.CODConfirm_AB_Btn("Fail");
            }
            else
            {
                UsingFirebaseAnalytic.instance.CODConfirm("Fail");
            }
            // On a failed request the form is closed and a dialog with a single close button is
            // shown. The dialog's callback does nothing.
            PopupDangKyMua.SetActive(false);
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null,
                () =>
                {

                }, null, null
            );
        }
    }

    public void ShowPopUpThanhToanThanhCong(string pText)
    {
        // The popup is parented to this panel, so it is destroyed together with it.
        GameObject _popup1 = Instantiate(PopUpThanhToanPrefab, gameObject.transform);
        _popup1.GetComponent<PopUpThanhToan>().textTilte.text = "Thành Công";
        _popup1.GetComponent<PopUpThanhToan>().textContent.text = pText;
    }

    public void btnBack()
    {
        // When isBackHome is false the panel simply closes. Otherwise HomeManager's back handler
        // runs before the panel is destroyed.
        if (HomeManager.instance.isBackHome == false)
        {
            Destroy(gameObject);
            return;
        }
        HomeManager.instance.OnClickBackInfoParent();
        Destroy(gameObject);
    }

    public void CheckMoveScroll()
    {
        // Scrolling below 0.95 pauses the video and shows the overlay. Scrolling back up does not
        // resume playback.
        if (scrollRect.verticalNormalizedPosition < 0.95)
        {
            Video_Game.GetComponent<VideoPlayer>().Pause();
            imgPlay.gameObject.SetActive(true);
            MandenVideo.SetActive(true);
        }
        Debug.Log("Move Day" + scrollRect.verticalNormalizedPosition);
    }
}
