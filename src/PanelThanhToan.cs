/*
 * Package purchase panel. Start asks the API for packages using the stored user id, and
 * CallbackListPackage builds package buttons in one of two layouts chosen by isFirstScene,
 * preselecting the ONE_YEAR package into mPackageId and mPrice. The first-scene layout uses fixed
 * prices and localized titles. The other layout fills campaign text, policies and an image from
 * campain[0] and downloads each package image; delayGoiCuoc assigns those images once
 * totalFileGoiCuoc reaches the package count. Step panels switch through OnClickBackStep and
 * OnClickPhuongThucThanhToan, and the COD form in Step3 ends in ApiBuyPackage and
 * CallBackBuyPackage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Networking;
using Lean.Localization;

public class PanelThanhToan : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent panel; CallbackListPackage reads isFirstScene through it.
    /// </summary>
    public static PanelThanhToan instance;
    public GameObject Step1, Step2, Step3, Step4;
    public GameObject[] listGoiStep2;
    public InputField inputDangNhap;
    public InputField inputSoDienThoai;
    public InputField inputDiaChi;
    public TMP_Text textErrorStep3;
    public Sprite[] imgIcon;

    public GameObject btnGoiCuocPrefab;
    /// <summary>
    /// Package id of the current choice. It defaults to the ONE_YEAR package when the list is
    /// built, OnClickGoiHoc overwrites it, and it is sent to ApiBuyPackage.
    /// </summary>
    public int mPackageId;
    public Sprite[] listIconThanhToan;
    public GameObject PopUpThanhToanPrefab;
    public GameObject NhapMaKichHoatPrefab;
    public TMP_Text textSDT;
    public Button btnXacNhan;
    public TMP_Text text1Step4, text2Step4;
    public string mName;
    /// <summary>
    /// Price text of the default package, used in the summary text and in analytics; in the
    /// campaign layout it includes the TMP size tags around the dollar sign.
    /// </summary>
    public string mPrice;
    // Khuyen mai
    public TMP_Text nameCampain;
    public TMP_Text descriptionCampain;
    public Image image;
    public TMP_Text policy1;
    public TMP_Text policy2;
    public TMP_Text policy3;
    public GameObject GoiCuocParent;

    public GameObject uniWebview;
    public TMP_Text TextGoi;
    public GameObject COD;
    public GameObject ChuyenKhoan;
    public GameObject CoMaKH;
    public GameObject Group2, Group3;

    public UnityEngine.UI.Text textChoosePackage,textBuy;
    [HideInInspector]
    public bool isFirstScene;

    public GameObject ButtonBack;
    public Sprite btnBackSprite;
    public GameObject policy;
    // Start is called before the first frame update
    void Start()
    {
        // PlayerPrefs returns -1 when no user id is stored, and that value is still sent, as a
        // string.
        int mUserId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        StartCoroutine(APIRequest.instance.ApiGetListPackage(mUserId.ToString(), CallbackListPackage));
    }

    private void Awake()
    {
        instance = this;
    }

    public void CallbackListPackage(bool callback)
    {
        // A failed request builds nothing and shows nothing.
        if (callback)
        {
            SoundManager.instance.PlayFxSound(SoundManager.instance.DANG_KY_KH);
            if (instance.isFirstScene)
            {
                descriptionCampain.text = "";
                nameCampain.text = "";
                Group3.SetActive(true);
                ButtonBack.GetComponent<Image>().sprite = btnBackSprite;
                // Only ONE_MONTH and ONE_YEAR ids keep their buttons; the instance for any other
                // id is destroyed, so listObjGoiCuoc holds buttons for those two ids in API order.
                for (int i = 0; i < APIRequest.instance.dataPackage.data.Count; i++)
                {
                    GameObject pPacakge = Instantiate(btnGoiCuocPrefab, GoiCuocParent.transform);
                    pPacakge.GetComponent<GoiCuoc>().packageId = APIRequest.instance.dataPackage.data[i].id;
                    // pPacakge is declared inside the loop body, so each listener captures its own
                    // button rather than the last one built.
                    pPacakge.GetComponent<GoiCuoc>().btnGoiCuoc.onClick.AddListener(() => OnClickGoiHoc(pPacakge));
                    if (pPacakge.GetComponent<GoiCuoc>().packageId == (int)PakageType.ONE_MONTH)
                    {
                        pPacakge.GetComponent<GoiCuoc>().Title.text = LeanLocalization.GetTranslationText("iap/1month");
                        pPacakge.GetComponent<GoiCuoc>().Price.text = "$14.99";
                        pPacakge.GetComponent<GoiCuoc>().RadioUnCheck.sprite = null;
                        pPacakge.GetComponent<GoiCuoc>().Price.gameObject.SetActive(true);
                        pPacakge.GetComponent<GoiCuoc>().PriceForMonth.text = "$14.99" + "  " + LeanLocalization.GetTranslationText("iap/permonth");
                        pPacakge.GetComponent<GoiCuoc>().RadioCheck.sprite = pPacakge.GetComponent<GoiCuoc>().CheckPackage;
                        listObjGoiCuoc.Add(pPacakge);
                    }
                    else if (pPacakge.GetComponent<GoiCuoc>().packageId == (int)PakageType.ONE_YEAR)
                    {
                        pPacakge.GetComponent<GoiCuoc>().Title.text = LeanLocalization.GetTranslationText("iap/12month");
                        pPacakge.GetComponent<GoiCuoc>().Title.color = new Color32(101, 119, 134, 255);
                        pPacakge.GetComponent<GoiCuoc>().Price.text = "$119.99";
                        pPacakge.GetComponent<GoiCuoc>().Price.color = new Color32(0, 121, 170, 255);
                        pPacakge.GetComponent<GoiCuoc>().RadioUnCheck.sprite = null;
                        pPacakge.GetComponent<GoiCuoc>().RadioCheck.sprite = pPacakge.GetComponent<GoiCuoc>().CheckPackage;
                        pPacakge.GetComponent<GoiCuoc>().TietKiemNhat.gameObject.SetActive(true);
                        pPacakge.GetComponent<GoiCuoc>().Price.gameObject.SetActive(true);
                        pPacakge.GetComponent<GoiCuoc>().RadioButton.transform.GetChild(0).gameObject.SetActive(true);
                        pPacakge.GetComponent<GoiCuoc>().VienXanh.SetActive(true);
                        pPacakge.GetComponent<GoiCuoc>().PriceForMonth.text = "$9.99" + "  " + LeanLocalization.GetTranslationText("iap/permonth");
                        pPacakge.GetComponent<GoiCuoc>().GiamGia.gameObject.SetActive(true);
                        pPacakge.GetComponent<GoiCuoc>().PriceForMonth.color = new Color32(0, 121, 170, 255);
                        // The year package is the default choice, so its id and price are stored
                        // and UpdateStatus fills the summary right away.
                        mPackageId = pPacakge.GetComponent<GoiCuoc>().packageId;
                        mPrice = pPacakge.GetComponent<GoiCuoc>().Price.text;
                        UpdateStatus();
                        listObjGoiCuoc.Add(pPacakge);
                    }
                    else
                    {
                        Destroy(pPacakge);
                    }

                }
                // Deactivating and then reactivating the panel fires OnDisable and OnEnable on it
                // and its children after all buttons are added.
                gameObject.SetActive(false);
                gameObject.SetActive(true);
            }
            else
            {
                // This layout needs campain[0]. Policy entries with an empty value are skipped; id
                // 0 fills policy1, id 1 fills policy2, and every other id fills policy3, so the
                // last such entry wins.
                for (int i = 0; i < APIRequest.instance.dataPackage.campain[0].policy.Count; i++)
                {
                    if (!String.IsNullOrEmpty(APIRequest.instance.dataPackage.campain[0].policy[i].value))
                    {
                        if (APIRequest.instance.dataPackage.campain[0].policy[i].id == 0)
                        {
                            policy1.gameObject.SetActive(true);
                            policy1.text = APIRequest.instance.dataPackage.campain[0].policy[i].value;
                        }
                        else if (APIRequest.instance.dataPackage.campain[0].policy[i].id == 1)
                        {
                            policy2.gameObject.SetActive(true);
                            policy2.text = APIRequest.instance.dataPackage.campain[0].policy[i].value;
                        }
                        else
                        {
                            policy3.gameObject.SetActive(true);
                            policy3.text = APIRequest.instance.dataPackage.campain[0].policy[i].value;
                        }
                    }

                }
                if (!String.IsNullOrEmpty(APIRequest.instance.dataPackage.campain[0].image_path))
                {
                    StartCoroutine(LoadImageCampain(APIRequest.instance.dataPackage.campain[0].image_path));
                }
                if (!String.IsNullOrEmpty(APIRequest.instance.dataPackage.campain[0].image_path))
                {
                    StartCoroutine(LoadImageCampain(APIRequest.instance.dataPackage.campain[0].image_path));
                }
                descriptionCampain.text = APIRequest.instance.dataPackage.campain[0].description;
                nameCampain.text = APIRequest.instance.dataPackage.campain[0].name;
                Group2.SetActive(true);
                // Rebuilds the policy object's layout after its texts change, so its size reflects
                // the new content in the same frame.
                RefeshLayout(policy);
                // One slot per API entry, filled by LoadImage at the same index; entries whose
                // button is destroyed still get a slot and a download.
                _arrSprite = new Sprite[APIRequest.instance.dataPackage.data.Count];
                for (int i = 0; i < APIRequest.instance.dataPackage.data.Count; i++)
                {
                    // The download counter covers every API entry, so delayGoiCuoc waits for all
                    // of them, not only for the kept packages.
                    StartCoroutine(LoadImage(_arrSprite, LocalPathUtils.domain + APIRequest.instance.dataPackage.data[i].imagePath, i));
                    GameObject pPacakge = Instantiate(btnGoiCuocPrefab, GoiCuocParent.transform);
                    pPacakge.GetComponent<GoiCuoc>().packageId = APIRequest.instance.dataPackage.data[i].id;
                    pPacakge.GetComponent<GoiCuoc>().btnGoiCuoc.onClick.AddListener(() => OnClickGoiHoc(pPacakge));
                    if (pPacakge.GetComponent<GoiCuoc>().packageId == (int)PakageType.ONE_MONTH)
                    {
                        listObjGoiCuoc.Add(pPacakge);
                        pPacakge.GetComponent<GoiCuoc>().Title.text = APIRequest.instance.dataPackage.data[i].name;
                        // TMP rich text shrinks the dollar sign: a price of 9.99 becomes
                        // "<size=28>$</size>9.99".
                        pPacakge.GetComponent<GoiCuoc>().Price.text = "<size=28>" + "$" + "</size>" + APIRequest.instance.dataPackage.data[i].price;
                        // Each kept package starts its own wait, and each wait assigns all the
                        // sprites once the counter is complete.
                        StartCoroutine(delayGoiCuoc());
                    }
                    else if (pPacakge.GetComponent<GoiCuoc>().packageId == (int)PakageType.ONE_YEAR)
                    {
                        listObjGoiCuoc.Add(pPacakge);
                        pPacakge.GetComponent<GoiCuoc>().Title.text = APIRequest.instance.dataPackage.data[i].name;
                        pPacakge.GetComponent<GoiCuoc>().Price.text = "<size=28>" + "$" + "</size>" + APIRequest.instance.dataPackage.data[i].price;
                        pPacakge.GetComponent<GoiCuoc>().TietKiemNhat.gameObject.SetActive(true);
                        pPacakge.GetComponent<GoiCuoc>().RadioButton.transform.GetChild(0).gameObject.SetActive(true);
                        mPackageId = pPacakge.GetComponent<GoiCuoc>().packageId;
                        mPrice = pPacakge.GetComponent<GoiCuoc>().Price.text;
                        UpdateStatus();
                        StartCoroutine(delayGoiCuoc());
                    }
                    else
                    {
                        Destroy(pPacakge);
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Forces immediate layout rebuilds on go's RectTransform, so go needs a RectTransform
    /// component.
    /// </summary>
    public void RefeshLayout(GameObject go)
    {
        for(int i = 0; i<10; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(go.GetComponent<RectTransform>());
            LayoutRebuilder.ForceRebuildLayoutImmediate(go.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Builds the summary for the default choice by inserting mPrice between two localized parts.
    /// VIP users get the one-year ending and a fixed English button label; other users get the
    /// end2m ending and the localized trial label.
    /// </summary>
    public void UpdateStatus()
    {
        if(Define.isUserVip())
        {
            textChoosePackage.text = LeanLocalization.GetTranslationText("iap/packInfoContent") + " " + mPrice + " " + LeanLocalization.GetTranslationText("iap/packInfoContent_end1y");
            textBuy.text = "Resubscribe Now";
        } else
        {
            textChoosePackage.text = LeanLocalization.GetTranslationText("iap/packInfoContent") + " " + mPrice + " " + LeanLocalization.GetTranslationText("iap/packInfoContent_end2m");
            textBuy.text = LeanLocalization.GetTranslationText("iap/trialTimes");
        }
    }

    /// <summary>
    /// Package buttons in creation order; delayGoiCuoc and OnClickGoiHoc index it in step with
    /// dataPackage.data.
    /// </summary>
    List<GameObject> listObjGoiCuoc = new List<GameObject>();
    IEnumerator delayGoiCuoc()
    {
        // LoadImage raises totalFileGoiCuoc after each download, so this waits until as many
        // downloads have finished as there are API entries.
        yield return new WaitUntil(() => totalFileGoiCuoc == APIRequest.instance.dataPackage.data.Count);

        for (int i = 0; i < APIRequest.instance.dataPackage.data.Count; i++)
        {
            // Child 0 of each button holds the package image, and SetNativeSize sizes it to the
            // downloaded texture.
            listObjGoiCuoc[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = _arrSprite[i];
            listObjGoiCuoc[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().SetNativeSize();
        }
    }

    IEnumerator LoadImageCampain(string url)
    {
        // The using block disposes the WWW after the image has been copied into a new texture.
        using (var www = new WWW(url))
        {
            yield return www;
            // LoadImageIntoTexture resizes this 1x1 placeholder to the downloaded image's size.
            Texture2D t2d = new Texture2D(1, 1);
            www.LoadImageIntoTexture(t2d);
            // The sprite covers the whole texture with its pivot at the centre (0.5, 0.5).
            Sprite sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), Vector2.one * 0.5f);
            image.sprite = sprite;
            sprite = null;
            t2d = null;
        }
    }

    /// <summary>
    /// Records the clicked package id and updates the highlight; mPrice is not changed here.
    /// </summary>
    public void OnClickGoiHoc(GameObject btnGoiCuoc)
    {
        mPackageId = btnGoiCuoc.GetComponent<GoiCuoc>().packageId;
        // Campaign layout: clears every radio mark and marks the clicked button. It then rewrites
        // the summary with the clicked button's price and an ending chosen by package and VIP
        // state: a month package gives end1m or end2m, a year package gives end1y or end2y.
        if (isFirstScene == false)
        {
            for(int i = 0; i< APIRequest.instance.dataPackage.data.Count; i++)
            {
                listObjGoiCuoc[i].GetComponent<GoiCuoc>().RadioButton.transform.GetChild(0).gameObject.SetActive(false);
            }
            btnGoiCuoc.GetComponent<GoiCuoc>().RadioButton.transform.GetChild(0).gameObject.SetActive(true);
            if (mPackageId == (int)PakageType.ONE_MONTH)
            {
                if (Define.isUserVip())
                {
                    textChoosePackage.text = LeanLocalization.GetTranslationText("iap/packInfoContent") + " " + btnGoiCuoc.GetComponent<GoiCuoc>().Price.text + " " + LeanLocalization.GetTranslationText("iap/packInfoContent_end1m");
                }
                else
                {
                    textChoosePackage.text = LeanLocalization.GetTranslationText("iap/packInfoContent") + " " + btnGoiCuoc.GetComponent<GoiCuoc>().Price.text + " " + LeanLocalization.GetTranslationText("iap/packInfoContent_end2m");
                }
            }
            else
            {
                if (Define.isUserVip())
                {
                    textChoosePackage.text = LeanLocalization.GetTranslationText("iap/packInfoContent") + " " + btnGoiCuoc.GetComponent<GoiCuoc>().Price.text + " " + LeanLocalization.GetTranslationText("iap/packInfoContent_end1y");
                }
                else
                {
                    textChoosePackage.text = LeanLocalization.GetTranslationText("iap/packInfoContent") + " " + btnGoiCuoc.GetComponent<GoiCuoc>().Price.text + " " + LeanLocalization.GetTranslationText("iap/packInfoContent_end2y");
                }
            }
        } else
        {
            // First-scene layout: greys every button's title and prices with 169,169,169 and hides
            // its border and mark, then restores the mark, the border and the blue colours on the
            // clicked button.
            for (int i = 0; i < APIRequest.instance.dataPackage.data.Count; i++)
            {
                listObjGoiCuoc[i].GetComponent<GoiCuoc>().RadioButton.transform.GetChild(0).gameObject.SetActive(false);
                listObjGoiCuoc[i].GetComponent<GoiCuoc>().VienXanh.SetActive(false);
                listObjGoiCuoc[i].GetComponent<GoiCuoc>().Title.color = new Color32(169, 169, 169, 255);
                listObjGoiCuoc[i].GetComponent<GoiCuoc>().Price.color = new Color32(169, 169, 169, 255);
                listObjGoiCuoc[i].GetComponent<GoiCuoc>().PriceForMonth.color = new Color32(169, 169, 169, 255);
            }
            btnGoiCuoc.GetComponent<GoiCuoc>().RadioButton.transform.GetChild(0).gameObject.SetActive(true);
            btnGoiCuoc.GetComponent<GoiCuoc>().VienXanh.SetActive(true);
            btnGoiCuoc.GetComponent<GoiCuoc>().Title.color = new Color32(101, 119, 134, 255);
            btnGoiCuoc.GetComponent<GoiCuoc>().Price.color = new Color32(0, 121, 170, 255);
            btnGoiCuoc.GetComponent<GoiCuoc>().PriceForMonth.color = new Color32(0, 121, 170, 255);
        }
        
    }

    public void OnClickPolicy()
    {
        // Appends the result of Define.EndPointJalnenixNew() to the terms page address and opens
        // it through the platform.
        Application.OpenURL("https://www.lessons.example/term-of-use" + Define.EndPointJalnenixNew());
    }

    public void OnclickPrivacy()
    {
        Application.OpenURL("https://www.lessons.example/privacy" + Define.EndPointJalnenixNew());
    }

    public void OnClickThanhToanFree7Day()
    {
    }

    public void OnClickBackStep(int step)
    {
        // Step 0 closes the panel, step 1 returns to Step1, and step 2 returns to Step2 and resets
        // the Step3 form; any other value does nothing.
        switch (step)
        {
            case 0:
                // Stops the effects source before the panel goes away.
                SoundManager.instance.StopfxSource();
                if (isFirstScene)
                {
                    Destroy(gameObject);
                }
                else
                {
                    // When the panel is not the first scene, HomeManager's back handler runs
                    // first, but only if HomeManager exists and isBackHome is set; the panel is
                    // destroyed either way.
                    if(HomeManager.instance != null && HomeManager.instance.isBackHome)
                    {
                        HomeManager.instance.OnClickBackInfoParent();
                        Destroy(gameObject);
                    } else
                    {
                        Destroy(gameObject);
                    }
                    
                }
                break;
            case 1:
                // back ve panel dang ky khuyen mai
                Step1.SetActive(true);
                Step2.SetActive(false);

                break;
            case 2:
                // back ve panel chon goi
                Step2.SetActive(true);
                Step3.SetActive(false);
                inputDangNhap.text = "";
                inputDiaChi.text = "";
                // The phone field is refilled from the stored profile when a phone is present,
                // while the name and address fields start empty.
                if (APIRequest.instance.userInfo.info.phone != null)
                {
                    inputSoDienThoai.text = APIRequest.instance.userInfo.info.phone;
                }
                else
                {
                    inputSoDienThoai.text = "";
                }
                break;
        }

    }

    public void OnClickPhuongThucThanhToan(int type)
    {
        // Type 1 is COD: it prefills the form and opens Step3. Type 2 is bank transfer and shows
        // Step4 over Step2. Type 3 only logs, type 4 does nothing, and type 5 returns to Step1.
        switch (type)
        {
            case 1:
                if (APIRequest.instance.userInfo.info.phone != null)
                {
                    inputSoDienThoai.text = APIRequest.instance.userInfo.info.phone;
                    inputDangNhap.text = "";
                    inputDiaChi.text = "";
                    textErrorStep3.text = "";
                } else
                {
                    inputSoDienThoai.text = "";
                    inputDangNhap.text = "";
                    inputDiaChi.text = "";
                    textErrorStep3.text = "";
                }
                // Each payment path logs a checkout step with mName, mPrice and its own method
                // label.
                UsingFirebaseAnalytic.instance.BeginCheckoutStep_3(mName, "VND", mPrice, "COD");
                Step2.SetActive(false);
                Step3.SetActive(true);
                break;
            case 2:

                if (APIRequest.instance.userInfo.info.phone != null)
                {
                    textSDT.text = "Số điện thoại: " + APIRequest.instance.userInfo.info.phone;
                }
                UsingFirebaseAnalytic.instance.BeginCheckoutStep_3(mName, "VND", mPrice, "BANK");
                // Step2 stays active, so OnClickOk only has to hide Step4.
                Step4.SetActive(true);
                break;
            case 3:
                UsingFirebaseAnalytic.instance.BeginCheckoutStep_3(mName, "VND", mPrice, "IAP");
                break;
            case 4:
                break;
            case 5:
                Step3.SetActive(false);
                Step2.SetActive(false);
                Step1.SetActive(true);
                break;
        }
    }

    public void OnClickOk()
    {
        Step4.SetActive(false);
    }

    public void OnClickXacNhanStep3()
    {
        // Checks run in the order name, phone, address. The first empty field sets the error and
        // stops, so only one message shows at a time; whitespace-only input passes.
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

        int mUserId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string mToken = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // users[0] must exist or this throws.
        string mBirth = APIRequest.instance.userInfo.users[0].birthday;
        string mLessonFinish = "";
        string mPointAvg = "";
        // Without profile data, the lesson count and the average are sent as empty strings.
        if(APIRequest.instance.profileUser.data != null)
        {
            mLessonFinish = APIRequest.instance.profileUser.data.profileStatistical.lessonFinished.Count.ToString();
            // The average is HomeManager.pointAvg divided by the number of finished lessons, with
            // 0 used when HomeManager is absent; for example, a pointAvg of 80 over 4 lessons
            // sends "20".
            mPointAvg = ((HomeManager.instance != null ? HomeManager.instance.pointAvg : 0) / APIRequest.instance.profileUser.data.profileStatistical.lessonFinished.Count).ToString();
        }

        UsingFirebaseAnalytic.instance.GenerateLead("COD", mName, "VND", mPrice);
        // Stays disabled until CallBackBuyPackage runs, which keeps a second tap from sending
        // another order.
        btnXacNhan.interactable = false;
        // Arguments in order: name, phone, address, package id, a fixed "1", user id, token,
        // birthday, lesson count, average, an empty string and the callback.
        StartCoroutine(APIRequest.instance.ApiBuyPackage(inputDangNhap.text, inputSoDienThoai.text, inputDiaChi.text, mPackageId.ToString(), "1", mUserId.ToString(), mToken, mBirth, mLessonFinish, mPointAvg, "", CallBackBuyPackage));
    }

    private void CallBackBuyPackage(bool callback)
    {
        // Re-enabled first, so the button works again whatever the outcome.
        btnXacNhan.interactable = true;
        if (callback)
        {
            // resultCode 1 counts as success; any other code shows the server's message under the
            // form.
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                Debug.Log("BUY SUCSESS");
                ShowPopUpThanhToanThanhCong("Nhân viên Sollabex sẽ gọi cho bạn và xác nhận đơn hàng sau vài phút nữa!", "Thành Công");
                textErrorStep3.text = "";
            } else
            {
                Debug.Log("BUY ERROR");
                textErrorStep3.text = APIRequest.instance.buyPackage.message;
            }
        }
        else
        {
            // A failed request shows a one-button dialog whose action does nothing, and the form
            // keeps its contents.
            PopupManager.PopUpDialog("Thông báo", "Mất kết nối mạng, vui lòng kiểm tra lại!", "Đóng", "", "", PopupManager.DialogType.OkDialog, null, ()=>
            {
                
            },null, null);
        }
    }

    public void ShowPopUpThanhToanThanhCong(string pText, string textTitle)
    {
        var popUp = Instantiate(PopUpThanhToanPrefab, gameObject.transform);
        // Uses the second icon, so listIconThanhToan needs at least two entries.
        popUp.GetComponent<PopUpThanhToan>().Icon.sprite = listIconThanhToan[1];
        popUp.GetComponent<PopUpThanhToan>().textTilte.text = textTitle;
        popUp.GetComponent<PopUpThanhToan>().textContent.text = pText;
    }


    public void OnclikNhapMaKichHoat()
    {
        // The activation-code prefab is spawned as a child, so it draws within this panel and is
        // destroyed with it.
        Instantiate(NhapMaKichHoatPrefab, gameObject.transform);
    }

    public void OnclickCallPhone()
    {
        // Opens a tel: URI, which the platform passes to its dialer.
        Application.OpenURL("tel:" + "+84900000000");
    }

    private Sprite[] _arrSprite;
    /// <summary>
    /// Count of finished package downloads; delayGoiCuoc compares it with the package count.
    /// </summary>
    int totalFileGoiCuoc = 0;
    /// <summary>
    /// Downloads one package image into ArrtSpr[index] and then raises the counter, so downloads
    /// can finish in any order and still land in the right slot.
    /// </summary>
    private IEnumerator LoadImage(Sprite[] ArrtSpr, string urlImg, int index)
    {
        using (var www = new WWW(urlImg))
        {
            yield return www;
            Texture2D t2d = new Texture2D(1, 1);
            www.LoadImageIntoTexture(t2d);
            Sprite sprite = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), Vector2.one * 0.5f);
            ArrtSpr[index] = sprite;
            totalFileGoiCuoc++;
        }
    }
}
