/*
 * Runs the account settings panel. Start restores the subtitle and gender toggles from PlayerPrefs
 * and the fetched user info, and the buttons open the edit forms, the phone-and-OTP flow, device
 * management, logout and the language panel. Field edits share one form: EditInfo records the
 * field in stamp, SetTitleForEditPanel configures the input, and AcceptInfoUser validates the
 * text, writes it into APIRequest.instance.userData and sends it through Save. Save posts every
 * field to ApiUpdateUserInfo with stamp as the action code; on success it closes the form and
 * rebuilds the display data via FillDataUserInfo. Phone changes take their own path:
 * ConfirmPhoneNumbers stores the number, ConfirmOTP checks the code for it, and UpdatePhoneNumbers
 * sends it with action code 1.
 */
using System;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserConfigForm : MonoBehaviour
{
    public PhoneNumbersController updatePhone;
    public UserInfoConfig infoConfig;
    public EditUserInfoForm formEdit;
    public EditUserPasswordForm formEditPassword;
    /// <summary>
    /// Set in Awake, so other code reaches whichever instance awoke most recently.
    /// </summary>
    public static UserConfigForm instance; 
    /// <summary>
    /// Holds the field being edited, as set by EditInfo: 0 full name, 1 phone, 2 username, 3 email,
    /// 4 address, 5 password. AcceptInfoUser, SaveUserInfo and Save all read it, so EditInfo must
    /// run first. While it is still -1, AcceptInfoUser saves without changing any field and Save
    /// sends -1 as the action code.
    /// </summary>
    private int stamp = -1;
    /// <summary>
    /// Holds the number that passed CheckValidInputPhoneNubers in ConfirmPhoneNumbers. ResendOTP,
    /// ConfirmOTP and UpdatePhoneNumbers reuse it, so it stays empty until that step has run.
    /// </summary>
    private string phoneNumbers = "";
    public TMP_Text textVersion;

    public GameObject OnOffPhuDe;
    public GameObject GioiTinh; 
    public GameObject PanelQuanLyThietBi;
    public GameObject panelLanguages;
    public GameObject btnVeChungToi,K1;

    void Awake()
    {
        instance = this;
    }
    
    void Start() 
    {
      
        // A stored "0", which is also the default when the key is missing, shows the subtitle
        // toggle as off. OnClickBtnPhuDe writes "1" or "0" each time it flips the toggle.
        if(PlayerPrefs.GetString("Sub_UnSub", "0") == "0")
        {
            OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
        }else{
            OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(true);
        }

         // Reads the first profile of the fetched info, so APIRequest.instance.userInfo must hold
         // at least one entry in users before this panel starts. Gender 0 shows the toggle off;
         // any other value shows it on.
         if( APIRequest.instance.userInfo.users[0].gender == 0)
        {
            GioiTinh.transform.GetChild(0).gameObject.SetActive(false);
        }else{
             GioiTinh.transform.GetChild(0).gameObject.SetActive(true);
        }

        // In review mode the about-us button and K1 stay hidden.
        if (DataManager.Instance.jalnenixKeyBool.isReview)
        {
            btnVeChungToi.SetActive(false);
            K1.SetActive(false);
        }

        textVersion.text = "Version "+Application.version;
    }

    // Đổ dữ liệu từ mạng về api
    void FillDataUserInfo()
    {   // thông tin gốc
        // Rebuilds the display copy from the fetched info on every call. After a save, the list
        // therefore shows whatever APIRequest.instance.userInfo holds.
        UserInfo userInfo = APIRequest.instance.userInfo;
        // thông tin display
        APIRequest.instance.userData = ConvertToDisplayData(userInfo);

        UserData userData = APIRequest.instance.userData;
        infoConfig.Initialize(userData.fullName, userData.phone, userData.userName, userData.email, userData.address, userData.password);
    }

    /// <summary>
    /// Copies only the six info fields into a new UserData; users and the rest of UserInfo are not
    /// carried over.
    /// </summary>
    UserData ConvertToDisplayData(UserInfo userInfo)
    {
        UserData userData = new UserData();
        userData.fullName = userInfo.info.full_name;
        userData.phone = userInfo.info.phone;
        userData.address = userInfo.info.address;
        userData.email = userInfo.info.email;
        userData.userName = userInfo.info.username;
        userData.password = userInfo.info.password;

        return userData;
    }

    /// <summary>
    /// Phone (1) skips the shared edit form and opens the phone update flow. Password (5) opens its
    /// own form with the old error hidden. Every other code goes to SetTitleForEditPanel.
    /// </summary>
    public void EditInfo(int intVal) 
    {
        stamp = intVal;
        if(intVal == 1)
        {
            ShowFormUpdatePhoneNumbers(); 
            return;
        }
        else if(intVal == 5)
        {
            formEditPassword.errorText.gameObject.SetActive(false);
            formEditPassword.gameObject.SetActive(true);
        }
        else
        {
            SetTitleForEditPanel(intVal);
        }
    }

    void SetTitleForEditPanel(int condition)
    {
        UserData userData = APIRequest.instance.userData;

        TMP_InputField inputResult = formEdit.inputResult;

        string title = "";
        string text = "";
        // One input field serves every field, so each case resets the character limit and content
        // type. Cases 0 and 4 choose Custom so that the line, input, keyboard and validation
        // settings after it apply as written. Cases 2 and 3 pick a built-in content type instead.
        // Codes 1, 5 or unknown leave the title and text empty.
        switch (condition)
        {
            case 0:
                title = LeanLocalization.GetTranslationText("user/fullname");
                text = userData.fullName;

                inputResult.characterLimit = 255;
                inputResult.contentType = TMP_InputField.ContentType.Custom;
                inputResult.lineType = TMP_InputField.LineType.SingleLine;
                inputResult.inputType = TMP_InputField.InputType.Standard;
                inputResult.keyboardType = TouchScreenKeyboardType.ASCIICapable;
                inputResult.characterValidation =
                    TMP_InputField.CharacterValidation.Name;
                break;
            case 2:
                title = LeanLocalization.GetTranslationText("user/username");
                text = userData.userName;
                inputResult.contentType = TMP_InputField.ContentType.Alphanumeric;
                inputResult.characterLimit = 255;
                break;
            case 3:
                title = LeanLocalization.GetTranslationText("user/email");
                text = userData.email;
                inputResult.contentType = TMP_InputField.ContentType.Standard;
                inputResult.characterLimit = 255;
                break;
            case 4:
                title = LeanLocalization.GetTranslationText("user/address");
                text = userData.address;
                inputResult.characterLimit = 255;
                inputResult.contentType = TMP_InputField.ContentType.Custom;
                inputResult.lineType = TMP_InputField.LineType.SingleLine;
                inputResult.inputType = TMP_InputField.InputType.Standard;
                inputResult.keyboardType = TouchScreenKeyboardType.ASCIICapable;
                inputResult.characterValidation =
                    TMP_InputField.CharacterValidation.None;
                break;
            default:
                break;
        }
        formEdit.title.text = title;
        // The placeholder repeats the title, so an empty input still names its field.
        formEdit.inputResult.placeholder.GetComponent<TMP_Text>().text = title;
        formEdit.inputResult.text = text;
        // Any error from a previous attempt is hidden before the form reappears.
        formEdit.errorText.gameObject.SetActive(false);
        
        formEdit.gameObject.SetActive(true);
    }
    public void AcceptInfoUser()
    { // gửi đi
        // A failed check shows the localized message on the open form and returns before any
        // request is sent.
        UserData userData = APIRequest.instance.userData;
        // lấy text từ input
        string value = formEdit.inputResult.text.Trim();
        int iteKey = stamp;
        switch (iteKey)
        {
            case 0:
                userData.fullName = value;
                break;
            case 2:
                // A username passes when it is non-empty and contains at least one ASCII letter,
                // digit or underscore anywhere. For example, "a b!" passes and "!!!" fails.
                if(CheckValidInputUsername(value))
                {
                    userData.userName = value;
                }
                else
                {
                    formEdit.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidUsername");
                    formEdit.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            case 3:
                if (CheckValidInputEmail(value))
                {
                    userData.email = value;
                }
                else
                {
                    formEdit.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidEmail");
                    formEdit.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            case 4:
                userData.address = value;
                break;
            case 5:
                // The password is read from its own form. It must pass the username check and be
                // at least six characters: "abc123" passes, while "ab1" and "!!!!!!" fail.
                string newPassword = formEditPassword.inputPasswordResult.text.Trim();
                if(CheckValidInputUsername(newPassword) && newPassword.Length >= 6)
                {
                    userData.password = newPassword;
                }
                else
                {
                    formEditPassword.errorText.text = LeanLocalization.GetTranslationText("editUser/invalidPassword");
                    formEditPassword.errorText.gameObject.SetActive(true);
                    return;
                }
                break;
            default:
                break;
        }
        // lưu -> đóng
        SaveUserInfo(userData);
    }

    public void BackFromEditInfo() { formEdit.gameObject.SetActive(false); }

    public void BackFromPassword() { formEditPassword.gameObject.SetActive(false); }

    void SaveUserInfo(UserData dataSave)
    {
        // This callback runs only after a successful request. It closes the password form when
        // stamp is 5 and the shared edit form otherwise, then refreshes the info list.
        Save(dataSave, () => 
        {
            Debug.Log("Save done!");
            if(stamp != 5)
                BackFromEditInfo();
            else
                BackFromPassword();
            FillDataUserInfo();
        });
    }

    void Save(UserData dataSave,  System.Action action)
    {
       // Missing prefs fall back to user id -1 and an empty token, which are sent as they are.
       int  userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
       string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

       // Null or blank fields are sent as empty strings.
       string full_name = String.IsNullOrWhiteSpace(dataSave.fullName) ? "" : dataSave.fullName;
       string phone = String.IsNullOrWhiteSpace(dataSave.phone) ? "" : dataSave.phone;
       string username = String.IsNullOrWhiteSpace(dataSave.userName) ? "" : dataSave.userName;
       string email = String.IsNullOrWhiteSpace(dataSave.email) ? "" : dataSave.email;
       string address = String.IsNullOrWhiteSpace(dataSave.address) ? "" : dataSave.address;
       string password = String.IsNullOrWhiteSpace(dataSave.password) ? "" : dataSave.password;
       int actionEvent = stamp;
       // The arguments after the callback go in the order phone, full name, address, email,
       // password, username. On failure, the message res2 appears on the password form when stamp
       // is 5 and on the edit form otherwise, and the form stays open.
       StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(userId, token, actionEvent, (res, res2)=> {
           if(res)
           {
               action?.Invoke();
           }
           else
           {
               if(stamp != 5)
               {
                   formEdit.errorText.text = res2;
                   formEdit.errorText.gameObject.SetActive(true);
               }
               else
               {
                   formEditPassword.errorText.text = res2;
                   formEditPassword.errorText.gameObject.SetActive(true);
               }
             
           }
       }, phone, full_name, address, email, password, username));
    }

    public void UserConfigBack()
    {
        // The notification and activation-code buttons are shown only when PanelAccountDetail
        // allows the active code for the current language and review mode is off.
        if (!PanelAccountDetail.instance.IsShowActiveCodeByLanguage() || DataManager.Instance.jalnenixKeyBool.isReview)
        {
            PanelAccountDetail.instance.BtnNotify.SetActive(false);
            PanelAccountDetail.instance.btnActiveCode.SetActive(false);
        }
        else 
        {
            PanelAccountDetail.instance.BtnNotify.SetActive(true);
            PanelAccountDetail.instance.btnActiveCode.SetActive(true);
        }

        MainInfo mainInfo = APIRequest.instance.userInfo.info;

        // Needs a PanelAccountDetail in a parent. It receives the name, id and VIP days from the
        // fetched info, and then this panel destroys itself.
        GetComponentInParent<PanelAccountDetail>().Initialize(mainInfo.full_name, mainInfo.id.ToString()
        ,APIRequest.instance.userInfo.info.days_vip.ToString());
        Destroy(gameObject);
    }

    public void ShowUserInfo()
    {
        // The Vietnam version requires a phone number before the info list can be shown; with none
        // on file, the phone update form opens instead.
        if (!Define.isVietNamVersion())
        {
            FillDataUserInfo();
            infoConfig.gameObject.SetActive(true);
        }
        else
        {
            if (string.IsNullOrEmpty(APIRequest.instance.userInfo.info.phone))
            {
                ShowFormUpdatePhoneNumbers();
            }
            else
            {
                FillDataUserInfo();
                infoConfig.gameObject.SetActive(true);
            }

        }
        

    }

    public void BackFromListInfo() { infoConfig.gameObject.SetActive(false); }

    public void OnClickBtnLogOut()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("logout"),
              LeanLocalization.GetTranslationText("message/wantLogout"), "",
              LeanLocalization.GetTranslationText("common/yes"), LeanLocalization.GetTranslationText("common/no"),
              PopupManager.DialogType.YesNoDialog, null,
              ()=> 
              {
                  // Answering "yes" wipes every PlayerPrefs key, token and ids included. It also
                  // clears the static resource, lesson and video call data and the fetched user
                  // info, resets DataManager and loads the first scene.
                  PlayerPrefs.DeleteAll();
                  GameDataPool.resources = null;
                  LessonAndPartIdentity.partIdentity.Clear();
                  VideoCallData.levelId = null;
                  VideoCallData.lessonId = null;
                  VideoCallData.keyLesson = null;
                  VideoCallData.tempScore = -1;
                  APIRequest.instance.userInfo = null;
                  DataManager.Instance.ResetData();
                  Define.loadScene(Define.SCENE_FIRST_SCENE);

                  if (UnityWebGLSpeechDetection.ProxySpeechDetectionPlugin.process != null)
                  {
                     var proc = System.Diagnostics.Process.GetProcessesByName("chrome");
                     foreach(var p in proc)
                     {
                         p.Kill();
                     }

                     UnityWebGLSpeechDetection.ProxySpeechDetectionPlugin.process.CloseMainWindow();
                  }
              }, null);
    }

    public void OnClickBtnPhuDe()
    {
        // Available only in the Vietnam version; elsewhere a "feature unavailable" popup is shown.
        if(Define.isVietNamVersion()){
            String PathFileWORK = Application.persistentDataPath + "/VideoGame";
            String PathFileWORK1 = Application.persistentDataPath + "/VideoGame1";

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(PathFileWORK);
            System.IO.DirectoryInfo dir1 = new System.IO.DirectoryInfo(PathFileWORK1);

            // Deletes both video folders with their contents, along with four FileBasedPrefs keys,
            // before flipping the setting.
            if (dir.Exists) dir.Delete(true);
            if (dir1.Exists) dir1.Delete(true);

            FileBasedPrefs.DeleteKey("Video516");
            FileBasedPrefs.DeleteKey("Video517");
            FileBasedPrefs.DeleteKey("Video518");
            FileBasedPrefs.DeleteKey("Video519");
            
            // The first child of the toggle holds the current state. If it is active, the click
            // turns it off and stores "0"; if inactive, the click turns it on and stores "1".
            if(  OnOffPhuDe.transform.GetChild(0).gameObject.activeSelf) // off
            {
                 OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(false);
                 PlayerPrefs.SetString("Sub_UnSub", "0");
            }else{ // set true
                OnOffPhuDe.transform.GetChild(0).gameObject.SetActive(true);
                PlayerPrefs.SetString("Sub_UnSub", "1");
            }
        }else{
                  PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
              LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"),
              "", "",
              PopupManager.DialogType.OkDialog, null,
              ()=> 
              {}, null);
        }
    }

    public void OnClickButonGioiTinh ()
    {
        // The toggle flips before the request is sent: turning it off sends gender 0 and turning
        // it on sends 1. Profile name and birthday are resent from users[0] with an empty byte
        // array, using the profile id and token from PlayerPrefs (defaults -1 and "").
        int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        if(GioiTinh.transform.GetChild(0).gameObject.activeSelf)
        {
             GioiTinh.transform.GetChild(0).gameObject.SetActive(false);
            
            // set là con gái
             StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(APIRequest.instance.userInfo.users[0].profile_name ,APIRequest.instance.userInfo.users[0].birthday, 
            0, new byte[] {}, profileId, token, Callbackgender));
           
        }else{
            GioiTinh.transform.GetChild(0).gameObject.SetActive(true);
            
            // set là con trai
            StartCoroutine(APIRequest.instance.ApiUpdateProfileInfo(APIRequest.instance.userInfo.users[0].profile_name ,APIRequest.instance.userInfo.users[0].birthday,1, new byte[] {}, profileId, token, Callbackgender));
        }

    }

    /// <summary>
    /// Only logs the result; the toggle keeps the state it was given before the request.
    /// </summary>
    public void Callbackgender( bool b1, string s1  )
    {
        if(b1)
        {
            Debug.Log("UPDATE THANH CONG GENDER");
        }else 
        {
            Debug.Log("UPDATE KHONG THANH CONG GENDER");
        }
    }

    public void OnClickBtnDevices()
    {
        if (!Define.isVietNamVersion())
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
            LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"),
            "", "",
            PopupManager.DialogType.OkDialog, null,
            () => { }, null);
        }
        else
        {
            // A validated phone (phone_validated == 1) opens the device panel as a child of this
            // one. Otherwise a popup offers skip or verify.
            if (APIRequest.instance.userInfo.info.phone_validated == 1)
            {
                Instantiate(PanelQuanLyThietBi , gameObject.transform);
            }
            else
            {
                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
              LeanLocalization.GetTranslationText("message/manageDevices"), "",
              LeanLocalization.GetTranslationText("common/skip"), LeanLocalization.GetTranslationText("common/verify"),
              PopupManager.DialogType.YesNoDialog, null,
              () => 
              {
           
              }, () =>
              {
                  // Verify hands the current phone to PhoneValidateController through its statics,
                  // with an OTP requested directly, then loads the PhoneValidate scene on top of
                  // the current one.
                  PhoneValidateController.isLoadedAdditiveType = true;
                  PhoneValidateController.getOTPDirectly = true;
                  PhoneValidateController.phoneNumbers = APIRequest.instance.userInfo.info.phone;
                  SceneManager.LoadScene("PhoneValidate", LoadSceneMode.Additive);
              }, null);
            }
        }
    }

    void ReceivedOTP(bool res, string res2)
    {
        
    }

    public void OnClickBtnNetwork3G4G()
    {
        // Always shows the "feature unavailable" popup.
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
              LeanLocalization.GetTranslationText("feature/unavailable"), LeanLocalization.GetTranslationText("common/close"),
              "", "",
              PopupManager.DialogType.OkDialog, null,
              () => { }, null);
    }
    // Check validate data likes input for each edit panel
    #region 
    bool CheckValidInputUsername(string textInput)
    {
        // username can not be empty and must contain at least one aA-zZ, 0-9 or _ (underscore) char
        bool isValid = !String.IsNullOrEmpty(textInput) && new System.Text.RegularExpressions.Regex("[a-zA-Z0-9_]").IsMatch(textInput);
        if (isValid) return true;
        return false;
    }

    bool CheckValidInputEmail(string textInput)
    {
        // EX: "aaa-bbb.ccc.ddd@abc123.com"
        bool isValid =  new System.Text.RegularExpressions.Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,})+)$").IsMatch(textInput);
        if (isValid) return true;
        return false;
    }

    /// <summary>
    /// Checks length only, not digits: "1234567" passes and "123456" fails.
    /// </summary>
    bool CheckValidInputPhoneNubers(string numbersInput)
    {
        if (numbersInput.Length < 7 ) return false;
        return true;
    }

    /// <summary>
    /// Any text of four or more characters passes; its content is not checked.
    /// </summary>
    bool ValidateInputOTP(string otp)
    {
        if (otp.Length < 4) return false;
        return true;
    }
    #endregion

    /// <summary>
    /// Lấy dữ liệu từ Pref, nếu không có thì giá trị trả về tương ứng
    /// </summary>
    /// <param name="key"> Key để lấy dữ liệu </param>
    int GetIntPlayerPref(string key)
    {
        // A missing key returns -1.
        return PlayerPrefs.GetInt(key, -1);
    }
  
  /// <summary>
  /// Lấy dữ liệu từ Pref, nếu không có thì giá trị trả về tương ứng
  /// </summary>
  /// <param name="key"> Key để lấy dữ liệu </param>
    string GetStringPlayerPref(string key)
    {
        // A missing key returns an empty string.
        return PlayerPrefs.GetString(key, "");
    }

    #region ===== Section for update phone numbers =====
        void ShowFormUpdatePhoneNumbers()
        {
            // Prefills the input with the phone on file, or clears it, and hides any old error
            // before showing the form.
            MainInfo mainInfo = APIRequest.instance.userInfo.info;
            // Nếu phone numbers của user có 
            if(!String.IsNullOrEmpty(mainInfo.phone))
            {
                updatePhone.inputPhone.text = mainInfo.phone;
            }
            else
            {
                updatePhone.inputPhone.text = "";
            }
            updatePhone.errrorPhone.gameObject.SetActive(false);
            updatePhone.gameObject.SetActive(true);
        }

        public void BackFromUpdatePhone()
        {
            updatePhone.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the OTP step and its phone error, leaving the number form open.
        /// </summary>
        public void BackFromStep2()
        {
            updatePhone.errrorPhone.gameObject.SetActive(false);
            updatePhone.panel_2.SetActive(false);
        }

        public void ConfirmPhoneNumbers()
        {
            string numbers = updatePhone.inputPhone.text.Trim();
            if (CheckValidInputPhoneNubers(numbers))
            {
                WaitingCycle.WaitingForResponse();// Hiển thị chờ
                // The number is stored before the OTP request returns, so ResendOTP and ConfirmOTP
                // use it even if this request fails. The waiting indicator is hidden in both
                // callback branches.
                phoneNumbers = numbers;
                StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, (res, res2)=> 
                {
                    if (!res)
                    {
                        updatePhone.errrorPhone.text = res2;
                        updatePhone.errrorPhone.gameObject.SetActive(true);
                    }
                    else
                    {
                        // On success the OTP step opens with an empty code field and no error.
                        updatePhone.otp.text = "";
                        updatePhone.errorOTP.gameObject.SetActive(false);
                        updatePhone.panel_2.SetActive(true);
                        updatePhone.SetTextToPhoneNumbers(numbers);
                    }
                    WaitingCycle.HideCycle();// Ẩn chờ
                }));
            }
            else // Số điện thoại không đúng
            {
                updatePhone.errrorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
                updatePhone.errrorPhone.gameObject.SetActive(true);
            }
        }

        // gửi lại mã OTP
        public void ResendOTP()
        {
            WaitingCycle.WaitingForResponse();// Hiển thị chờ
            // Resends to the stored number and shows a message only on failure; the waiting
            // indicator is hidden either way.
            StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, (res, res2)=> 
            {
                if (!res)
                {
                    updatePhone.errorOTP.text = res2;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                }
                WaitingCycle.HideCycle();// Ẩn chờ
            }));
        }

        public void ConfirmOTP()
        {
            string otp = updatePhone.otp.text.Trim();
            if (ValidateInputOTP(otp))
            {
                WaitingCycle.WaitingForResponse();// Hiển thị chờ
                // Checks the code against the stored number. A confirmed code goes straight to
                // UpdatePhoneNumbers, and a rejected one shows the server message under the OTP
                // field.
                StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, otp, (res, res2)=> 
                {
                    if (res)
                    {
                        UpdatePhoneNumbers();
                    }
                    else
                    {
                        updatePhone.errorOTP.text = res2;
                        updatePhone.errorOTP.gameObject.SetActive(true);
                    }
                    WaitingCycle.HideCycle();// Ẩn chờ
                }));
            }
            else
            {
                updatePhone.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
                updatePhone.errorOTP.gameObject.SetActive(true);
            }
        }

        void UpdatePhoneNumbers()
        {
            int userId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
            string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
            // Action code 1 matches the phone entry of stamp. Only the phone is passed after the
            // callback.
            int actionEvent = 1;
            StartCoroutine(APIRequest.instance.ApiUpdateUserInfo(userId, token, actionEvent, MesOnUpdatePhoneNumbers, phoneNumbers));
        }
        
        void MesOnUpdatePhoneNumbers(bool res, string res1)
        {
            if (res)
            {
                // On success, refreshes and reopens the info list, then closes both phone panels.
                Debug.Log("Update user phone numbers success!");
                FillDataUserInfo();
                infoConfig.gameObject.SetActive(true);
                updatePhone.panel_2.SetActive(false);
                updatePhone.gameObject.SetActive(false);
            }
            else
            {
                // A failure with no message leaves the panel unchanged and shows nothing.
                if (!String.IsNullOrEmpty(res1))
                {
                    updatePhone.errorOTP.text = res1;
                    updatePhone.errorOTP.gameObject.SetActive(true);
                }
            }
        }
    #endregion

    #region ===== Về chúng tôi ======

    /// <summary>
    /// These handlers delegate to Define. Start hides the about-us button in review mode.
    /// </summary>
    public void OnClickRateApp() 
    {
        Define.RateApp();
    }
    

    public void OnClickChiaSeUngDung() 
    {
        Define.ShareApp(); 
    }


    public void OnClickVeChungToi() 
    {
        Define.AboutJalnenix();
    }

    public void OnClickBtnLanguage()
    {
       // Each click creates another language panel as a child of this one.
       Instantiate(panelLanguages,transform);
    }


    #endregion
}
