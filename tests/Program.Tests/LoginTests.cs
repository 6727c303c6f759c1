/*
 * Drives the app's sign-up and login screens end to end: each test starts the game from a prepared
 * data folder, then moves it with scripted commands (click, type, press, wait). It checks the
 * results in three places: PlayerPrefs, the active scene, and Game.Server's request log and state.
 * Many checks count log lines for an endpoint before and after an action, so an unchanged count
 * proves the app refused the input itself without sending a request. The tests share the static
 * random generator, PlayerPrefs, and the static flags of PhoneValidateController, which
 * OpenPhoneValidate and the additive test set explicitly before loading that scene.
 */
using System;
using System.Linq;
using Lean.Localization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    /// <summary>FirstScene's sign-up and logins, the phone check by code, and the PC login screens.</summary>
    public class LoginTests
    {
        /// <summary>
        /// One generator feeds both the new phone numbers and the email address in
        /// EmailSignUpAndLogin.
        /// </summary>
        static readonly System.Random random = new System.Random();

        /// <summary>A phone number no account holds yet.</summary>
        static string NewPhone() { return "09" + random.Next(10000000, 99999999); }

        /// <summary>A fresh start up to FirstScene, its onboarding chosen (0.1 s) and the Remote Config read (0.5 s).</summary>
        static RegisterLoginController StartAtFirstScene(Action storeBefore = null, string ageCategory = null)
        {
            // With no action the game gets an empty data folder; otherwise the action writes the
            // stored values first, so the start sees them as saved state.
            Game.Start(storeBefore == null ? Game.NewDataFolder() : Game.DataFolderWith(storeBefore));
            // Set before the run to FirstScene, so the value is already in place when the scene
            // reads Remote Config; null leaves the value untouched.
            if (ageCategory != null) Firebase.RemoteConfig.FirebaseRemoteConfig.SetValueForTest("AgeCategory", ageCategory);
            Assert.True(Game.RunUntilScene("FirstScene"));
            // One second covers both of the scene's delays before the controller is returned to
            // the test.
            Game.Do("wait 1");
            return Game.Find<RegisterLoginController>();
        }

        /// <summary>An account made on the server stand-in, with that phone attached: (user id, token).</summary>
        static (int id, string token) AccountWithPhone(string phone)
        {
            // The JSON gives the new user id at info.id and its first token at
            // access_token[0].token.
            JObject made = Game.Post("createNewUser", ("deviceid", "login-tests"));
            int id = (int)made["info"]["id"];
            string token = (string)made["access_token"][0]["token"];
            // Attaching the phone answers with a new token, and that token is the one returned,
            // not the one from account creation.
            JObject attached = Game.Post("checkPhoneV2", ("userid", id.ToString()), ("token", token), ("phone", phone));
            return (id, (string)attached["access_token"][0]["token"]);
        }

        /// <summary>
        /// Uses activeInHierarchy, so a form counts as shown only when its parents are active too.
        /// </summary>
        static bool Active(Component c) { return c.gameObject.activeInHierarchy; }

        /// <summary>
        /// Expected error texts come from the localization table, so the assertions hold in
        /// whichever language is loaded.
        /// </summary>
        static string Text(string key) { return LeanLocalization.GetTranslationText(key); }

        /// <summary>
        /// The trailing space makes the match exact: "login" matches "/api/login " but not
        /// "/api/loginByEmailPassword".
        /// </summary>
        static int RequestsTo(string path) { return System.Linq.Enumerable.Count(Game.Server.Log, line => line.Contains("/api/" + path + " ")); }

        /// <summary>The stored user id, the profile id of that account and a token the server stand-in accepts for it.</summary>
        static void AssertSignedInAs(int userId)
        {
            // -1 as the default tells a missing key apart from any real id.
            Assert.Equal(userId, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(Game.Server.ProfileOf(userId), PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            // The stored token is sent back to Game.Server; resultCode 1 means the server accepts
            // it for that user.
            JObject check = Game.Post("validateToken", ("userid", userId.ToString()), ("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "")));
            Assert.Equal(1, (int)check["resultCode"]);
        }

        /// <summary>
        /// Signed out means no stored user id, an empty token, and still being on FirstScene.
        /// </summary>
        static void AssertSignedOut()
        {
            Assert.Equal(-1, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal("", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""));
            Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);
        }

        // ---------------- trial sign-up ----------------

        [Fact]
        public void TrialSignUpWithANewPhoneGoesHomeAndAgainAtTheNextStart()
        {
            // The state file sits in a fresh data folder, so this run's server begins with no
            // saved state.
            string state = System.IO.Path.Combine(Game.NewDataFolder(), PlayerStandIn.PlayerMain.StateFile);
            // From here the server keeps its state in that file, so a later restart from the same
            // file remembers this run's accounts and tokens.
            Game.RestartServer(state);
            RegisterLoginController controller = StartAtFirstScene();
            // The game's current data folder is captured so the second start below reuses the
            // prefs saved by this run.
            string folder = Application.persistentDataPath;
            Assert.True(Active(controller.form.onBoarding));
            // ToList snapshots the reminders scheduled before sign-up; the loop below checks each
            // one against the log after Home has run.
            var reminders = CasePushNotificationCtrls.instance.userNotificationAllSent.userNotificationSents.ToList();
            // Seven reminders are scheduled while the user has not signed up.
            Assert.Equal(7, reminders.Count);                                // a week of evening reminders until sign-up
            Game.Do("click RegisterLoginController.ShowRegister");
            Assert.True(EngineHost.RunUntil(() => Active(controller.form.profile), 10));
            // ShowRegister creates a trial account and stores its id before the phone is asked
            // for; the same id must still be signed in after the phone step.
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            Assert.True(userId > 0);

            string phone = NewPhone();
            Game.Do("type PhoneForm.inputPhone " + phone);
            Game.Do("click RegisterLoginController.GetPhoneNumbers");
            Assert.True(Game.RunUntilScene("Home", 10));
            AssertSignedInAs(userId);
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/checkPhoneV2") && line.Contains("phone=" + phone));
            // Home cancels each one not yet due, by the id it was stored under
            Assert.True(EngineHost.RunUntil(() => Game.Log.Any(l => l.StartsWith("[Notifications] cancelled ")), 10));
            // Every snapshotted reminder must appear as scheduled under its id; only those whose
            // time is still ahead must also appear as cancelled.
            foreach (var r in reminders)
            {
                Assert.Contains(Game.Log, l => l.StartsWith("[Notifications] scheduled " + r.id + " "));
                // DateTime.Parse reads timeSent with the current culture and compares it with
                // local time, so reminders already past are not expected to be cancelled.
                if (DateTime.Parse(r.timeSent) > DateTime.Now) Assert.Contains("[Notifications] cancelled " + r.id, Game.Log);
            }
            // the next run: a new server from the saved state takes the saved token
            Game.RestartServer(state);
            // A start from the same folder with the restored server has to reach Home directly,
            // using only the saved token.
            Game.GoHome(folder);
            // Going back to a server without a state file keeps later tests from reading or
            // writing this file.
            Game.RestartServer(null);
        }

        /// <summary>
        /// Both cases are refused before any request: an empty field, and a six-digit number.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("090123")]
        public void TrialSignUpRefusesAShortPhoneBeforeAnyRequest(string phone)
        {
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowRegister");
            Assert.True(EngineHost.RunUntil(() => Active(controller.form.profile), 10));
            // Counting before typing lets the check below prove that no checkPhoneV2 request was
            // sent.
            int checks = RequestsTo("checkPhoneV2");
            Game.Do("type PhoneForm.inputPhone " + phone);
            Game.Do("click RegisterLoginController.GetPhoneNumbers");
            Game.Do("wait 1");
            Assert.Equal(checks, RequestsTo("checkPhoneV2"));
            // The error label under the phone field shows the localized message, and the scene
            // does not change.
            Assert.True(Active(controller.form.profile.phone.errorPhone));
            Assert.Equal(Text("message/incorrectPhoneNumber"), controller.form.profile.phone.errorPhone.text);
            Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TrialSignUpWithAKnownPhoneVerifiesItByCode()
        {
            // The phone is attached to another account before the app starts, so the trial sign-up
            // meets a number the server already knows.
            string phone = NewPhone();
            (int owner, _) = AccountWithPhone(phone);
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowRegister");
            Assert.True(EngineHost.RunUntil(() => Active(controller.form.profile), 10));
            Game.Do("type PhoneForm.inputPhone " + phone);
            Game.Do("click RegisterLoginController.GetPhoneNumbers");
            Game.Do("wait 0.5");
            // the dialog "this number is known": skip or verify (its second button)
            Assert.True(Game.Find<PopupManager>().yesNoDialogObject.activeSelf);
            // Passing false picks the dialog's second button, which leads to the code step (step2)
            // of the phone form.
            Game.Do("click PopupManager.DismissDialog false");
            PhoneForm form = controller.form.profile.phone;
            Assert.True(EngineHost.RunUntil(() => form.step2.activeSelf, 10));

            // Three digits fail the local length check; no wait follows, because the localized
            // error is set in the same click.
            Game.Do("type PhoneForm.inputOTP 000");
            Game.Do("click RegisterLoginController.AuthenticatePhoneNumbers");
            Assert.Equal(Text("message/incorrectOTP"), form.errorOTP.text);
            // LastOtp reads the code Game.Server last issued for this phone; the test then types a
            // different six-digit code, so it is wrong whatever the real code is.
            string otp = Game.Server.LastOtp(phone);
            Game.Do("type PhoneForm.inputOTP " + (otp == "111111" ? "222222" : "111111"));
            Game.Do("click RegisterLoginController.AuthenticatePhoneNumbers");
            Game.Do("wait 0.5");
            // This message comes from the server, which shows the wrong code was sent and
            // rejected.
            Assert.Equal("OTP is incorrect", form.errorOTP.text);
            Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);

            Game.Do("type PhoneForm.inputOTP " + otp);
            Game.Do("click RegisterLoginController.AuthenticatePhoneNumbers");
            Assert.True(Game.RunUntilScene("Home", 10));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/updateUserPhone") && line.Contains("phone=" + phone));
            // After verification the session belongs to the account that already owned the number,
            // not to the trial account.
            AssertSignedInAs(owner);   // the verified number's own account
        }

        [Fact]
        public void AgeStepWhenRemoteConfigSaysOn()
        {
            // The Remote Config value "on" turns on the age step, and the controller shows it
            // through isAgeCategory.
            RegisterLoginController controller = StartAtFirstScene(ageCategory: "on");
            Assert.True(controller.isAgeCategory);
            Game.Do("click RegisterLoginController.ShowRegister");
            Assert.True(EngineHost.RunUntil(() => Active(controller.form.profile), 10));
            // The trial profile id is saved now so the log check below can match it against the
            // update request.
            int profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1);
            string phone = NewPhone();
            Game.Do("type PhoneForm.inputPhone " + phone);
            Game.Do("click RegisterLoginController.GetPhoneNumbers");
            // With the age step on, the phone step leads to the Age panel instead of Home, and the
            // Phone panel hides.
            Assert.True(EngineHost.RunUntil(() => controller.profileForm.Age.activeSelf, 10));
            Assert.False(controller.profileForm.Phone.activeSelf);
            Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);

            // Picking 5 is saved as the string "5" and sent together with the phone in one
            // update/phoneAge request.
            Game.Do("click AgeCategoryController.SelectAge 5");
            Assert.True(Game.RunUntilScene("Home", 10));
            Assert.Equal("5", PlayerPrefs.GetString(DataInfo.YEAR_OF_USER, ""));
            // The log line is lower-cased so the age field matches whatever case it is written in;
            // the semicolons make sure exactly 5 is matched, not a longer number.
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/update/phoneAge") && line.Contains("profileid=" + profileId)
                && line.Contains("phone=" + phone) && line.ToLowerInvariant().Contains("; age=5;"));

            // any value other than exactly "on" leaves the step out
            controller = StartAtFirstScene(ageCategory: "On");
            Assert.False(controller.isAgeCategory);
        }

        [Fact]
        public void OfflineUserNameJoinsTheTrialAccount()
        {
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowRegister");
            Assert.True(EngineHost.RunUntil(() => Active(controller.form.profile), 10));
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            // The offline username form belongs to the phone step of the trial profile form.
            OfflineInputUserNameAndPassword offline = controller.form.profile.phone.formInputUserPass;
            Game.Do("press BtnOfflineUser");   // its button in the phone step
            Assert.True(Active(offline));

            // A password of only a space is refused locally with the localized message.
            Game.Do("type OfflineInputUserNameAndPassword.username kid" + userId);
            Game.Do("type OfflineInputUserNameAndPassword.password  ");
            Game.Do("click RegisterLoginController.LoginOfflineUser");
            Assert.Equal(Text("message/incorrectUsernamePassword"), offline.errror.text);

            // An existing username gets the server's own error text, shown after the wait.
            Game.Do("type OfflineInputUserNameAndPassword.username parent01");
            Game.Do("type OfflineInputUserNameAndPassword.password pw");
            Game.Do("click RegisterLoginController.LoginOfflineUser");
            Game.Do("wait 0.5");
            Assert.Equal("Username already exists", offline.errror.text);

            // The name is typed with a space, yet the later server login works without it, so the
            // space is removed before the account is created.
            Game.Do("type OfflineInputUserNameAndPassword.username kid " + userId);
            Game.Do("type OfflineInputUserNameAndPassword.password pw" + userId);
            Game.Do("click RegisterLoginController.LoginOfflineUser");
            Assert.True(Game.RunUntilScene("Home", 10));
            // A direct login with the same name and password returns the trial user's id, so the
            // offline credentials were attached to the trial account.
            JObject login = Game.Post("login", ("username", "kid" + userId), ("password", "pw" + userId));
            Assert.Equal(userId, (int)login["info"]["id"]);
        }

        // ---------------- logins ----------------

        [Fact]
        public void LoginByUserNameAndPassword()
        {
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowLogin");
            Assert.True(Active(controller.form.login));
            // The argument 0 selects the first login type, username and password.
            Game.Do("click RegisterLoginController.ShowLoginType_1 0");
            UserNameAndPasswordController type1 = controller.form.login.type_1;
            Assert.True(Active(type1));

            // With no password typed, the local check fails and the request count for /api/login
            // stays the same.
            int logins = RequestsTo("login");
            Game.Do("type UserNameAndPasswordController.username parent01");
            Game.Do("click RegisterLoginController.LoginByUserNameAndPassword");
            Assert.Equal(Text("message/incorrectUsernamePassword"), type1.errror.text);
            Assert.Equal(logins, RequestsTo("login"));

            // A wrong password reaches the server, which answers with its own text; the user stays
            // signed out.
            Game.Do("type UserNameAndPasswordController.password wrong");
            Game.Do("click RegisterLoginController.LoginByUserNameAndPassword");
            Game.Do("wait 0.5");
            Assert.True(Active(type1.errror));
            Assert.Equal("Wrong username or password", type1.errror.text);
            AssertSignedOut();

            Game.Do("type UserNameAndPasswordController.username parent 01");   // spaces are dropped from the name
            // The password is typed with spaces around it and still signs in, so the surrounding
            // spaces are trimmed as well.
            Game.Do("type UserNameAndPasswordController.password  secret01 ");
            Game.Do("click RegisterLoginController.LoginByUserNameAndPassword");
            Assert.True(Game.RunUntilScene("Home", 10));
            // User 1 is the account that Game.Server holds for this username.
            AssertSignedInAs(1);
        }

        [Fact]
        public void PartnerAccountCompletesItsProfileAtFirstLogin()
        {
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowLogin");
            Game.Do("click RegisterLoginController.ShowLoginType_1 0");
            Game.Do("type UserNameAndPasswordController.username partner01");
            Game.Do("type UserNameAndPasswordController.password secret02");
            Game.Do("click RegisterLoginController.LoginByUserNameAndPassword");
            // A partner login opens the profile completion panel instead of Home.
            UpdateProfileOffline panel = controller.form.login.type_1.panelUpdateProfileOffline;
            Assert.True(EngineHost.RunUntil(() => Active(panel), 10));
            Assert.Equal("FirstScene", SceneManager.GetActiveScene().name);
            Assert.Equal(-1, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));   // only the partner's token is kept
            // The create button stays disabled until the fields below are filled.
            Assert.False(panel.createProfile.interactable);

            Game.Do("type UpdateProfileOffline.fullName Minh Anh");
            Game.Do("type UpdateProfileOffline.inputPhone 12345");
            // Five digits show the phone error right away as they are typed.
            Assert.True(Active(panel.errorPhone));   // too short
            // The grade combo box is set directly through its Text property rather than by a
            // click.
            panel.gradeNum.Text = "3";                // the grade picked in the combo box
            // The button becomes usable once the name and grade are set, while the phone error
            // still shows, so usability does not depend on the phone check.
            Assert.True(panel.createProfile.interactable);
            string phone = NewPhone();
            Game.Do("type UpdateProfileOffline.inputPhone " + phone);
            Game.Do("click RegisterLoginController.LoginFrom_SollabexTHService");
            Assert.True(Game.RunUntilScene("Home", 10));
            // The completed partner account signs in as user 2 on Game.Server.
            AssertSignedInAs(2);
            // The partner service's createAccount request carries the name, the grade as
            // class_name, and the phone.
            Assert.Contains(Game.Server.Log, line => line.Contains("offlineChannel/createAccount") && line.Contains("full_name=Minh Anh")
                && line.Contains("class_name=3") && line.Contains("phone=" + phone));
        }

        [Fact]
        public void LoginByPhoneAndCode()
        {
            string phone = NewPhone();
            (int owner, _) = AccountWithPhone(phone);
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowLogin");
            // The argument 1 selects the second login type, phone and code.
            Game.Do("click RegisterLoginController.ShowLoginType_2 1");
            PhoneNumbersController type2 = controller.form.login.type_2;
            Assert.True(Active(type2));

            // Five digits are refused by the phone check, and the code panel (panel_2) stays
            // hidden.
            Game.Do("type PhoneNumbersController.inputPhone 12345");
            Game.Do("click RegisterLoginController.GetNumbers");
            Assert.Equal(Text("message/incorrectPhoneNumber"), type2.errrorPhone.text);
            Assert.False(type2.panel_2.activeSelf);

            Game.Do("type PhoneNumbersController.inputPhone " + phone);
            Game.Do("click RegisterLoginController.GetNumbers");
            // Only a valid number opens panel_2, after the server has issued a code.
            Assert.True(EngineHost.RunUntil(() => type2.panel_2.activeSelf, 10));
            string otp = Game.Server.LastOtp(phone);
            Assert.NotNull(otp);
            // The confirmation text shows at least the last three digits of the number the code
            // was sent to.
            Assert.Contains(phone.Substring(phone.Length - 3), type2.toPhoneNumbers.text);

            // The wrong code is chosen so that it can never equal the issued code.
            Game.Do("type PhoneNumbersController.otp " + (otp == "111111" ? "222222" : "111111"));
            Game.Do("click RegisterLoginController.AuthToLogin");
            Game.Do("wait 0.5");
            Assert.Equal("OTP is incorrect", type2.errorOTP.text);
            AssertSignedOut();

            // the resend asks for a new code; the old one is no longer good
            Game.Do("click RegisterLoginController.ReSendOTP 1");
            Game.Do("wait 0.5");
            // The resend makes the server issue a new code, and only this one is typed.
            string resent = Game.Server.LastOtp(phone);
            Game.Do("type PhoneNumbersController.otp " + resent);
            Game.Do("click RegisterLoginController.AuthToLogin");
            Assert.True(Game.RunUntilScene("Home", 10));
            AssertSignedInAs(owner);
        }

        [Fact]
        public void ResendTimerOfThePhoneLogin()
        {
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowLogin");
            Game.Do("click RegisterLoginController.ShowLoginType_2 1");
            PhoneNumbersController type2 = controller.form.login.type_2;
            // Opening the resend confirmation and then closing it starts the countdown.
            Game.Do("click PhoneNumbersController.ShowPanelResend");
            Assert.True(type2.panelConfirmResend.activeSelf);
            Game.Do("click PhoneNumbersController.SetHidePanelReSend");
            Assert.False(type2.panelConfirmResend.activeSelf);
            Assert.False(Active(type2.show));
            // The countdown starts at one minute, in the format "mm:ss" followed by "s".
            Assert.Equal("01:00s", type2.timer.text);
            Game.Do("wait 5");
            // After 5 s the text is in the fifties, for example 00:55, and the resend button is
            // still hidden.
            Assert.StartsWith("00:5", type2.timer.text);
            Assert.False(Active(type2.show));
            // 5 s plus 57 s is 62 s, past the minute, so the resend button shows and the timer
            // hides.
            Game.Do("wait 57");
            Assert.True(Active(type2.show));
            Assert.False(Active(type2.timerPa));
        }

        [Fact]
        public void LoginByActivationCodeThenUsedAndUnknownCodes()
        {
            RegisterLoginController controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowLogin");
            // The third login type takes an activation code; the false argument is passed as in
            // the app.
            Game.Do("click RegisterLoginController.ShowLoginType_3 false");
            ActiveCodeController type3 = controller.form.login.type_3;
            Assert.True(Active(type3));

            // An unknown code gets the server's error panel and no sign-in; the panel is closed
            // before the next try.
            Game.Do("type ActiveCodeController.activeCode NOPE-0000");
            Game.Do("click RegisterLoginController.LoginByActiveCode");
            Game.Do("wait 0.5");
            Assert.True(Active(type3.activeFail));
            Assert.Equal("Activation code is invalid", type3.activeFail.content.text);
            AssertSignedOut();
            Game.Do("click ActiveCodeController.OnClickCloasePanelKichHoatThatBai");

            // The code is typed in lower case with spaces around it, yet the server marks the
            // upper-case code as used, so it is trimmed and upper-cased before it is sent.
            Game.Do("type ActiveCodeController.activeCode  first2024 ");
            Game.Do("click RegisterLoginController.LoginByActiveCode");
            Game.Do("wait 0.5");
            Assert.True(Active(type3.successPanel));
            // A successful code signs in a new account at once; its id is stored before the
            // confirm steps.
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            Assert.True(Game.Server.CodeUsed("FIRST2024"));
            AssertSignedInAs(userId);

            // active state 1: a phone number to enter and verify by code
            Game.Do("click RegisterLoginController.GoToConfirmUserPanel");
            // The confirm flow uses three panels: the number in the first, the code in the third.
            ConfirmInfomation confirm = controller.form.login.confirm;
            Assert.True(Active(confirm.panel_1st.inputNumbers));
            string phone = NewPhone();
            Game.Do("type ConfirmPanel1st.inputNumbers " + phone);
            // VerifyPhoneFromUserInput 0 sends the typed number, and the server issues a code for
            // it.
            Game.Do("click RegisterLoginController.VerifyPhoneFromUserInput 0");
            Assert.True(EngineHost.RunUntil(() => Active(confirm.panel_3rd), 10));
            Game.Do("type ConfirmPanel3rd.inputOTP " + Game.Server.LastOtp(phone));
            Game.Do("click RegisterLoginController.Auth_ActiveCode");
            Assert.True(Game.RunUntilScene("Home", 10));
            AssertSignedInAs(userId);
            // The verified phone is saved on the activated account through activeCodeUpdateInfo.
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/activeCodeUpdateInfo") && line.Contains("phone=" + phone));

            // the same code again: already used, so its account's phone signs in by code
            controller = StartAtFirstScene();
            Game.Do("click RegisterLoginController.ShowLogin");
            Game.Do("click RegisterLoginController.ShowLoginType_3 false");
            type3 = controller.form.login.type_3;
            Game.Do("type ActiveCodeController.activeCode FIRST2024");
            Game.Do("click RegisterLoginController.LoginByActiveCode");
            Game.Do("wait 0.5");
            Assert.True(Active(type3.oldCodePanel));
            // The used-code panel shows the end of the account's phone number but never the full
            // number.
            Assert.Contains(phone.Substring(phone.Length - 3), type3.oldCodePanel.content.text);
            Assert.DoesNotContain(phone, type3.oldCodePanel.content.text);
            AssertSignedOut();
            // Confirming asks for a code on that stored phone; the code signs in the account that
            // first used the activation code.
            Game.Do("click RegisterLoginController.ConfirmUsedActiveCode");
            Assert.True(EngineHost.RunUntil(() => Active(type3.otpPanel), 10));
            Game.Do("type PanelUsedCode_GetOTP.inputOTP " + Game.Server.LastOtp(phone));
            Game.Do("click RegisterLoginController.Auth_UsedActiveCode");
            Assert.True(Game.RunUntilScene("Home", 10));
            AssertSignedInAs(userId);
        }

        [Fact]
        public void EmailSignUpAndLogin()
        {
            // With English saved as the chosen language, FirstScene shows the global screens,
            // where sign-up is by email.
            Action english = () => FileBasedPrefs.SetString(DataInfo.KEY_SET_LANGUAGE_DONE, "English");
            StartAtFirstScene(english);
            GlobalFirstScene first = Game.Find<GlobalFirstScene>();
            Assert.NotNull(first);
            Game.Do("click GlobalFirstScene.OnClickSignUp");
            GlobalSignUp signUp = Game.Find<GlobalSignUp>();
            Assert.NotNull(signUp);

            // Text that is not an email address is refused locally, with no checkEmail request.
            int checks = RequestsTo("checkEmail");
            Game.Do("type GlobalSignUp.username not-an-email");
            Game.Do("click GlobalSignUp.OnClickContinue");
            Assert.Equal(Text("global/error_please_check_email"), signUp.error.text);
            Assert.Equal(checks, RequestsTo("checkEmail"));

            // a new address: a password makes the account
            string email = "kid" + random.Next(100000, 999999) + "@example.com";
            Game.Do("type GlobalSignUp.username " + email);
            Game.Do("click GlobalSignUp.OnClickContinue");
            // An unknown address leads to the password screen, which repeats the address.
            Assert.True(EngineHost.RunUntil(() => Game.Find<GlobalSignUpPass>() != null, 10));
            GlobalSignUpPass pass = Game.Find<GlobalSignUpPass>();
            Assert.Equal(email, pass.textEmail.text);
            // The reset path opens a mailto link, which the engine host writes to the log as
            // OpenURL.
            Game.Do("click GlobalSignUpPass.OnClickResetPass");
            Game.Do("click GlobalResetPass.SendEmail");
            Assert.Contains(Game.Log, line => line.StartsWith("OpenURL: mailto:"));
            // A password here creates the account and signs it in.
            Game.Do("type GlobalSignUpPass.password pw1");
            Game.Do("click GlobalSignUpPass.LoginUserNameAndPasswordGlobal");
            Assert.True(Game.RunUntilScene("Home", 10));
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            AssertSignedInAs(userId);

            // a known address: signed in, then the onboarding pages and the offer, skipped
            StartAtFirstScene(english);
            Game.Do("click GlobalFirstScene.OnClickLogin");
            Game.Do("type GlobalSignUp.username " + email);
            Game.Do("click GlobalSignUp.OnClickContinue");
            // A known address signs in at once and opens the onboarding pages instead of the
            // password screen.
            Assert.True(EngineHost.RunUntil(() => Game.Find<GlobalOnBoarding>() != null, 10));
            AssertSignedInAs(userId);
            // At most three "next" clicks, stopping as soon as the offer panel appears.
            for (int i = 0; i < 3 && Game.Find<GlobalIAPPanel>() == null; i++) Game.Do("click GlobalOnBoarding.TiepTheo");
            Assert.NotNull(Game.Find<GlobalIAPPanel>());
            Game.Do("click GlobalIAPPanel.OnClickNotNow");
            Assert.True(Game.RunUntilScene("Home", 10));
        }

        [Fact]
        public void OnboardingCarouselShowsTheButtonsOnItsLastPage()
        {
            RegisterLoginController controller = StartAtFirstScene();
            OnBoardingForm onBoarding = controller.form.onBoarding;
            // On the first page only "next" shows; the login buttons are hidden.
            Assert.True(onBoarding.btnTiepTheo.activeSelf && !onBoarding.btnLogin.activeSelf);
            Game.Do("click OnBoardingForm.TiepTheo");
            Game.Do("click OnBoardingForm.TiepTheo");
            // Two clicks land on page 2 while the free-trial button is still hidden.
            Assert.Equal(2, onBoarding.HScr.CurrentPage);
            Assert.False(onBoarding.btnHocThuMienPhi.activeSelf);
            Game.Do("click OnBoardingForm.TiepTheo");
            Assert.Equal(3, onBoarding.HScr.CurrentPage);
            // The third click reaches page 3, the last one: the free-trial and login buttons show
            // and "next" hides.
            Assert.True(onBoarding.btnHocThuMienPhi.activeSelf && onBoarding.btnLogin.activeSelf);
            Assert.False(onBoarding.btnTiepTheo.activeSelf);
            // Reaching the last page logs an onboarding_view event for step4.
            Assert.Contains(Game.Log, line => line.Contains("onboarding_view") && line.Contains("step4"));
        }

        // ---------------- phone check (PhoneValidate) ----------------

        /// <summary>Home for a fresh account, then the loading screen into PhoneValidate as Home's "enter your phone" dialog does it.</summary>
        static PhoneValidateController OpenPhoneValidate(out int userId)
        {
            // The account is created on the server before the start, and its ids and token are
            // written into the data folder as saved state.
            JObject made = Game.Post("createNewUser", ("deviceid", "login-tests"));
            // The id is also copied into a local variable, because C# does not allow an out
            // parameter inside the lambda below.
            int id = userId = (int)made["info"]["id"];
            Game.Start(Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, id);
                // The first entry of users gives the profile id that goes with the account.
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, (int)made["users"][0]["id"]);
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, (string)made["access_token"][0]["token"]);
            }));
            // The splash banner is marked done before Home is awaited, as on the other paths to
            // Home.
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            // The static fields keep their values between tests, so each one is reset to the
            // plain, non-additive flow before the load.
            ShowLoadingController.nextScene = "PhoneValidate";
            PhoneValidateController.isLoadedAdditiveType = false;
            PhoneValidateController.getOTPDirectly = false;
            PhoneValidateController.phoneNumbers = "";
            // The loading scene reads nextScene and then moves on to PhoneValidate.
            Define.loadScene(Define.SCENE_SHOW_LOADING_MAIN);
            // The loading scene is already active right after the call, before any frame has run.
            Assert.Equal("ShowLoadingMain", SceneManager.GetActiveScene().name);
            Assert.True(Game.RunUntilScene("PhoneValidate", 10));
            return Game.Find<PhoneValidateController>();
        }

        [Fact]
        public void PhoneValidateChecksTheNumberByCode()
        {
            PhoneValidateController controller = OpenPhoneValidate(out int userId);
            PhoneNumbersController form = controller.updatePhone;
            int otps = RequestsTo("getOtp");
            // Six digits with spaces around them are still refused, with no getOtp request.
            Game.Do("type PhoneNumbersController.inputPhone   123456  ");
            Game.Do("click PhoneValidateController.ConfirmPhoneNumbers");
            Assert.Equal(Text("message/incorrectPhoneNumber"), form.errrorPhone.text);
            Assert.Equal(otps, RequestsTo("getOtp"));

            string phone = NewPhone();
            Game.Do("type PhoneNumbersController.inputPhone " + phone);
            Game.Do("click PhoneValidateController.ConfirmPhoneNumbers");
            Assert.True(EngineHost.RunUntil(() => form.panel_2.activeSelf, 10));
            string first = Game.Server.LastOtp(phone);
            Game.Do("click PhoneValidateController.ResendOTP");
            Game.Do("wait 0.5");
            // Two requests: the first code and the resend.
            Assert.Equal(otps + 2, RequestsTo("getOtp"));

            // Two digits fail the local code check with the localized message.
            Game.Do("type PhoneNumbersController.otp 12");
            Game.Do("click PhoneValidateController.ConfirmOTP");
            Assert.Equal(Text("message/incorrectOTP"), form.errorOTP.text);
            // The latest code is read after the resend, so a wrong code is sent and refused by the
            // server.
            string otp = Game.Server.LastOtp(phone);
            Game.Do("type PhoneNumbersController.otp " + (otp == "111111" ? "222222" : "111111"));
            Game.Do("click PhoneValidateController.ConfirmOTP");
            Game.Do("wait 0.5");
            Assert.Equal("OTP is incorrect", form.errorOTP.text);

            // The right code updates the user's phone, sets phone_validated to 1, and opens the OK
            // dialog; dismissing it returns to Home.
            Game.Do("type PhoneNumbersController.otp " + otp);
            Game.Do("click PhoneValidateController.ConfirmOTP");
            Assert.True(EngineHost.RunUntil(() => Game.Find<PopupManager>().okDialogObject.activeSelf, 10));
            Assert.Contains(Game.Server.Log, line => line.Contains("/api/updateUserInfo") && line.Contains("phone=" + phone));
            Assert.Equal(1, APIRequest.instance.userInfo.info.phone_validated);
            Game.Do("click PopupManager.DismissDialog true");
            Assert.True(Game.RunUntilScene("Home", 10));
            // Back at Home, the static phone number has been cleared.
            Assert.Equal("", PhoneValidateController.phoneNumbers);
        }

        [Fact]
        public void PhoneValidateOverTheAccountScreenAsksForTheCodeAtOnce()
        {
            string phone = NewPhone();
            (int id, string token) = AccountWithPhone(phone);
            Game.Start(Game.DataFolderWith(() =>
            {
                PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, id);
                PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, Game.Server.ProfileOf(id));
                PlayerPrefs.SetString(DataInfo.KEY_TOKEN, token);
            }));
            SplashController.isDoneBanner = true;
            Assert.True(Game.RunUntilScene("Home"));
            // as UserConfigForm opens it for a number not yet verified
            PhoneValidateController.isLoadedAdditiveType = true;
            PhoneValidateController.getOTPDirectly = true;
            PhoneValidateController.phoneNumbers = phone;
            // The scene loads on top of Home, and Home stays the active scene.
            SceneManager.LoadScene("PhoneValidate", LoadSceneMode.Additive);
            PhoneValidateController controller = Game.Find<PhoneValidateController>();
            Assert.True(EngineHost.RunUntil(() => controller.updatePhone.panel_2.activeSelf, 10));
            Game.Do("type PhoneNumbersController.otp " + Game.Server.LastOtp(phone));
            Game.Do("click PhoneValidateController.ConfirmOTP");
            Assert.True(EngineHost.RunUntil(() => PopupManager.Instance.okAnswer != null, 10));   // Home's dialog: "phone verified"
            Game.Do("click PopupManager.DismissDialog true");
            // Dismissing the dialog unloads the additive scene and leaves Home.
            Assert.True(EngineHost.RunUntil(() => Game.Find<PhoneValidateController>() == null, 10));
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            // Both flags are turned off again once the flow ends.
            Assert.False(PhoneValidateController.isLoadedAdditiveType || PhoneValidateController.getOTPDirectly);
        }

        [Fact]
        public void PhoneValidateCancelGoesBackHome()
        {
            OpenPhoneValidate(out _);
            // Cancelling leaves the scene and goes back to Home with no phone saved.
            Game.Do("click PhoneValidateController.CancelValidatePhone");
            Assert.True(Game.RunUntilScene("Home", 10));
        }

        // ---------------- PC login screens ----------------

        /// <summary>A PC build's first scene: its login screens.</summary>
        static PCForm StartAtPCLogin()
        {
            // The start goes straight to the PC login scene instead of the usual first scene.
            Game.Start(Game.NewDataFolder(), Define.SCENE_PC_LOGIN);
            // One engine step runs the scene's objects before PCRegisterLogin is looked up.
            EngineHost.Step();
            return Game.Find<PCRegisterLogin>().form;
        }

        [Fact]
        public void PCLoginScreensSignInByPasswordOrByCode()
        {
            PCForm form = StartAtPCLogin();
            int logins = RequestsTo("login");
            Game.Do("type PCLoginForm._inputUsername parent01");
            Game.Do("click PCRegisterLogin.PCLoginByUserNameAndPassword");   // no password
            // A missing password shows the error object and sends no login request.
            Assert.True(form.login._errorObj.activeSelf);
            Assert.Equal(logins, RequestsTo("login"));
            Game.Do("click PCRegisterLogin.OnClickPCForgotPassword");
            // Forgot-password replaces the login form; back returns to it.
            Assert.True(form.forgotPass.activeSelf && !Active(form.login));
            Game.Do("click PCRegisterLogin.OnClickBackBtn");
            Game.Do("type PCLoginForm._inputPassword wrong01");
            Game.Do("click PCRegisterLogin.PCLoginByUserNameAndPassword");
            Game.Do("wait 0.5");
            // The server's text appears in the TextMeshPro child of the error object.
            Assert.Equal("Wrong username or password", form.login._errorObj.GetComponentInChildren<TMPro.TMP_Text>().text);
            Game.Do("type PCLoginForm._inputPassword secret01");
            Game.Do("click PCRegisterLogin.PCLoginByUserNameAndPassword");
            Assert.True(Game.RunUntilScene("Home", 10));
            // The username and password sign in as user 1.
            AssertSignedInAs(1);
            Assert.NotNull(APIRequest.instance.dataConfig);   // the server config, fetched before Home as the splash screen does

            // by code: an unknown code is refused; a known one makes an account, whose details the confirm panel sends
            form = StartAtPCLogin();
            // Showing the code form and going back proves that the two forms replace each other.
            Game.Do("click PCRegisterLogin.PCShowActiveCode");
            Game.Do("click PCRegisterLogin.PCBackToLogin");
            Assert.True(Active(form.login) && !Active(form.activeCode));
            Game.Do("click PCRegisterLogin.PCShowActiveCode");
            Assert.True(Active(form.activeCode) && !Active(form.login));
            // An unknown code shows the server's error text and stores no user id.
            Game.Do("type PCActiveCodeForm._code NOPE-0000");
            Game.Do("click PCRegisterLogin.PCLoginByActiveCode");
            Game.Do("wait 0.5");
            Assert.Equal("Activation code is invalid", form.activeCode._error.GetComponentInChildren<TMPro.TMP_Text>().text);
            Assert.Equal(-1, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            // A known code shows the success panel and stores the new account's id.
            Game.Do("type PCActiveCodeForm._code ACTIVE2024");
            Game.Do("click PCRegisterLogin.PCLoginByActiveCode");
            Game.Do("wait 0.5");
            Assert.True(form.activeCode._panelSuccess.activeSelf);
            int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            // The confirm panel replaces the code form and takes the name, phone and address.
            Game.Do("click PCRegisterLogin.GoToConfirmPanel");
            Assert.True(Active(form.confirmInfo) && !Active(form.activeCode));
            string phone = NewPhone();
            Game.Do("type PCConfirmUserInfo._fullName Le Minh Khoa");
            Game.Do("type PCConfirmUserInfo._phone " + phone);
            Game.Do("type PCConfirmUserInfo._address 7 Tran Phu, Da Nang");
            Game.Do("click PCRegisterLogin.ConfirmUserInfo");
            Assert.True(Game.RunUntilScene("Home", 10));
            AssertSignedInAs(userId);
            // validateToken also returns the stored details, so one tuple compares all three
            // fields that the confirm panel sent.
            JObject info = Game.Post("validateToken", ("userid", userId.ToString()), ("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "")));
            Assert.Equal(("Le Minh Khoa", phone, "7 Tran Phu, Da Nang"), ((string)info["info"]["full_name"], (string)info["info"]["phone"], (string)info["info"]["address"]));
        }
    }
}
