/*
 * Drives the parent area through the Game and EngineHost harness. Each test makes a fresh account
 * on the test server and goes Home. It then answers the parent gate by reading the three shown
 * words back into digits through the localization table and tapping those digit buttons. After
 * that it clicks UI handlers by name and checks scenes, panels, saved prefs and the server's
 * request log and state. OpenAccount chains GoHome, OpenGate, SpokenDigits and Tap, and the index
 * given to the gate decides where a correct answer leads: 0 the account, 1 the order or package
 * panel, 2 the weekly report, 10 the full-screen offer.
 */
using System;
using System.Linq;
using Lean.Localization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    /// <summary>The parent area (HomeAccount, behind the parent gate), the subscription order and the painting exit.</summary>
    public class AccountTests
    {
        /// <summary>Opens the parent gate from Home (the parent button, or a purchase entry with index 1).</summary>
        static PanelBoMe OpenGate(int index)
        {
            // The index travels through the gate handler unchanged, so the same gate ends in a
            // different place for each entry; the gate panel must exist right after the click for
            // the rest of the helper to work.
            Game.Do("click HomeManager.OnClickInfoParent " + index);
            PanelBoMe gate = Game.Find<PanelBoMe>();
            Assert.NotNull(gate);
            return gate;
        }

        /// <summary>The digits the gate spoke, read back from its three words as the parent reads them.</summary>
        static int[] SpokenDigits(PanelBoMe gate)
        {
            // Order matters: index i of this array is digit i, so a word translated from
            // number/seven maps back to 7.
            string[] words = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };
            // Each text is compared against every translated word; a text that matches none gives
            // -1 from FindIndex, which the first test rejects before tapping anything.
            return new[] { gate.TextNum_1, gate.TextNum_2, gate.TextNum_3 }
                .Select(t => Array.FindIndex(words, w => LeanLocalization.GetTranslationText("number/" + w) == t.text)).ToArray();
        }

        static void Tap(PanelBoMe gate, int digit)
        {
            // The digit's button is the child of the input object named by the digit itself ("0"
            // to "9"), and its onClick is invoked directly rather than through a pointer event;
            // stepping afterwards lets the gate take each tap before the next one.
            gate.Input.transform.Find(digit.ToString()).GetComponent<Button>().onClick.Invoke();
            EngineHost.Step();
        }

        /// <summary>From Home through the gate into HomeAccount, its panel filled in.</summary>
        static PanelAccountDetail OpenAccount(string folder, int index = 0)
        {
            // The digits are tapped in the order they were shown, which is what the gate checks.
            // The one-second run after the scene change gives the account panel time to fill in
            // before it is looked up.
            Game.GoHome(folder);
            PanelBoMe gate = OpenGate(index);
            foreach (int d in SpokenDigits(gate)) Tap(gate, d);
            Assert.True(Game.RunUntilScene("HomeAccount", 10));
            EngineHost.RunFor(1);
            PanelAccountDetail panel = Game.Find<PanelAccountDetail>();
            Assert.NotNull(panel);
            return panel;
        }

        /// <summary>The requests to that endpoint logged by the server stand-in that carry this text (e.g. userid=7).</summary>
        static int Requests(string path, string with)
        {
            // The space after the path keeps one endpoint from matching another that starts with
            // it: counting orderPackage does not pick up orderPackageStep2 lines. The with text is
            // a plain substring, so callers add a delimiter where a prefix could collide; for
            // example, userid=7; does not match userid=71.
            return Game.Server.Log.Count(line => line.StartsWith("POST /api/" + path + " ") && line.Contains(with));
        }

        [Fact]
        public void ParentGateOpensTheAccountOnlyForTheSpokenDigits()
        {
            var account = Game.NewAccount();
            Game.GoHome(account.folder);

            PanelBoMe gate = OpenGate(0);
            int[] digits = SpokenDigits(gate);
            // All three words must be recognised, or the wrong-digit step below could tap an
            // arbitrary button.
            Assert.DoesNotContain(-1, digits);
            // Only the first digit is wrong, and it wraps at ten: a shown 9 becomes a tapped 0.
            Tap(gate, (digits[0] + 1) % 10);
            Tap(gate, digits[1]);
            Tap(gate, digits[2]);
            EngineHost.RunFor(1);
            // A wrong answer closes the gate and leaves Home as the active scene, with no move to
            // the account.
            Assert.Null(Game.Find<PanelBoMe>());
            Assert.Equal("Home", SceneManager.GetActiveScene().name);

            gate = OpenGate(0);
            foreach (int d in SpokenDigits(gate)) Tap(gate, d);
            Assert.True(Game.RunUntilScene("HomeAccount", 10));
            EngineHost.RunFor(1);
            PanelAccountDetail panel = Game.Find<PanelAccountDetail>();
            // Reaching the panel is not enough; it must show this account's user id.
            Assert.Equal(account.userId.ToString(), panel.idText.text);
        }

        [Fact]
        public void LessonGateAnsweredShowsTheFullScreenOfferAndLogsItForTheUser()
        {
            var account = Game.NewAccount();
            Game.GoHome(account.folder);
            PanelBoMe gate = OpenGate(10);                                  // the gate an unfinished lesson raises
            foreach (int d in SpokenDigits(gate)) Tap(gate, d);
            EngineHost.RunFor(0.5f);
            Assert.NotNull(Game.Find<PopUpFull>());
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            // The trailing semicolon bounds the id, so exactly one log report must name this user.
            Assert.Equal(1, Requests("saveLogReport", "userid=" + account.userId + ";"));

            Game.GoHome(account.folder);   // the next start reads the download list under its own key, not the gate's answer
            Assert.DoesNotContain(Game.Log, l => l.StartsWith("JsonReaderException"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AccountPanelShowsTheVipMarksOnlyForAVipAccount(bool vip)
        {
            var account = Game.NewAccount();
            // With 30 days granted, the days line reads "30 " plus the translated VIP-days label;
            // without a grant it reads "0 " plus the label.
            if (vip) Game.Server.GrantVipDays(account.userId, 30);
            PanelAccountDetail panel = OpenAccount(account.folder);

            Assert.Equal(vip, panel.vipIconAboveAvatar.activeSelf);
            Assert.Equal(vip, panel.MGM.activeSelf);          // the member-gets-member offer: Vietnamese VIP accounts only
            Assert.True(panel.btnActiveCode.activeSelf);       // the Vietnamese build offers activation codes
            Assert.Equal((vip ? "30" : "0") + " " + LeanLocalization.GetTranslationText("user/VIPdays"), panel.daysVipText.text);
            // A positive unread count must switch the notification icon to the second sprite of
            // spriteDefaultNoti.
            Assert.True(APIRequest.instance.notifyCounter > 0);
            Assert.Same(panel.spriteDefaultNoti[1], panel.iconNoti.sprite);   // the unread-notifications badge
        }

        /// <summary>The notices (OnClickNotifyBtn) list the local reminders already delivered, not those still to come.</summary>
        [Fact]
        public void NotificationsListTheRemindersAlreadySent()
        {
            // Builds a sent-reminder record whose timeSent is offset by the given days from now:
            // -1 is yesterday, already delivered, and +1 is tomorrow, still to come.
            UserNotificationSent Sent(int id, int days) => new UserNotificationSent { id = id, title = "Start lesson 1", content = "", timeSent = DateTime.Now.AddDays(days).ToString() };
            var sent = new UserNotificationsSent { userNotificationSents = new System.Collections.Generic.List<UserNotificationSent> { Sent(200, -1), Sent(201, 1) } };
            // storeBefore saves the JSON list under the notification key before the game runs, so
            // the notices panel reads both records.
            var account = Game.NewAccount(storeBefore: () => PlayerPrefs.SetString(DataInfo.DATA_INFO_NOTIFICATION_SENT, JsonUtility.ToJson(sent)));
            OpenAccount(account.folder);
            Game.Do("click PanelAccountDetail.OnClickNotifyBtn");
            Game.Do("wait 1");
            // Every NotifyLocalController row on screen is collected by id, so the check covers
            // the whole list and not just the first row.
            int[] rows = UnityEngine.Object.FindObjectsOfType<NotifyLocalController>().Select(r => r.id).ToArray();
            Assert.Contains(200, rows);
            Assert.DoesNotContain(201, rows);
            Assert.DoesNotContain(Game.Log, l => l.Contains("NullReferenceException"));
        }

        [Fact]
        public void ActivationCodeShowsFailedSuccessAndUsedPanels()
        {
            var account = Game.NewAccount();
            OpenAccount(account.folder);
            Game.Do("click PanelAccountDetail.OnclikNhapMaKichHoat");
            ActiveCodeController popup = Game.Find<ActiveCodeController>();

            Game.Do("click ActiveCodeController.OnclickCallPhone");         // the hotline
            // The hotline button opens a tel: link, which the harness records in its log as an
            // OpenURL line.
            Assert.Contains("OpenURL: tel:+84900000000", Game.Log);

            Game.Do("click ActiveCodeController.OnClickXacNhan");           // nothing typed: refused before any request
            Assert.True(popup.activeFail.gameObject.activeSelf);
            // The empty-code refusal must happen on the client, so the server sees no activeCode
            // request for this user.
            Assert.Equal(0, Requests("activeCode", "userid=" + account.userId));
            Game.Do("click ActiveCodeController.OnClickCloasePanelKichHoatThatBai");

            Game.Do("type ActiveCodeController.activeCode NO-SUCH-CODE");
            Game.Do("click ActiveCodeController.OnClickXacNhan");
            EngineHost.RunFor(0.5f);
            Assert.True(popup.activeFail.gameObject.activeSelf);
            // An unknown code reaches the server and comes back with this message in the same fail
            // panel.
            Assert.Equal("Activation code is invalid", popup.activeFail.content.text);

            Game.Do("type ActiveCodeController.activeCode PARENT2024");
            Game.Do("click ActiveCodeController.OnClickXacNhan");
            EngineHost.RunFor(0.5f);
            Assert.True(popup.successPanel.gameObject.activeSelf);
            Assert.True(Game.Server.CodeUsed("PARENT2024"));
            // Activating the code keeps the same user id saved locally and grants no VIP days on
            // the server.
            Assert.Equal(account.userId, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(0, Game.Server.DaysVip(account.userId));

            Game.Do("click ActiveCodeController.OnClickXacNhan");           // the same code again: already used
            EngineHost.RunFor(0.5f);
            Assert.True(popup.oldCodePanel.gameObject.activeSelf);
            // A second use of the same code shows the used-code panel with its confirm button
            // enabled, and confirming hides that panel.
            Assert.True(popup.confirm.enabled);
            Game.Do("click ActiveCodeController.ConfirmUsedActiveCode");
            Assert.False(popup.oldCodePanel.gameObject.activeSelf);

            // closing the success panel: activation state 1 goes on to confirm the parent's information
            Game.Do("click ActiveCodeController.OnClickClosePanelKickHoatThanhCong");
            EngineHost.Step();
            ConfirmInfomation confirm = Game.Find<ConfirmInfomation>();
            Assert.NotNull(confirm);
            Assert.True(confirm.panel_1st.next.gameObject.activeSelf);
            Assert.Null(Game.Find<ActiveCodeController>());
        }

        [Fact]
        public void EscapeLeavesTheAccountForHomeOnlyWithNoPanelOpenOverIt()
        {
            OpenAccount(Game.NewAccount().folder);
            Game.Do("click PanelAccountDetail.OnClickShowProfile");
            // With the profile editor open, Escape must not leave the account scene; only after
            // ProfileBack closes the editor does Escape return Home.
            Game.Do("key Escape");
            EngineHost.RunFor(1);
            Assert.Equal("HomeAccount", SceneManager.GetActiveScene().name);
            Game.Do("click EditForm.ProfileBack");
            Game.Do("key Escape");
            Assert.True(Game.RunUntilScene("Home", 10));
            Assert.DoesNotContain(Game.Log, l => l.StartsWith("NullReferenceException"));
        }

        [Fact]
        public void ReportEntryOpensTheWeeklyReportOfTheProfile()
        {
            var account = Game.NewAccount();
            OpenAccount(account.folder, 2);                                 // the report entry passes index 2 through the gate
            // The opened report link carries the account's profile id and lang=vi, the default
            // language here.
            Assert.Contains(Game.Log, l => l.StartsWith("OpenURL: ") && l.Contains("weeklyReport.html?profileid=" + account.profileId + "&lang=vi"));
        }

        static JObject UserOnServer((string folder, int userId, int profileId, string token) account)
        {
            // Reads the server's current view of the account through validateToken: users holds
            // the profiles and info holds the parent's details, which later tests compare against
            // what the UI saved.
            return Game.Post("validateToken", ("userid", account.userId.ToString()), ("token", account.token));
        }

        [Fact]
        public void SavedProfileNameIsWhatTheNextProfileCallReturns()
        {
            var account = Game.NewAccount();
            OpenAccount(account.folder);
            Game.Do("click PanelAccountDetail.OnClickShowProfile");
            Game.Do("click EditForm.EditCurrentProfile");
            // The name is typed with surrounding spaces and must be saved as "Bong", so the spaces
            // are trimmed on save.
            Game.Do("type EditProfileForm.nameProfileText  Bong  ");
            // Typed as day, month, year (05 06 2017), the birthday is stored on the server as
            // 2017-06-05.
            Game.Do("type EditProfileForm.birthdayText 05062017");
            Game.Do("click EditProfileForm.SetValueGenderOnClick 1");
            Game.Do("click EditForm.SaveProfile");
            EngineHost.RunFor(0.5f);

            JToken profile = UserOnServer(account)["users"][0];
            Assert.Equal("Bong", (string)profile["profile_name"]);
            Assert.Equal("2017-06-05", (string)profile["birthday"]);
            Assert.Equal(1, (int)profile["gender"]);
            EditForm form = Game.Find<EditForm>();
            Assert.False(form.editProfile.gameObject.activeSelf);          // saved: the editor closes
            Assert.Equal("Bong", form.showListProfile.card.nameText.text);  // and the card shows the new name
        }

        [Fact]
        public void UserSettingsSaveTheNameRefuseABadEmailAndChangeThePhoneWithItsCode()
        {
            var account = Game.NewAccount();
            // A phone number unique to the account: "09" plus the user id padded to eight digits,
            // so user 7 gives 0900000007.
            string phone = "09" + account.userId.ToString("D8");
            OpenAccount(account.folder);
            Game.Do("click PanelAccountDetail.OnClickUserConfig");

            Game.Do("click UserConfigForm.EditInfo 0");
            Game.Do("type EditUserInfoForm.inputResult Parent Two");
            Game.Do("click UserConfigForm.AcceptInfoUser");
            EngineHost.RunFor(0.5f);
            // Editing field 0 saves the full name on the server.
            Assert.Equal("Parent Two", (string)UserOnServer(account)["info"]["full_name"]);

            Game.Do("click UserConfigForm.EditInfo 3");
            Game.Do("type EditUserInfoForm.inputResult not an email");
            Game.Do("click UserConfigForm.AcceptInfoUser");
            EditUserInfoForm edit = Game.Find<EditUserInfoForm>();
            Assert.True(edit.errorText.gameObject.activeSelf);
            // Field 3 is the email; the bad address is refused by the form, so no update request
            // carries it.
            Assert.Equal(0, Requests("updateUserInfo", "email=not an email"));
            Game.Do("click UserConfigForm.BackFromEditInfo");

            Game.Do("click UserConfigForm.EditInfo 1");                     // phone: asks for a code first
            Game.Do("type PhoneNumbersController.inputPhone " + phone);
            Game.Do("click UserConfigForm.ConfirmPhoneNumbers");
            EngineHost.RunFor(0.5f);
            PhoneNumbersController update = Game.Find<PhoneNumbersController>();
            Assert.True(update.panel_2.activeSelf);
            string otp = Game.Server.LastOtp(phone);
            // The wrong code only has to differ from the real one: "1111" when the server's code
            // is "0000", otherwise "0000".
            Game.Do("type PhoneNumbersController.otp " + (otp == "0000" ? "1111" : "0000"));   // a wrong code first
            Game.Do("click UserConfigForm.ConfirmOTP");
            EngineHost.RunFor(0.5f);
            Assert.True(update.errorOTP.gameObject.activeSelf);
            // After the wrong code the server's phone is still empty; only the right code stores
            // the number.
            Assert.Equal("", (string)UserOnServer(account)["info"]["phone"]);
            Game.Do("type PhoneNumbersController.otp " + otp);
            Game.Do("click UserConfigForm.ConfirmOTP");
            EngineHost.RunFor(0.5f);
            Assert.Equal(phone, (string)UserOnServer(account)["info"]["phone"]);
            Assert.False(update.gameObject.activeSelf);
            // After the right code the editor closes and row 1 of the info list shows the new
            // number.
            Assert.Equal(phone, Game.Find<UserInfoConfig>().listInfo[1].text);
        }

        [Fact]
        public void DeletedDeviceIsGoneFromTheNextList()
        {
            // The account is created from a first device id; the calls below attach a phone to it
            // and then log in by that phone from a second device, so the server lists two devices.
            var account = Game.NewAccount("account-first-device");
            string phone = "08" + account.userId.ToString("D8");
            Game.Post("getOtp", ("phone", phone));
            Game.Post("checkOtp", ("phone", phone), ("otp", Game.Server.LastOtp(phone)));
            Game.Post("updateUserPhone", ("userid", account.userId.ToString()), ("token", account.token), ("phone", phone));
            Game.Post("loginByPhone", ("phone", phone), ("deviceid", "account-second-device"));
            OpenAccount(account.folder);

            Game.Do("click PanelAccountDetail.OnClickUserConfig");
            Game.Do("click UserConfigForm.OnClickBtnDevices");
            EngineHost.RunFor(0.5f);
            Device[] rows = UnityEngine.Object.FindObjectsOfType<Device>();
            // Both ids must appear, compared after sorting so the rows' order on screen does not
            // matter.
            Assert.Equal(new[] { "account-first-device", "account-second-device" }, rows.Select(r => r.deviceID).OrderBy(d => d));
            Device second = rows.Single(r => r.deviceID == "account-second-device");
            second.OnClickDeleteDevice();
            Game.Do("click PopupManager.DismissDialog false");                // the dialog's "yes" is its second button
            EngineHost.RunFor(0.5f);

            Assert.Single(UnityEngine.Object.FindObjectsOfType<Device>());
            JObject list = Game.Post("getListDevice", ("userId", account.userId.ToString()), ("token", account.token));
            // The deletion must reach the server: a fresh getListDevice call returns only the
            // first device.
            Assert.Equal(new[] { "account-first-device" }, list["devices"].Select(d => (string)d["device_id"]));
        }

        [Fact]
        public void SettingsSwitchSubtitlesGenderAndLanguage()
        {
            var account = Game.NewAccount();
            // Five VIP days make the member-gets-member offer visible, so the language switch
            // below can be seen hiding it.
            Game.Server.GrantVipDays(account.userId, 5);
            PanelAccountDetail panel = OpenAccount(account.folder);
            Assert.True(panel.MGM.activeSelf);
            Game.Do("click PanelAccountDetail.OnClickUserConfig");
            UserConfigForm settings = Game.Find<UserConfigForm>();

            Game.Do("click UserConfigForm.OnClickBtnPhuDe");                  // subtitles on
            // Subtitles are stored as the string "1" under Sub_UnSub, and the toggle's first child
            // shows the on state.
            Assert.Equal("1", PlayerPrefs.GetString("Sub_UnSub", ""));
            Assert.True(settings.OnOffPhuDe.transform.GetChild(0).gameObject.activeSelf);

            // Whichever state the first child of GioiTinh shows, the server's gender must end at
            // the other value: 0 when that child was active, 1 otherwise.
            bool boy = settings.GioiTinh.transform.GetChild(0).gameObject.activeSelf;
            Game.Do("click UserConfigForm.OnClickButonGioiTinh");             // the child's gender flips, on the server too
            EngineHost.RunFor(0.5f);
            Assert.Equal(boy ? 0 : 1, (int)UserOnServer(account)["users"][0]["gender"]);

            Game.Do("click UserConfigForm.OnClickBtnLanguage");
            // Picking a language only selects it; SetLanguageByString applies it, stores it in
            // FileBasedPrefs and closes the picker.
            Game.Do("click LanguagesController.SetCurrentLanguage English");
            Game.Do("click LanguagesController.SetLanguageByString");
            Assert.Equal("English", LeanLocalization.CurrentLanguage);
            Assert.Equal("English", FileBasedPrefs.GetString(DataInfo.KEY_SET_LANGUAGE_DONE, ""));
            Assert.False(panel.MGM.activeSelf);                               // the offer is Vietnamese only
            Assert.Null(Game.Find<LanguagesController>());
            Assert.Equal("0", PlayerPrefs.GetString("Sub_UnSub", ""));       // a new language turns subtitles off
            Assert.False(settings.OnOffPhuDe.transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void LogOutClearsTheSavedKeysAndOpensFirstScene()
        {
            var account = Game.NewAccount();
            OpenAccount(account.folder);
            Game.Do("click PanelAccountDetail.OnClickUserConfig");
            Game.Do("click UserConfigForm.OnClickBtnLogOut");
            // True confirms the logout dialog; the game then returns to FirstScene.
            Game.Do("click PopupManager.DismissDialog true");
            Assert.True(Game.RunUntilScene("FirstScene", 10));
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_USER_ID));
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_PROFILE_ID));
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));
            // Logging out removes the user, profile and token keys and clears the cached user
            // info.
            Assert.Null(APIRequest.instance.userInfo);
        }

        [Fact]
        public void SubscriptionOrderIsSentButLeavesTheAccountFree()
        {
            var account = Game.NewAccount();
            string user = "userid=" + account.userId;
            OpenAccount(account.folder, 1);                                 // a purchase entry: the order panel opens at once
            Assert.NotNull(Game.Find<RegisterPanelCtrl>());
            Game.Do("click RegisterPanelCtrl.OnShowRegisterPopup bottom");
            RegisterPopupCtrl form = Game.Find<RegisterPopupCtrl>();
            EngineHost.RunFor(0.2f);

            Game.Do("click RegisterPopupCtrl.OnRegister");                  // empty form: refused before any request
            // Each of the three children of the error text marks one empty field, and all three
            // are shown.
            Assert.True(form.mErrorText.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(form.mErrorText.transform.GetChild(1).gameObject.activeSelf);
            Assert.True(form.mErrorText.transform.GetChild(2).gameObject.activeSelf);
            Assert.Equal(0, Requests("orderPackage", user));

            Game.Do("type RegisterPopupCtrl.mInputName Parent Three");
            Game.Do("type RegisterPopupCtrl.mInputPhone 12");               // malformed: the server refuses it, nothing is recorded
            Game.Do("type RegisterPopupCtrl.mInputAddress 1 Main Street");
            Game.Do("click RegisterPopupCtrl.OnRegister");
            EngineHost.RunFor(0.5f);
            // The malformed phone still sends one order request; the server rejects it, records no
            // order, and the game shows its OK dialog.
            Assert.Equal(1, Requests("orderPackage", user));
            Assert.Equal(0, Game.Server.OrderCount(account.userId));
            Assert.True(PopupManager.Instance.okDialogObject.activeSelf);
            Game.Do("click PopupManager.DismissDialog true");

            // Only the phone is retyped; the name and address typed earlier stay in the form and
            // must reach the request.
            Game.Do("type RegisterPopupCtrl.mInputPhone 0911222333");
            Game.Do("click RegisterPopupCtrl.OnRegister");
            EngineHost.RunFor(0.5f);
            Assert.Equal(1, Game.Server.OrderCount(account.userId));
            Assert.Contains(Game.Server.Log, l => l.StartsWith("POST /api/orderPackage ") && l.Contains(user)
                && l.Contains("name=Parent Three") && l.Contains("phone=0911222333") && l.Contains("address=1 Main Street"));
            // A recorded order changes nothing about VIP: the server has no days, the cached
            // package has none, and the game does not treat the user as VIP.
            Assert.Equal(0, Game.Server.DaysVip(account.userId));
            Assert.Equal(0, APIRequest.instance.buyPackage.days_vip);
            Assert.False(Define.isUserVip());

            // the follow-up form: a parent, born 1985
            MHBLForm2Controller form2 = Game.Find<MHBLForm2Controller>();
            Assert.NotNull(form2);
            Game.Do("click MHBLForm2Controller.ChooseParent");
            // The year is entered one digit at a time, and the short wait lets the form take the
            // last digit before ConfirmAge.
            foreach (int d in new[] { 1, 9, 8, 5 }) Game.Do("click MHBLForm2Controller.ChooseNumber " + d);
            EngineHost.RunFor(0.6f);
            Game.Do("click MHBLForm2Controller.ConfirmAge");
            EngineHost.RunFor(0.5f);
            // The second step posts the birth year and still grants no VIP days; it then replaces
            // form 2 with form 3.
            Assert.Contains(Game.Server.Log, l => l.StartsWith("POST /api/orderPackageStep2 ") && l.Contains(user) && l.Contains("parentBirthday=1985"));
            Assert.Equal(0, Game.Server.DaysVip(account.userId));
            Assert.Null(Game.Find<MHBLForm2Controller>());
            Assert.NotNull(Game.Find<MHBLForm3Controller>());                 // then the bank-transfer details
            Game.Do("click MHBLForm3Controller.OnCloseForm3");
            EngineHost.Step();
            Assert.Null(Game.Find<MHBLForm3Controller>());
        }

        [Fact]
        public void EnglishParentAreaShowsTheAccountAndItsPackagePanelSendsTheChosenOrderUnpaid()
        {
            // The language is stored as English before the game starts, so the parent area opens
            // in English from the first screen.
            var account = Game.NewAccount(storeBefore: () => FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE, "English"));
            PanelAccountDetail panel = OpenAccount(account.folder, 1);     // a purchase entry: English opens the package panel
            Assert.Equal(LeanLocalization.GetTranslationText("settings/parentsName"), panel.nameText.text);
            Assert.Equal(account.userId.ToString(), panel.idText.text);
            Assert.Equal("0 " + LeanLocalization.GetTranslationText("user/VIPdays"), panel.daysVipText.text);
            PanelThanhToan packages = Game.Find<PanelThanhToan>();
            Assert.NotNull(packages);

            GoiCuoc[] rows = UnityEngine.Object.FindObjectsOfType<GoiCuoc>();
            // Exactly two packages are listed, ids 1 and 2, and id 2 is titled "One year".
            Assert.Equal(new[] { 1, 2 }, rows.Select(r => r.packageId).OrderBy(i => i));
            Assert.Equal("One year", rows.Single(r => r.packageId == 2).Title.text);
            Assert.Equal(2, packages.mPackageId);                              // the yearly plan is chosen first
            rows.Single(r => r.packageId == 1).btnGoiCuoc.onClick.Invoke();
            Assert.Equal(1, packages.mPackageId);

            Game.Do("click PanelThanhToan.OnClickPhuongThucThanhToan 1");     // cash on delivery: the form
            Assert.True(packages.Step3.activeSelf);
            Game.Do("click PanelThanhToan.OnClickXacNhanStep3");
            // The step-3 check refuses an empty name before any request, and its message is the
            // Vietnamese text even with English selected.
            Assert.Equal("Vui lòng nhập họ tên", packages.textErrorStep3.text);
            Assert.Equal(0, Requests("orderPackage", "userid=" + account.userId));
            Game.Do("type PanelThanhToan.inputDangNhap Parent Four");
            Game.Do("type PanelThanhToan.inputSoDienThoai 0911000444");
            Game.Do("type PanelThanhToan.inputDiaChi 4 River Street");
            Game.Do("click PanelThanhToan.OnClickXacNhanStep3");
            EngineHost.RunFor(0.5f);
            // The request names the package that was clicked (1) and the payment method chosen
            // (type=1), then the user.
            Assert.Equal(1, Requests("orderPackage", "packageid=1; type=1; userid=" + account.userId));
            Assert.Equal(1, Game.Server.OrderCount(account.userId));
            Assert.Equal(0, Game.Server.DaysVip(account.userId));
            Assert.False(Define.isUserVip());
            // After sending, the order is recorded without VIP days and the confirm button is
            // still usable.
            Assert.True(packages.btnXacNhan.interactable);

            Game.Do("click PanelThanhToan.OnClickBackStep 0");               // back: the panel closes, the parent area stays
            EngineHost.Step();
            // Back with 0 closes the package panel only; the parent area stays the active scene.
            Assert.Null(Game.Find<PanelThanhToan>());
            Assert.Equal("HomeAccount", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(Game.Log, l => l.StartsWith("NullReferenceException"));
        }

        [Fact]
        public void LeavingTheOrderPanelAsksOnceThenReturnsToTheSceneOfEntry()
        {
            var account = Game.NewAccount();
            OpenAccount(account.folder, 1);
            RegisterPanelCtrl panel = Game.Find<RegisterPanelCtrl>();
            Game.Do("click RegisterPanelCtrl.OnQuit");                      // first quit: the keep-user reminder
            Assert.True(panel.mKeepUserPopup.activeSelf);
            Assert.Equal("HomeAccount", SceneManager.GetActiveScene().name);
            Game.Do("click KeepUserPopupCtrl.ContinueProcess");
            // Continuing hides the reminder and keeps the order panel open; the next quit no
            // longer asks.
            Assert.False(panel.mKeepUserPopup.activeSelf);
            Game.Do("click RegisterPanelCtrl.OnQuit");                      // second quit leaves (entered from Home)
            Assert.True(Game.RunUntilScene("Home", 10));

            // the account's own back button, entered from the maths scene, goes back there
            OpenAccount(account.folder);
            DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.MATH;   // as MathPopup sets it
            Game.Do("click PanelAccountDetail.BackToHome");
            Assert.True(Game.RunUntilScene("Math", 10));
            // Returning to the maths scene also resets the entry channel to NONE.
            Assert.Equal(CHANNEL_TO_MHBL_FROM_SCENE.NONE, DataManager.Instance.jalnenixState.channelMHBLFromAnother);
        }

        [Fact]
        public void PaintingExitSavesThePaintingAndReturnsToThePreviousScene()
        {
            Game.GoHome(Game.NewAccount().folder);
            // The painting fragment has no scene that the game loads: its objects, as such a scene would hold them.
            var paint = new GameObject("MobilePaint").AddComponent<unitycoder_MobilePaint.MobilePaint>();
            paint.paintColor = Color.red;
            var effects = new GameObject("Effects", typeof(AudioSource)).AddComponent<EffectsSpawner>();
            // The effect prefab and the audio source are private fields of EffectsSpawner, so they
            // are set by reflection as a scene would have filled them.
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(EffectsSpawner).GetField("mouseUpVFXPrefab", flags).SetValue(effects, EngineHost.CreatePrefab("MouseUpVFX", typeof(ParticleSystem)));
            typeof(EffectsSpawner).GetField("audioSource", flags).SetValue(effects, effects.GetComponent<AudioSource>());
            var exit = new GameObject("ExitButton").AddComponent<ExitButton>();
            exit.savePath = Application.persistentDataPath + "/painting.png";
            exit.previousSceneName = "Home";
            // Steps the engine once so the new objects are live before the clicks below.
            EngineHost.Step();

            Game.Do("click EffectsSpawner.PlayMouseUpEffects");               // a stroke ends: the effect takes the paint colour
            ParticleSystem particle = GameObject.Find("MouseUpVFX(Clone)").GetComponent<ParticleSystem>();
            Assert.True(particle.gameObject.activeSelf);
            // The spawned effect is active and takes the brush colour set above, red.
            Assert.Equal(Color.red, particle.startColor);

            Game.Do("click ExitButton.Exit");
            // Exiting first saves the painting to savePath, as the logged line shows, and then
            // loads the previous scene, Home; the exit button does not survive that scene change.
            Assert.Contains("MobilePaint: progress saved to " + exit.savePath, Game.Log);
            Assert.True(Game.RunUntilScene("Home", 10));
            Assert.Null(Game.Find<ExitButton>());
        }
    }
}
