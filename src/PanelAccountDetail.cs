using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using System.IO;
using DG.Tweening;
using Lean.Localization;
using System.Threading.Tasks;

public class PanelAccountDetail : MonoBehaviour
{
    [SerializeField] public Image avatar;                               //avatar user
    [SerializeField] public TextMeshProUGUI nameText;                   //tên
    [SerializeField] public TMP_Text idText;                            // id user
    [SerializeField] public TMP_Text daysVipText;                       //Số ngày còn lại
    [SerializeField]public List<float>listPercent=new List<float>{ 0.4f,0.6f,0.8f,1f};


    [SerializeField] public GameObject PanelDangKyMuaPrefabIsReview;                            //popup goi cuoc
    [SerializeField] public GameObject PanelGoiCuocUniWebViewNew_Resource;                            //popup goi cuoc
    [SerializeField] public GameObject PanelRegister_Option_1_Resource;                            //popup goi cuoc
    [SerializeField] public GameObject PanelRegister_Option_1_Resource_RemoteTrue;                            //popup goi cuoc
    [SerializeField] public GameObject PanelRegister_Option_2_Resource;                            //popup goi cuoc
    [SerializeField] public GameObject NhapMaKichHoatPrefab;                    //popup nhap ma kich hoat
    [SerializeField] public GameObject KetQuaHocTapPrefab;                      //panel ket qua hoc tap
    [SerializeField] public GameObject profilePrefab;                           // panel user info
    [SerializeField] public GameObject userConfigPrefab;                        // panel user config
    [SerializeField] public GameObject notifyPanelPrefab;                       // panel hang dan
    [SerializeField] public GameObject btnNhapMaKichHoat;                       //button nhap ma kich hoat
    
    
    public static PanelAccountDetail instance;

    public GameObject BtnNotify;                                 //speaker
    public GameObject btnActiveCode;                                // button nhapma kich hoat
    public GameObject btnBuyRegister;  // button mua ngay
    public GameObject ButtonDangKyMua;

    public GameObject K1;                                       // K1
    public GameObject MGM;                                      // MGM
    public GameObject Canvas2;

    public GameObject PanelHome;
    public GameObject MHBLForm2;
    public GameObject MHBLForm3;

    [SerializeField] public Image iconNoti;
    [SerializeField] public GameObject vipIconAboveAvatar;
    [SerializeField] public List<Sprite> spriteDefaultVIP;
    [SerializeField] public List<Sprite> spriteDefaultNoti;

    [SerializeField] private GameObject Loading;
    
    private bool portrait;

    public string bundlePanel = "https://cdn.example/gamekid/pac/2022/10/14/registerpanel";
    private CancellationTokenSource _cancellationTokenSource;

    private void Awake()
    {
        instance = this;
        portrait = Screen.orientation == ScreenOrientation.Portrait;
        MatchWidthHeight();
        Screen.SetResolution(Display.main.systemHeight * 9 / 16,Display.main.systemHeight,false);
    }

    // Start is called before the first frame update
    void Start()
    {
        InitData();
    }
    
    void MatchWidthHeight()
    {
        Vector2 intRS = new Vector2(750, 1334);
        if (FullScreen.instance.IsIpad() || Define.IsIpad())
        {
            Debug.LogError("is Ipad");
            foreach (CanvasScaler scaler in FullScreen.instance.scalers)
            {
                scaler.matchWidthOrHeight = 1;
                scaler.referenceResolution = intRS;
            }
        }
        else
        {
            Debug.LogError("is iphoneee");
            foreach (CanvasScaler scaler in FullScreen.instance.scalers)
            {
                scaler.matchWidthOrHeight = 0;
                scaler.referenceResolution = intRS;
            }
        }
        Screen.orientation = ScreenOrientation.Portrait;
    }
    
    private void OnDisable()
    {
        ButtonDangKyMua.GetComponent<Button>().onClick.RemoveAllListeners();
        ButtonDangKyMua.GetComponent<Button>().onClick.RemoveAllListeners();
        FullScreen.instance.ShowLandScapeLeft(!portrait);
    }

    public void InitData()
    {
        DataManager.Instance.GetValueRemoteRegisterMHBLForm3();
        DataManager.Instance.GetValueAndroidReject();
        WaitingCycle.HideCycle();
        Loading.SetActive(true);

        if (Define.isUserVip())
        {
            ShowHideIconVip(true);
        }
        if (APIRequest.instance.notifyCounter > 0)
        {
            ShowNewNotify(true);
        }
        MainInfo userInfo = APIRequest.instance.userInfo.info;
        // name
        Debug.LogError("fullname: " + userInfo.full_name);

        if (IsShowActiveCodeByLanguage() && !DataManager.Instance.jalnenixKeyBool.isReview)
        {
            BtnNotify.SetActive(true);
            btnActiveCode.SetActive(true);
        }
        else
        {
            BtnNotify.SetActive(false);
            btnActiveCode.SetActive(false);
        }

        if (Define.isIndoVersion())
        {
            btnBuyRegister.SetActive(false);
        }

        ButtonDangKyMua.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickDangKyMua(false,"HomeScreen");
        });
        ButtonDangKyMua.GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickTracking();
        });
        UpdateNotifyIcon();

        CheckShowMGM();
        UsingFirebaseAnalytic.instance.TrackingOpenAccountDetails();
        UsingFirebaseAnalytic.instance.TrackingUnVipOpenAccountView();

        if (Define.getVersionBuild().CompareTo(DataManager.Instance.jalnenixRemoteConfig.versionAndroidReject) == 0)
        {
            if (Define.isAndroid())
            {
                MGM.SetActive(false);
                K1.SetActive(false);
            }
        }

        if (DataManager.Instance.jalnenixKeyInt.idInfoParent == 1)
        {
            OnClickDangKyMua(false, DataManager.Instance.jalnenixState.channelInfoParent.ToString());
        }
        if (DataManager.Instance.jalnenixKeyInt.idInfoParent == 2)
        {
            OnClickKetQuaHocTap();
        }
        DataManager.Instance.jalnenixKeyInt.idInfoParent = 1;

        TaskUtil.Delay(this, () =>
        {
            Loading.SetActive(false);
            Initialize(userInfo.full_name, userInfo.id.ToString(), APIRequest.instance.userInfo.info.days_vip.ToString());
        }, 0.5f);
    }
    
    private void CheckShowMGM()
    {
        if (Define.isVietNamVersion() && DataManager.Instance.isRemoteMGM() && Define.isUserVip())
        {
            ShowMGM(true);
        }
        else
        {
            ShowMGM(false);
        }
    }

    public void UpdateNotifyIcon()
    {
        Debug.Log("---count not read-------: "+UnityEngine.Object.FindObjectOfType<CasePushNotificationCtrls>().getCountNotifySend());
        BtnNotify.SetActive(UnityEngine.Object.FindObjectOfType<CasePushNotificationCtrls>().getCountNotifySend()>0);
    }

    public bool IsShowActiveCodeByLanguage()
    {
        Debug.Log("IsShowActiveCodeByLanguage"+LeanLocalization.CurrentLanguage);
        if (Define.isVietNamVersion() ||Define.isThailanVersion() || Define.isIndoVersion())
        {
            return true;
        }

        return false;
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(gameObject.transform.childCount);
            if (gameObject.transform.childCount == 9)
            {
                BackToHome();
            }
        }
    }



    public void Initialize(string _name,string _id,string _daysVip)
    {
        if (!string.IsNullOrEmpty(_name))
            nameText.text = _name;
        else
            nameText.text = LeanLocalization.GetTranslationText("settings/parentsName");

        idText.text = _id;
        daysVipText.text = _daysVip +" "+  LeanLocalization.GetTranslationText("user/VIPdays");
    }

    public void OnClickTracking()
    {
        UsingFirebaseAnalytic.instance.SetSourceRegisterResult(REGISTER_RESULT_SOURCE.HomeScreen);
    }

    /// <summary>
    /// save file
    /// </summary>
    /// <param name="url"></param>
    /// <param name="localPath"></param>
    /// <returns></returns>
    private async UniTask<bool> SaveFile(string url, string localPath)
    {
        Debug.Log("[dl] SaveFile : " + url);
        using (var www = UnityEngine.Networking.UnityWebRequest.Get(url))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));

            var downloadHandler = new UnityEngine.Networking.DownloadHandlerFile(localPath);
            downloadHandler.removeFileOnAbort = true;
            www.downloadHandler = downloadHandler;
            try
            {
                await www.SendWebRequest().WithCancellation(_cancellationTokenSource.Token);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.Log("error URL:" + url);
                www.Dispose();
                return false;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
                Debug.Log("error URL:" + url);
                www.Dispose();
                return false;
            }
            www.Dispose();
            return true;
        }
    }
    /// <summary>
    /// download bundle mhbl
    /// </summary>
    /// <returns></returns>
    private async UniTaskVoid DownloadBundleMHBL()
    {
        var localPath = Application.persistentDataPath + "/mhbl" + "/bundle";
        if (File.Exists(localPath) == false)
        {
            
            Debug.LogError("download file bundle");
            _cancellationTokenSource = new CancellationTokenSource();
            await SaveFile(bundlePanel, localPath).AttachExternalCancellation(_cancellationTokenSource.Token);
        }
        else
        {
            Debug.LogError("load file bundle");
            StartCoroutine(LoadBundleMHBL(localPath));
        }
    }
    /// <summary>
    /// load reg panel from asset
    /// </summary>
    /// <param name="bundleDatapath"></param>
    /// <returns></returns>
    public IEnumerator LoadBundleMHBL(string bundleDatapath)
    {
        var assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
        yield return assetBundleRequest;
        var myLoadedAssetBundle = assetBundleRequest.assetBundle;
        if (myLoadedAssetBundle == null)
        {
            assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
            yield return assetBundleRequest;
            myLoadedAssetBundle = assetBundleRequest.assetBundle;
        }

        if (myLoadedAssetBundle != null)
        {
            var gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("PanelRegister_Option_1_Resource_RemoteTrue");
            yield return gameLoadingRequest;
            var loadingPrefab = gameLoadingRequest.asset as GameObject;
            if (loadingPrefab != null)
            {
                Instantiate(loadingPrefab, transform).SetActive(true);
                myLoadedAssetBundle.Unload(false);
            }

        }
        else
        {
            // fallback, oh noes!
            yield return null;
        }
    }
    public void OnClickDangKyMua(bool isBackHome,string chanel)
    {
#if UNITY_EDITOR
        Debug.Log("currentLanguage:"+ LeanLocalization.CurrentLanguage);
#endif
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":
                Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                if (HomeManager.instance != null) HomeManager.instance.isBackHome = isBackHome;
                UsingFirebaseAnalytic.instance.IAP(chanel);
                break;
            case "Thai":
                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                        LeanLocalization.GetTranslationText("feature/unavailable"),
                        LeanLocalization.GetTranslationText("common/close"), "", "",
                        PopupManager.DialogType.OkDialog, null, () => { },
                        null, null
                        );
                break;
            case "Portuguese":
                Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                if (HomeManager.instance != null) HomeManager.instance.isBackHome = isBackHome;
                UsingFirebaseAnalytic.instance.IAP(chanel);
                break;
            case "Spanish":
                Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                if (HomeManager.instance != null) HomeManager.instance.isBackHome = isBackHome;
                UsingFirebaseAnalytic.instance.IAP(chanel);
                break;
            default:

                if (!DataManager.Instance.jalnenixKeyBool.isReview)
                {
                    string ABTestRevenue = "register_Op_1_890";
                    GameObject panelObjectResource = null;
                   
                    
                    string pacResource = ABTestRevenue;

                    if (ABTestRevenue.Equals("default"))
                    {
                        panelObjectResource = Instantiate(PanelGoiCuocUniWebViewNew_Resource, gameObject.transform);
                        PanelGoiCuocUniWebView panelGoiCuocUniWebView = panelObjectResource.GetComponent<PanelGoiCuocUniWebView>();
                        if (panelGoiCuocUniWebView)
                        {
                            panelGoiCuocUniWebView.SetABTest(false);
                        }
                        pacResource = "default";
                    }
                    else if (ABTestRevenue.Equals("default_AB_Btn"))
                    {
                        panelObjectResource = Instantiate(PanelGoiCuocUniWebViewNew_Resource, gameObject.transform);
                        PanelGoiCuocUniWebView panelGoiCuocUniWebView = panelObjectResource.GetComponent<PanelGoiCuocUniWebView>();
                        if (panelGoiCuocUniWebView)
                        {
                            panelGoiCuocUniWebView.SetABTest(true);
                        }
                        pacResource = "default_AB_Btn";
                    }
                    else if (ABTestRevenue.Equals("register_Op_1"))
                    {
                        panelObjectResource = Instantiate(PanelRegister_Option_1_Resource, gameObject.transform);
                        pacResource = "register_Op_1";
                        UsingFirebaseAnalytic.instance.OpenRegisterFlow(pacResource);
                    }
                    else if (ABTestRevenue.Equals("register_Op_1_890"))//remote cau hinh
                    {
                        if (!DataManager.Instance.isRemoteConfigMHBL())
                        {
                            panelObjectResource = Instantiate(PanelRegister_Option_1_Resource, gameObject.transform);
                            pacResource = "register_Op_1_890";
                            UsingFirebaseAnalytic.instance.OpenRegisterFlow(pacResource);
                        }
                        else
                        {
                            panelObjectResource = Instantiate(PanelRegister_Option_1_Resource_RemoteTrue, gameObject.transform);
                            pacResource = "register_Op_1_890";
                            UsingFirebaseAnalytic.instance.OpenRegisterFlow(pacResource);
                        }
                    }
                    else if (ABTestRevenue.Equals("register_Op_2"))
                    {
                        panelObjectResource = Instantiate(PanelRegister_Option_2_Resource, gameObject.transform);
                        pacResource = "register_Op_2";
                        UsingFirebaseAnalytic.instance.OpenRegisterFlow(pacResource);
                    }
                    else if (ABTestRevenue.Equals("register_Op_2_890"))
                    {
                        panelObjectResource = Instantiate(PanelRegister_Option_2_Resource, gameObject.transform);
                        pacResource = "register_Op_2_890";
                        UsingFirebaseAnalytic.instance.OpenRegisterFlow(pacResource);
                    }
                    else
                    {
                        panelObjectResource = Instantiate(PanelGoiCuocUniWebViewNew_Resource, gameObject.transform);
                        PanelGoiCuocUniWebView panelGoiCuocUniWebView = panelObjectResource.GetComponent<PanelGoiCuocUniWebView>();
                        if (panelGoiCuocUniWebView)
                        {
                            panelGoiCuocUniWebView.SetABTest(false);
                        }
                        pacResource = "default";

                    }
                    UsingFirebaseAnalytic.instance.COD(chanel);

                    RegisterPanelCtrl registerPanelCtrl =
                        panelObjectResource.GetComponent<RegisterPanelCtrl>();
                    if (registerPanelCtrl != null)
                    {
                        registerPanelCtrl.Init(pacResource);
                    }
                }
                else
                {
                    Instantiate(PanelDangKyMuaPrefabIsReview, gameObject.transform);
                    if (HomeManager.instance != null) HomeManager.instance.isBackHome = isBackHome;
                    UsingFirebaseAnalytic.instance.IAP(chanel);
                }
                break;
        }
        
        UsingFirebaseAnalytic.instance.BeginCheckoutStep_1();
    }

    public void OnclikNhapMaKichHoat()
    {
        Instantiate(NhapMaKichHoatPrefab, gameObject.transform);
    }

    public void OpenMHBLForm2()
    {
        if (!DataManager.Instance.isRemoteRegisterMHBLForm2())
        {
            return;
        }
        GameObject MHBL2 = Instantiate(MHBLForm2, PanelHome.transform);
        MHBL2.name = "MHBLForm2";
        MHBL2.transform.localScale = Vector3.one;
        MHBL2.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void OnClickKetQuaHocTap()
    {
        Define.KetQuaHocTap();
    }

    public void OnClickShowProfile()
    {
        Instantiate(profilePrefab, gameObject.transform);
    }

    public void OnClickUserConfig()
    {
        Instantiate(userConfigPrefab, gameObject.transform);
    }

    public void ShowDirectUserConfig()
    {
        Instantiate(userConfigPrefab, gameObject.transform).GetComponent<UserConfigForm>().ShowUserInfo();
    }

    public void OpenMHBLForm3()
    {
        GameObject MHBL3 = Instantiate(MHBLForm3, PanelHome.transform);
        MHBL3.transform.localScale = Vector3.one;
        MHBL3.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void OnClickGiaoVienPhuDao()
    {
        if (!Define.isVietNamVersion())
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("feature/unavailable"),
                LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null,
                () => { },
                null, null
            );
            return;
        }
        // open zalo gv phu dao
        UsingFirebaseAnalytic.instance.TeachersConnect();
        Define.ZaloGroup();

    }

    public void OnClickNotifyBtn()
    {
        Instantiate(notifyPanelPrefab, gameObject.transform);
    }

    public void OnClickCauHoiThuongGap()
    {
        Define.CauHoiThuongGap();
    }

    
    
    public void ShowMGM(bool isShow)
    {
        MGM.SetActive(isShow);
    }

    public void OpenMGM()
    {
        UsingFirebaseAnalytic.instance.TrackingGoMGM();
        Define.OpenMGM();
    }
    public void BackToHome()
    {
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            Debug.Log("Back to Homeee: "+DataManager.Instance.jalnenixState.channelMHBLFromAnother);
            if(DataManager.Instance.jalnenixState.channelMHBLFromAnother == CHANNEL_TO_MHBL_FROM_SCENE.MATH)
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
                Define.loadScene(Define.SCENE_MATH);
            }
            else if (DataManager.Instance.jalnenixState.channelMHBLFromAnother == CHANNEL_TO_MHBL_FROM_SCENE.LIVECLASS)
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_HOME_LIVE_CLASS);
            }
            else if (DataManager.Instance.jalnenixState.channelMHBLFromAnother == CHANNEL_TO_MHBL_FROM_SCENE.CATEGORY)
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_CATEGORIES);
            }
            else 
            {
                DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
                Define.loadScene(Define.SCENE_HOME);
            }
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
        }, 0.5f);
    }

    public void ShowNewNotify(bool isShow)
    {
        if (isShow)
        {
            iconNoti.sprite = spriteDefaultNoti[1];
        }
        else
        {
            iconNoti.sprite = spriteDefaultNoti[0];
        }
    }

    public void ShowHideIconVip(bool isVip)
    {
        if (isVip)
        {
            vipIconAboveAvatar.SetActive(true);
        }
        else
        {
            vipIconAboveAvatar.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        MHBLForm2 = null;
        MHBLForm3 = null;
        PanelDangKyMuaPrefabIsReview = null;
        PanelGoiCuocUniWebViewNew_Resource = null;
        PanelRegister_Option_1_Resource = null;
        PanelRegister_Option_1_Resource_RemoteTrue = null;
        PanelRegister_Option_2_Resource = null;
        NhapMaKichHoatPrefab = null;
        KetQuaHocTapPrefab = null;
        profilePrefab = null;
        userConfigPrefab = null;
        notifyPanelPrefab = null;
        Destroy(instance);
    }
    
}
