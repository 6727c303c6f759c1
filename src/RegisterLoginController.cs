/*
 * Drives a Unity register/login scene. Start picks which onboarding panel to show, reads an
 * age-category flag from Firebase Remote Config and schedules a local notification. Button
 * handlers cover several flows: a new trial user with phone confirmation, username and password,
 * phone number with OTP, and activation code with phone confirmation. Each handler checks
 * connectivity and validates input, shows the waiting indicator and starts an APIRequest
 * coroutine; the callback then updates the matching panel or loads Home. The phoneNumbers field
 * carries the number from the step that sets it to the later OTP request, OTP check and login
 * calls, so those calls must come after it. Several success callbacks return before HideCycle and
 * leave the indicator to GoToHomeScene, which hides it once the scene has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Firebase.RemoteConfig;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;


public class RegisterLoginController : MonoBehaviour
{
	/// <summary>
	/// Root of every panel reached here: onboarding, package, profile, and login with its type_1,
	/// type_2, type_3 and confirm sub-panels. Almost every handler dereferences it, so it must be
	/// assigned before Start runs.
	/// </summary>
	public RegisterLoginForm form;
	/// <summary>
	/// Used only for the age-category step: OpenAgeCategory opens its age panel, and BackToPanel
	/// checks Age.activeSelf to step back to the phone panel.
	/// </summary>
	public ProfileForm profileForm;
	/// <summary>
	/// One-shot request to open the login form, consumed by DelayTime. Being static, it outlives
	/// this instance and keeps its value across scene loads, so it can be set before this scene
	/// starts.
	/// </summary>
	public static bool isShowLoginPanelNow = false;
	//Điện thoại
	string phoneNumbers = "";
	//Tên đăng nhập offline
	string glob_username = "";
	// Check panel dang ky mua
	private bool isNewOnboarding = false;
	// Check mua hàng mkh;
	public bool isShowMKH = false;
	//Check review
	bool isReview;
	// Check show panel part1
	public bool isAgeCategory = false;

	/// <summary>
	/// Fallback page for OnClickTimHieuThemTH when the server config has no MORE_INFOR_URL entry.
	/// </summary>
	string DefaultURL = "https://info.example/apptl";


	public GameObject PanelDangKyMua;
	/// <summary>
	/// Shown by DelayTime instead of an onboarding panel on builds where none of the Vietnam,
	/// Thailand or Indonesia checks in Define is true.
	/// </summary>
	public GameObject panelGlobalVersion;



	private void Awake()
	{



	}

	/// <summary>
	/// Schedules three delayed steps that run independently: the onboarding panel after 0.1 s, and
	/// the Remote Config age flag and the register/login notification after 0.5 s each. Start
	/// passes false to DelayTime, so the review branch there is not taken from here.
	/// </summary>
	private void Start()
	{
		//Xử lý show đăng ký mua
		GetConfigToShowOnBoarding();
		//Gửi firebase log
		UsingFirebaseAnalytic.instance.OnboardingView("step1");
		StartCoroutine(DelayTime(false));
		//Bật nhạc Login
		SoundManager.instance.ChangeMusicEn();
		StartCoroutine(GetConfigAgeCategory());
		StartCoroutine(CorotineCheckLocalNotify());
	}
	IEnumerator CorotineCheckLocalNotify()
	{
		yield return new WaitForSeconds(0.5f);
		CasePushNotificationCtrls.instance.SendNotification_RegisterLogin();
	}

	void GetConfigToShowOnBoarding()
	{
	}

	IEnumerator GetConfigAgeCategory()
	{
		// Waits half a second before reading Remote Config. Only the exact, case-sensitive string
		// "on" sets isAgeCategory; "On", an empty value or any other text leaves it false. Until
		// this runs, the field keeps its initial false.
		yield return new WaitForSeconds(0.5f);
		var agecategory = FirebaseRemoteConfig.DefaultInstance.GetValue("AgeCategory").StringValue;
		Debug.Log("Get config Age Category: " + agecategory);
		isAgeCategory = agecategory.Equals("on");
	}
	
	/// <summary>
	/// The isReview parameter hides the field of the same name, so only the argument decides which
	/// branch runs.
	/// </summary>
	IEnumerator DelayTime (bool isReview)
	{
		yield return new WaitForSeconds(0.1f);
		if (isReview)
		{
			// Review mode relabels the login button with the review text and shows the onboarding
			// panel that isNewOnboarding selects.
			if (this.isNewOnboarding && Define.isVietNamVersion())
			{
				this.form.onBoardingNew.labelBtnLogin.text = LeanLocalization.GetTranslationText("onboarding/buttonReview");
				this.form.onBoardingNew.gameObject.SetActive(true);
			}
			else
			{
				this.form.onBoarding.textLogin.text = LeanLocalization.GetTranslationText("onboarding/buttonReview");
				this.form.onBoarding.gameObject.SetActive(true);
			}
		}
		else
		{
			//ONBOARDING VN
			if (Define.isVietNamVersion() ||Define.isThailanVersion() || Define.isIndoVersion())
			{
				// Regional builds (Vietnam, Thailand, Indonesia) take this branch. Every other
				// build takes the else branch and shows panelGlobalVersion instead of an
				// onboarding panel.
				this.form.onBoardingNew.labelBtnLogin.text = LeanLocalization.GetTranslationText("onboarding/button3");
				this.form.onBoarding.gameObject.SetActive(true);
			}
			else
			{
				this.form.onBoarding.textLogin.text = LeanLocalization.GetTranslationText("onboarding/button3");
				this.panelGlobalVersion.SetActive(true);
			}
		}

		// Runs after the onboarding panel is shown, so the login form opens on top of it. The flag
		// is cleared first, so a later load of this scene does not open login again unless
		// something sets it again.
		if (isShowLoginPanelNow)
		{
			isShowLoginPanelNow = false;
			ShowLogin();
			ShowLoginType_1 (0);
		}



	}

	// Deadline show Panel from Register (Package)
	public void ShowPanelPackage()
	{
		// Opens the package panel and hides whichever onboarding panel isNewOnboarding selects;
		// BackFromPanelPackage reverses both steps.
		this.form.package.gameObject.SetActive(true);
		if (this.isNewOnboarding)
		{
			this.form.onBoardingNew.gameObject.SetActive(false);
			return;
		}
		else
		{
			this.form.onBoarding.gameObject.SetActive(false);
			return;
		}
	}

	public void OnClickPackage_ActiveCode()
	{
		// Opens login with the activation-code form. Passing true makes BackFromType_3 return to
		// the package panel instead of leaving the login form open. The package panel stays active
		// underneath.
		this.form.login.gameObject.SetActive(true);
		this.ShowLoginType_3(true);
		this.form.package.gameObject.SetActive(true);
	}

	//Form gia hạn 
	public void	BackFromPanelPackage()
	{
		if (this.isNewOnboarding)
		{
			this.form.onBoardingNew.gameObject.SetActive(true);
		}
		else
		{
			this.form.onBoarding.gameObject.SetActive(true);
		}
		this.form.package.gameObject.SetActive(false);
	}

	//-- Register -- //
	public void ShowRegister()
	{
		// Registration needs the server, so without a connection only the network warning appears
		// and no user is created.
		if (CheckInternetConnection.CheckConnectionNow())
		{
			Dictionary<string, string> newDict = new Dictionary<string, string>();
			this.CreateNewUser();
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}
	// Login
	public void ShowLogin()
	{
		// Sets up login per language. Thai hides the normal and phone buttons, shows the Thai
		// login button, and shows the learn-more button unless isReview is set. Indonesian hides
		// the phone button and the forgot-password link. English and Portuguese change nothing,
		// not even opening the login form. All other languages open the form unchanged. Each case
		// that opens the form also hides the active onboarding panel and logs the login screen
		// view.
		switch (LeanLocalization.CurrentLanguage)
		{
			case "Thai":
				this.form.login.gameObject.SetActive(true);
				if (this.isNewOnboarding)
				{
					this.form.onBoardingNew.gameObject.SetActive(false);
				}
				else
				{
					this.form.onBoarding.gameObject.SetActive(false);
				}
				this.form.login.btnLogin.SetActive(false);
				this.form.login.btnPhone.SetActive(false);
				this.form.login.btnLoginThai.SetActive(true);
				// Neu review ko hien button Tim hieu them
				if (!isReview)
				{
					this.form.login.btnTimHieuThemTH.SetActive(true);
				}
				// Tracking Login_Scene
				UsingFirebaseAnalytic.instance.LoginScreenView();
				break;
			case "Indonesian":
				this.form.login.gameObject.SetActive(true);
				this.form.login.btnPhone.SetActive(false);
				this.form.login.type_1.forgetPass.gameObject.SetActive(false);
				if (this.isNewOnboarding)
				{
					this.form.onBoardingNew.gameObject.SetActive(false);
				}
				else
				{
					this.form.onBoarding.gameObject.SetActive(false);
				}
				// Tracking data Login_Scene
				UsingFirebaseAnalytic.instance.LoginScreenView();
				break;
			case "English":
			case "Portuguese":
				break;
			default:
				this.form.login.gameObject.SetActive(true);
				if (this.isNewOnboarding)
				{
					this.form.onBoardingNew.gameObject.SetActive(false);
				}
				else
				{
					this.form.onBoarding.gameObject.SetActive(false);
				}
				// Tracking data Login_Scene
				UsingFirebaseAnalytic.instance.LoginScreenView();
				break;
		}

	}

	string GetDeviceID()
	{
		string str = "";
		// Unity reports "n/a" when the platform has no unique identifier. In that case the method
		// returns an empty string, and the API calls receive that empty value.
		if ("n/a" != SystemInfo.deviceUniqueIdentifier)
		{
			str = SystemInfo.deviceUniqueIdentifier;
			Debug.Log("deviceUniqueIdentifier: " + str);
		}
		else
		{
			Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
		}
		
		return str;
	}

	string GetOperatingSystem()
	{
		string operatingSystem = SystemInfo.operatingSystem;
		Debug.Log("operatingSystem: " + operatingSystem);
		return operatingSystem;
	}

	string GetDeviceModel()
	{
		string str = "";
		// The model is read only when the unique identifier is available, so a platform without an
		// identifier also yields an empty model string.
		if ("n/a" != SystemInfo.deviceUniqueIdentifier)
		{
			str = SystemInfo.deviceModel;
			Debug.Log("deviceModel: " + str);
		}
		else
		{
			Debug.Log("Value returned by SystemInfo string properties which are not supported on the current platform.");
		}

		return str;
	}

	string GetAppVersion()
	{
		// iOS and Android report the build's version and a Windows player always reports "1.0".
		// Every other platform, the Editor included, gets an empty string.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Application.version;
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			return "1.0";
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			return Application.version;
		}

		return "";
	}

	private void CreateNewUser()
	{
		WaitingCycle.WaitingForResponse(null);
		// Sends this device's identifier, model and OS together with the hardware details cached
		// on APIRequest. The coroutine keeps running after this method returns, and
		// StartConfirmPhone receives its outcome.
		StartCoroutine(APIRequest.instance.ApiCreateNewUser("2015-05-05", GetDeviceID(), 1, GetDeviceModel(), GetOperatingSystem(), 
			APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, APIRequest.instance.screenSize, 
			APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, StartConfirmPhone));
		
		WaitingCycle.HideCycle();
	}

	private void StartConfirmPhone(bool result)
	{
		// A failed creation does nothing here, so the onboarding screen stays in place.
		if (result)
		{
			SetUIUpdatePhoneForExistUser();
		}
	}

	private void SetUIUpdatePhoneForExistUser()
	{
		// Regional builds go on to the profile's phone-number form with its error cleared, play
		// the voice prompt only on the Vietnam build, and log a trial-account view tagged by
		// region. Other builds skip phone entry and load Home.
		if (Define.isVietNamVersion() ||Define.isThailanVersion() || Define.isIndoVersion())
		{
			ProfileForm profile = this.form.profile;
			profile.phone.errorPhone.text = "";
			profile.phone.errorPhone.gameObject.SetActive(false);

			profile.gameObject.SetActive(true);

			if (Define.isVietNamVersion())
			{
				SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SO_DT);
			}

			Debug.Log("Log firebase-----------------");
			// Region tag for analytics. It could stay empty only if none of the three checks
			// matched, which the enclosing condition rules out.
			string account = "";
			if (Define.isVietNamVersion())
				account = "user_vie";
			else if (Define.isThailanVersion())
				account = "user_tha";
			else if (Define.isIndoVersion())
				account = "user_indo";
		
			//Tracking dữ liệu
			UsingFirebaseAnalytic.instance.TrialAccountView(account);
		}
		else
		{
			this.GoToHomeScene();
		}
	}

	public void GetBirthday()
	{

	}

	public void GetLevel(int point)
	{
	}


	public void GetPhoneNumbers()
	{
		PhoneForm phone = this.form.profile.phone;
		string textPhone = phone.inputPhone.text;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			// Only length is checked, so seven or more characters of any kind pass. The number is
			// stored in phoneNumbers before CheckValidNumbers runs, because that method and every
			// later OTP step read it from the field.
			if (this.ValidateInputPhoneNumbers(textPhone))
			{
				Debug.Log("Validate phone success");
				WaitingCycle.WaitingForResponse(null);
				phoneNumbers = textPhone;
				this.CheckValidNumbers();

				SoundManager.instance.StopfxSource();
			}
			else
			{
				// Any playing voice prompt is cut off first, so the phone-number prompt can replay
				// together with the error.
				SoundManager.instance.StopfxSource();
				SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SDT);
				phone.errorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
				phone.errorPhone.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	public void OpenAgeCategory()
	{
		Debug.Log("------------------open Age Category--------------");
		profileForm.OpenAge();
	}

	private void CheckValidNumbers()
	{
		// The store id defaults to -1 when PlayerPrefs has no user id. The token comes from the
		// first entry of userInfo.access_token, so userInfo must already hold at least one token,
		// as it does after CreateNewUser.
		int store_id = GetIntPlayerPref(DataInfo.KEY_USER_ID);
		string token = APIRequest.instance.userInfo.access_token[0].token;
		StartCoroutine(APIRequest.instance.ApiCheckPhoneV2(phoneNumbers, store_id, token, GetDeviceID(), ReceivedResultCheckPhone));
	}

	private void ReceivedResultCheckPhone(bool res, string res1 , int res2, string res3)
	{
		PhoneForm phone = this.form.profile.phone;
		Debug.Log("ppppppppppppppp: " + phoneNumbers);
		// res is the request outcome and res2 the server's status. On Thailand builds, a res2 of 1
		// opens the Thai login form with the username from res3 filled in. On other builds it
		// opens a two-button dialog instead. Any other res2 logs a completed registration, then
		// opens the age panel when isAgeCategory is on and the build is Vietnamese, and otherwise
		// loads Home.
		if (res)
		{
			if (Define.isThailanVersion())
			{
				if (res2 == 1)
				{
					UserNameAndPasswordController loginThai = this.form.profile.loginThai;
					loginThai.ToShowDefault();
					loginThai.username.text = res3;
					loginThai.gameObject.SetActive(true);
				}
				else
				{
					UsingFirebaseAnalytic.instance.CompletedRegistration("account_thailand");
					if (isAgeCategory && Define.isVietNamVersion())
					{
						this.OpenAgeCategory();
					}
					else
					{
						this.GoToHomeScene();
					}
						
				}
			}
			else
			{
				if (res2 == 1)
				{
					// One dialog action does nothing and leaves the phone form open. The other
					// requests an OTP for phoneNumbers and continues in ReceivedOTP.
					PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
					LeanLocalization.GetTranslationText("message/isVerifiedPhone"), "",
					LeanLocalization.GetTranslationText("common/skip"), LeanLocalization.GetTranslationText("common/verify"),
					PopupManager.DialogType.YesNoDialog,
					null,

					delegate() { return; },
					delegate () { 
						// A fresh indicator is needed because the one from GetPhoneNumbers is
						// hidden at the end of this callback, before the user answers the dialog.
						WaitingCycle.WaitingForResponse(null);
						StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, ReceivedOTP)); 
					});
				}
				else
				{
					UsingFirebaseAnalytic.instance.CompletedRegistration("account_trial");
					// FB Tracking data
					UsingFirebaseAnalytic.instance.FB_CompletedRegistration();

					if (isAgeCategory && Define.isVietNamVersion())
					{
						this.OpenAgeCategory();
					}
					else
					{
						this.GoToHomeScene();
					}
				}
				
			}
			
		}
		else
		{
			// A failure with an empty message shows nothing, but the indicator is still hidden
			// below.
			if (!string.IsNullOrEmpty(res1))
			{
				phone.errorPhone.text = res1;
				phone.errorPhone.gameObject.SetActive(true);

				SoundManager.instance.StopfxSource();
				SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SDT);
			}
		}
		// Runs on every path. In the branches that call GoToHomeScene, the scene load hides the
		// indicator again when it completes.
		WaitingCycle.HideCycle();

	}


	public void LoginOfflineUser()
	{
		OfflineInputUserNameAndPassword formInputUserPass = this.form.profile.phone.formInputUserPass;
		// All whitespace is removed from the username, not just the ends, while the password is
		// only trimmed: " a b " becomes "ab", and " p w " becomes "p w".
		string username = new string(formInputUserPass.username.text.Where(c => !char.IsWhiteSpace(c)).ToArray());
		string password = formInputUserPass.password.text.Trim();
		// The store id and token are read before the connection check, so the token lookup needs
		// userInfo with at least one access_token entry even when offline.
		int storeId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
		string token = APIRequest.instance.userInfo.access_token[0].token;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			// Input is rejected only when it is empty after whitespace removal or trimming; no
			// length rule applies.
			if (ValidateInputText(username) && ValidateInputText(password))
			{
				WaitingCycle.WaitingForResponse(null);
				StartCoroutine(APIRequest.instance.ApiLoginOfflineUser(username, password, phoneNumbers, token, storeId, GetDeviceID(),
					APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, 
					APIRequest.instance.screenSize, APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, LoginOfflineResult));
			}
			else
			{
				formInputUserPass.errror.text = LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
				formInputUserPass.errror.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	public void OnClickIgnoreBtn()
	{
	}
	private void LoginOfflineResult(bool res, string res2)
	{
		// Success logs the offline-account registration for Firebase and Facebook and loads Home.
		// Failure shows the server message under the offline username and password form.
		if (res)
		{
			UsingFirebaseAnalytic.instance.CompletedRegistration("account_offline");
			// FB Tracking data
			UsingFirebaseAnalytic.instance.FB_CompletedRegistration();

			this.GoToHomeScene();
		}
		else
		{
			OfflineInputUserNameAndPassword formInputUserPass = this.form.profile.phone.formInputUserPass;
			formInputUserPass.errror.text = res2;
			formInputUserPass.errror.gameObject.SetActive(true);
		}
		WaitingCycle.HideCycle();
	}


	private void ReceivedOTP(bool res, string res2)
	{
		PhoneForm phone = this.form.profile.phone;
		if (res)
		{
			// Clears the previous OTP and its error so the second step starts empty, and shows the
			// stored number. It then reveals step2, where AuthenticatePhoneNumbers checks the
			// code.
			phone.inputOTP.text = null;
			phone.errorOTP.gameObject.SetActive(false);
			phone.SetTextToPhoneNumbers(phoneNumbers);

			phone.step2.SetActive(true);
		}
		else
		{
			// Errors from the OTP request appear under the phone field, since step2 is not open
			// yet.
			phone.errorPhone.text = res2;
			phone.errorPhone.gameObject.SetActive(true);
		}
		WaitingCycle.HideCycle();
	}



	public void AuthenticatePhoneNumbers()
	{
		PhoneForm phone = this.form.profile.phone;
		string textOTP = phone.inputOTP.text;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			// Codes shorter than four characters are rejected locally, without a request.
			if (this.ValidateInputOTP(textOTP))
			{
				WaitingCycle.WaitingForResponse(null);
				// Chains two requests: the OTP check, then on success the phone update with store
				// id, first access token and flag 1. The indicator stays up through both and is
				// hidden only on an OTP failure or when Home finishes loading.
				StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, textOTP, delegate (bool res, string res2) {
					if (res)
					{
						int storeId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
						string token = APIRequest.instance.userInfo.access_token[0].token;

						StartCoroutine(APIRequest.instance.ApiUpdateUserPhone(storeId, phoneNumbers, token, 1, AuthenticateDone));
					}
					else
					{
						phone.errorOTP.text = res2;
						phone.errorOTP.gameObject.SetActive(true);

						WaitingCycle.HideCycle();
					}
					
				}));
			}
			else
			{
				phone.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				phone.errorOTP.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void AuthenticateDone(bool res, string res1, int res2)
	{
		// Ignores the update result and loads Home in every case.
		this.GoToHomeScene();
	}

	// Login type 2
	public void LoginUserNameAndPasswordThai()
	{
		UserNameAndPasswordController loginThai = this.form.profile.loginThai;
		// Unlike the type_1 login, this form only trims the username, so inner spaces reach the
		// server.
		string username = loginThai.username.text.Trim();
		string password = loginThai.password.text.Trim();
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputText(username) && ValidateInputText(password))
			{
				WaitingCycle.WaitingForResponse(null);
				StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(username, password, LoginThaiSuccess));
			}
			else
			{
				loginThai.errror.text = LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
				loginThai.errror.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void LoginThaiSuccess(int result, string res2, string name)
	{
		UserNameAndPasswordController loginThai = this.form.profile.loginThai;
		// Result 0 shows the server message and 1 loads Home; any other value only hides the
		// indicator.
		switch (result)
		{
			case 0:
				loginThai.errror.text = res2;
				loginThai.errror.gameObject.SetActive(true);
				break;
			case 1:
				this.GoToHomeScene();
				break;
		}
		WaitingCycle.HideCycle();
	}

	public void BackFromLoginThai()
	{
		this.form.profile.loginThai.gameObject.SetActive(false);
	}

	private int GetIntPlayerPref(string key)
	{
		// -1 stands for a missing key, and callers pass that value to the API as the store id
		// unchanged.
		return PlayerPrefs.GetInt(key, -1);
	}
	
	private string GetStringPlayerPref(string key)
	{
		// Returns an empty string for a missing key, so token-based calls then send an empty
		// token.
		return PlayerPrefs.GetString(key, "");
	}

	private bool ValidateInputText(string text)
	{
		// IsNullOrWhiteSpace already covers null and empty, so the result is true exactly when the
		// text has at least one non-whitespace character.
		if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
		{
			return false;
		}
		return true;
	}

	private bool ValidateInputPhoneNumbers(string numbers)
	{
		// Counts characters only: "1234567" and "abcdefg" both pass, while "123456" fails.
		if (numbers.Length < 7)
		{
			return false;
		}
		return true;
	}

	private bool ValidateInputOTP(string otp)
	{
		// Four or more characters of any kind pass, such as "12ab"; "123" fails.
		if (otp.Length < 4)
		{
			return false;
		}
		return true;
	}

	private bool ValidateInputCode(string code)
	{
		// The pattern is unanchored, so one ASCII letter or digit anywhere is enough: "--a--"
		// passes, while "----" and "ééé" fail.
		Regex rgx_phone = new Regex(@"[a-zA-Z0-9]");
		if (string.IsNullOrEmpty(code) || string.IsNullOrWhiteSpace(code) || !rgx_phone.IsMatch(code.Trim()))
		{
			return false;
		}
		return true;
	}

	private void PopupNetworkingWarning()
	{
		// Single-button dialog with a close label. Closing it does nothing else, so the current
		// panel stays as it was.
		PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"), LeanLocalization.GetTranslationText("message/unknownNetworkError"),
			LeanLocalization.GetTranslationText("common/close"), "", "", PopupManager.DialogType.OkDialog, null, () => { 
				return; 
			}, null);
	}

	// Type 1
	public void ShowLoginType_1(int langType)
	{
		// ToShowDefault resets the form first. langType 2 then hides the forgot-password link; any
		// other value leaves the link as the reset set it.
		UserNameAndPasswordController type_1 = this.form.login.type_1;
		type_1.ToShowDefault();
		if (langType == 2)
		{
			type_1.forgetPass.gameObject.SetActive(false);
		}
		type_1.gameObject.SetActive(true);
	}

	public void BackFromType_1()
	{
		this.form.login.type_1.gameObject.SetActive(false);
	}

	private string GetUserName()
	{
		// Removes every whitespace character, so " ab c " becomes "abc".
		return new string(this.form.login.type_1.username.text.Where(c => !char.IsWhiteSpace(c)).ToArray());
	}

	private string GetPassword()
	{
		return this.form.login.type_1.password.text.Trim();
	}

	public void LoginByUserNameAndPassword()
	{
		string username = this.GetUserName();
		string password = this.GetPassword();
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputText(username) && ValidateInputText(password))
			{
				WaitingCycle.WaitingForResponse(null);
				StartCoroutine(APIRequest.instance.ApiLoginByUserNameAndPassword(username, password, this.LoginType_1Success));
			}
			else
			{
				this.form.login.type_1.errror.text = LeanLocalization.GetTranslationText("message/incorrectUsernamePassword");
				this.form.login.type_1.errror.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	/// <summary>
	/// Code 2 means the user must complete an offline profile. The returned name is kept in
	/// glob_username for LoginFrom_SollabexTHService.
	/// </summary>
	private void LoginType_1Success(int result, string res2, string name)
	{
		UserNameAndPasswordController type_1 = this.form.login.type_1;
		// Result 0 shows the server message. Result 1 logs the login analytics and loads Home.
		// Result 2 opens the offline-profile panel with the create button disabled and the phone,
		// name and grade reset. Other values only hide the indicator.
		switch (result)
		{
			case 0:
				type_1.errror.text = res2;
				type_1.errror.gameObject.SetActive(true);
				break;
			case 1:
				// Send firebase tracking
				UsingFirebaseAnalytic.instance.LoginSuccess("login_by_username_and_password_success");
				// Mx tracking
				UsingFirebaseAnalytic.instance.LoginAccountSuccess();
				this.GoToHomeScene();
				break;
			case 2:
				this.glob_username = name;
				type_1.panelUpdateProfileOffline.createProfile.interactable = false;
				type_1.panelUpdateProfileOffline.inputPhone.text = "";
				type_1.panelUpdateProfileOffline.errorPhone.gameObject.SetActive(false);

				type_1.panelUpdateProfileOffline.fullName.text = "";
				type_1.panelUpdateProfileOffline.gradeNum.ResetToDefaultValue();

				type_1.panelUpdateProfileOffline.gameObject.SetActive(true);
				break;
		}
		WaitingCycle.HideCycle();
	}
	public void BackToOnBoarding()
	{
		this.form.login.gameObject.SetActive(false);
		if (this.isNewOnboarding)
		{
			this.form.onBoardingNew.gameObject.SetActive(true);
		}
		else
		{
			this.form.onBoarding.gameObject.SetActive(true);
		}
	}
	//Active code for user by PHONE
	public void LoginFrom_SollabexTHService()
	{
		UserNameAndPasswordController type_1 = this.form.login.type_1;
		// glob_username comes from the last type_1 login that returned code 2; if no such login
		// happened, it is still empty.
		string username = this.glob_username ;
		// The token is read from PlayerPrefs here, not from userInfo as in the phone flows.
		string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
		// This local phoneNumbers hides the field, so the shared number used by the OTP flows is
		// not changed.
		string phoneNumbers = type_1.panelUpdateProfileOffline.inputPhone.text;
		string fullName = type_1.panelUpdateProfileOffline.fullName.text;
		string gradenum = type_1.panelUpdateProfileOffline.GetStringGrade() ;
		Debug.Log("gradeNum: " + gradenum);
		if (CheckInternetConnection.CheckConnectionNow())
		{
			WaitingCycle.WaitingForResponse(null);
			StartCoroutine(APIRequest.instance.SollabexTH_LoginService(username, phoneNumbers, token, 4, fullName, gradenum, ResponseFromSollabexTHService));
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}
	//Response
	private void ResponseFromSollabexTHService(int result,string res2)
	{
		// Tracking firebase BBLL ACCOUNT OFFLINE
		UserNameAndPasswordController type_1 = this.form.login.type_1;
		// The number typed into the offline-profile panel is logged for every result, before the
		// switch.
		var _inputPhone = type_1.panelUpdateProfileOffline.inputPhone.text ;

		UsingFirebaseAnalytic.instance.JalnenixAccountOffline(_inputPhone);

		Dictionary<string, string> newDict = new Dictionary<string, string>();
		// Result 0 loads Home. Result 1 shows the server's error in a popup, but only when the
		// error text is non-empty. Result 2 shows the localized VIP-account notice. Closing either
		// popup hides the offline-profile panel and the type_1 form.
		switch (result)
		{
			// Success
			case 0:
				this.GoToHomeScene();
				break;
			// Error
			case 1:
				if (!string.IsNullOrEmpty(res2))
				{
					PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("errorNotify"), res2,LeanLocalization.GetTranslationText("common/close"),
					"", "", 
					PopupManager.DialogType.OkDialog, null,
					delegate() {
						type_1.panelUpdateProfileOffline.gameObject.SetActive(false);
						type_1.gameObject.SetActive(false);
					}, null);
				}
				break;

			case 2:
				PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
					LeanLocalization.GetTranslationText("message/isVIPAccount"), 
					LeanLocalization.GetTranslationText("common/close"), "", "",
					PopupManager.DialogType.OkDialog, null,
					delegate () {
						type_1.panelUpdateProfileOffline.gameObject.SetActive(false);
						type_1.gameObject.SetActive(false);
					}, null);
				break;
		}
		WaitingCycle.HideCycle();
	}

	// Type 2

	public void ShowLoginType_2(int index)
	{
	
		// Index 0 is logged as a forgot-password view and any other index as step one of phone
		// login. Both open the same phone form, cleared of old input and errors.
		if (index == 0) {
			UsingFirebaseAnalytic.instance.ForgetPassword ();
		} else {
			//Track Login By Phone
			UsingFirebaseAnalytic.instance.LoginPhone ("step1");
		}
		
		PhoneNumbersController type_2 = this.form.login.type_2;
		type_2.inputPhone.text = "";
		type_2.errrorPhone.gameObject.SetActive(false);
		type_2.gameObject.SetActive(true);
	}

	public void BackFromType_2()
	{
		this.form.login.type_2.gameObject.SetActive(false);
	}

	public void BackFromStep2()
	{
		PhoneNumbersController type_2 = this.form.login.type_2;
		type_2.errrorPhone.gameObject.SetActive(false);
		type_2.panel_2.SetActive(false);
	}

	public void GetNumbers()
	{
		PhoneNumbersController controller = this.form.login.type_2;
		string numbers = controller.inputPhone.text;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputPhoneNumbers(numbers))
			{
				WaitingCycle.WaitingForResponse(null);
				// Stored before the OTP request so AuthToLogin and ReSendOTP(1) use the same
				// number.
				phoneNumbers = numbers;
				StartCoroutine(APIRequest.instance.ApiGetOTP(numbers, delegate (bool res, string res2) {
					if (!res)
					{
						controller.errrorPhone.text = res2;
						controller.errrorPhone.gameObject.SetActive(true);
					}
					else
					{
						// On success the OTP field and its error are cleared, and panel_2 opens
						// showing the number.
						controller.otp.text = "";
						controller.errorOTP.gameObject.SetActive(false);
						controller.panel_2.SetActive(true);
						controller.SetTextToPhoneNumbers(numbers);

						//Track Login By Phone
						UsingFirebaseAnalytic.instance.LoginPhone ("step2");
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				controller.errrorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
				controller.errrorPhone.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	public void AuthToLogin()
	{
		PhoneNumbersController controller = this.form.login.type_2;
		string textOTP = controller.otp.text;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputOTP(textOTP))
			{
				WaitingCycle.WaitingForResponse(null);
				// A valid OTP leads to LoginByPhone with the phoneNumbers stored by GetNumbers. A
				// rejected one shows the server message under the OTP field.
				StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, textOTP, delegate (bool res, string res2) {
					if (res)
					{
						this.LoginByPhone();
					}
					else
					{
						controller.errorOTP.text = res2;
						controller.errorOTP.gameObject.SetActive(true);
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				controller.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				controller.errorOTP.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void LoginByPhone()
	{
		// Sends the stored number with the device details; LoginType_2Success receives the
		// outcome.
		StartCoroutine(APIRequest.instance.ApiLoginByPhoneNumbers(phoneNumbers, GetDeviceID(), 
			APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, 
			APIRequest.instance.screenSize, APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, LoginType_2Success));
	}

	private void LoginType_2Success(bool result, string res2)
	{
		if (result)
		{
			//Track Login By Phone
			UsingFirebaseAnalytic.instance.LoginPhone ("step3");
			//Track Login By Phone
			UsingFirebaseAnalytic.instance.LoginSuccess ("login_by_phone_numbers_success");

			this.GoToHomeScene();
			return;
		}
		else
		{
			// The server message serves only as a signal: when it is non-empty, the localized
			// incorrect-OTP text is shown in its place.
			if (!string.IsNullOrEmpty(res2))
			{
				this.form.login.type_2.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				this.form.login.type_2.errorOTP.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	// Type 3
	public void ShowLoginType_3(bool isShow)
	{
		// Remembers whether the form was opened from the package panel; BackFromType_3 reads it to
		// return there.
		this.isShowMKH = isShow;
		ActiveCodeController type_3 = this.form.login.type_3;
		type_3.activeCode.text = "";
		type_3.gameObject.SetActive(true);
	}

	public void BackFromType_3()
	{
		this.form.login.type_3.gameObject.SetActive(false);
		if (this.isShowMKH)
		{
			this.form.package.gameObject.SetActive(true);
			this.form.login.gameObject.SetActive(false);
		}
	}

	private string GetActiveCode()
	{
		return this.form.login.type_3.activeCode.text;
	}

	public void LoginByActiveCode()
	{
		ActiveCodeController controller = this.form.login.type_3;
		string textCode = this.GetActiveCode();
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputCode(textCode))
			{
				// The confirm button is disabled while the request runs, and LoginType_3Success
				// enables it again for every result, so a second tap cannot send the code twice.
				controller.confirm.enabled = false;
				WaitingCycle.WaitingForResponse(null);
				StartCoroutine(APIRequest.instance.ApiLoginByActiveCode(textCode, -1, this.LoginType_3Success));
			}
			else
			{
				controller.activeFail.ShowPanelFailed(LeanLocalization.GetTranslationText("activeCode/activatedFail_message"));
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void LoginType_3Success(int result, string res2, string phone)
	{
		ActiveCodeController controller = this.form.login.type_3;
		// Result 0 shows the failure panel with the server text. Result 1 shows the success panel
		// and logs the activation as VIP2 when userInfo's is_voucher is "1", otherwise as VIP1.
		// Result 2 opens the used-code panel.
		switch (result)
		{
			case 0:
				controller.activeFail.ShowPanelFailed(res2);
				break;
			case 1:
				controller.successPanel.ShowPanelSuccess(res2);
				UsingFirebaseAnalytic.instance.LoginSuccess("login_by_active_code_success");
				string vipStatus = APIRequest.instance.userInfo.info.is_voucher.Equals("1") ? "VIP2" : "VIP1";
				UsingFirebaseAnalytic.instance.ActivedCode("Login_Scene", vipStatus);
				break;
			case 2:
				// Thailand builds open the panel without a number. Other builds show the returned
				// number and keep it in phoneNumbers for ConfirmUsedActiveCode and the OTP steps
				// after it.
				if (Define.isThailanVersion())
				{
					controller.oldCodePanel.SetupPhoneTextInContent(true, "");
					controller.oldCodePanel.gameObject.SetActive(true);
				}
                else
                {
					controller.oldCodePanel.SetupPhoneTextInContent(false, phone);
					controller.oldCodePanel.gameObject.SetActive(true);
					phoneNumbers = phone;
				}
				
				break;
		}
		controller.confirm.enabled = true;
		WaitingCycle.HideCycle();
	}

	public void GoToConfirmUserPanel()
	{
        MainInfo info = APIRequest.instance.userInfo.info;
		// Nothing happens when active_state is empty. Otherwise it is parsed as an integer: 4
		// opens the Thai phone-update panel in place of the success panel. Any other value opens
		// the confirm flow, styled by state, voucher flag and attached phone, and closes the code
		// form.
		if (!string.IsNullOrEmpty(info.active_state))
		{
			int active_state = int.Parse(info.active_state);
			if (active_state == 4)
			{
                ActiveCodeController controller = this.form.login.type_3;
                controller.updatePhoneThai.gameObject.SetActive(true);
                controller.successPanel.gameObject.SetActive(false);
            }
			else
			{
				ConfirmInfomation confirm = this.form.login.confirm;
				int is_voucher = int.Parse(info.is_voucher);
				confirm.panel_1st.SetInputStyleByActiveState(active_state, is_voucher, info.attach_phone);
				confirm.gameObject.SetActive(true);
				this.form.login.type_3.gameObject.SetActive(false);
			}
		}
	}

	public void UpdatePhoneThai()
	{
		ActiveCodeUpdatePhoneThai updatePhoneThai = this.form.login.type_3.updatePhoneThai;
		string textPhone = updatePhoneThai.inputPhone.text;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputPhoneNumbers(textPhone))
			{
				WaitingCycle.WaitingForResponse(null);
				phoneNumbers = textPhone;
				UserInfo userInfo = APIRequest.instance.userInfo;
				// Null or empty voucher and attach values are sent as empty strings.
				string voucher = "";
				if (!string.IsNullOrEmpty(userInfo.info.voucher_id))
				{
					voucher = userInfo.info.voucher_id;
				}
				string attach = "";
				if (!string.IsNullOrEmpty(userInfo.info.attach_phone))
				{
					attach = userInfo.info.attach_phone;
				}
				// Uses the user id and first access token from userInfo, unlike AcceptNow and
				// ActiveCodeUpdateInfo, which read the store id and token from PlayerPrefs.
				StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, userInfo.info.id, 
					userInfo.access_token[0].token, userInfo.info.active_code, voucher, attach, SendPhoneThaiSuccess));
			}
			else
			{
				updatePhoneThai.errorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
				updatePhoneThai.errorPhone.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void SendPhoneThaiSuccess(bool res, string mess)
	{
		// Success returns before HideCycle and leaves the indicator to the Home load.
		if (res)
		{
			this.GoToHomeScene();
			return;
		}
		else
		{
			if (!string.IsNullOrEmpty(mess))
			{
				ActiveCodeUpdatePhoneThai updatePhoneThai = this.form.login.type_3.updatePhoneThai;
				updatePhoneThai.errorPhone.text = mess;
				updatePhoneThai.errorPhone.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	public void AcceptNow()
	{
		MainInfo info = APIRequest.instance.userInfo.info;
		// Accepts the phone already attached to the account: attach_phone becomes phoneNumbers and
		// is sent with an empty attach value.
		phoneNumbers = info.attach_phone;
		int storeId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
		string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
		if (CheckInternetConnection.CheckConnectionNow())
		{
			WaitingCycle.WaitingForResponse(null);
			StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, storeId, token, info.active_code, info.voucher_id, "", AcceptNowSuccess));
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void AcceptNowSuccess(bool res, string mess)
	{
		if (res)
		{
			//Track Active
			UsingFirebaseAnalytic.instance.FB_Actived();

			this.GoToHomeScene();
			return;
        }
		else
		{
			if (!string.IsNullOrEmpty(mess))
			{
				ConfirmPanel1st panel1st = this.form.login.confirm.panel_1st;
				panel1st.errorText.text = mess;
				panel1st.errorText.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	public void VerifyPhoneNow()
	{
		// Uses the account's attached phone. If it fails the length check, nothing is shown and no
		// request is made.
		this.phoneNumbers = APIRequest.instance.userInfo.info.attach_phone;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputPhoneNumbers(phoneNumbers))
			{
				WaitingCycle.WaitingForResponse(null);
				StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, delegate (bool res, string res2) {
					if (!res)
					{
						ConfirmPanel1st panel1st = this.form.login.confirm.panel_1st;
						panel1st.errorText.text = res2;
						panel1st.errorText.gameObject.SetActive(true);
					}
					else
					{
						ConfirmPanel3rd confirmPanel = this.form.login.confirm.panel_3rd;
						confirmPanel.inputOTP.text = "";
						confirmPanel.errorOTP.gameObject.SetActive(false);
						confirmPanel.SetTextToPhoneNumbers(phoneNumbers);
						confirmPanel.gameObject.SetActive(true);
					}
					WaitingCycle.HideCycle();
				}));
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	public void ChangeAnotherPhoneNumbers()
	{
		ConfirmPanel2nd panel2nd = this.form.login.confirm.panel_2nd;
		panel2nd.intputNumbers.text = "";
		panel2nd.errorPhone.gameObject.SetActive(false);
		panel2nd.gameObject.SetActive(true);
	}

	public void VerifyPhoneFromUserInput(int step)
	{
		string numbers = "";
		// Step 0 reads the first confirm panel and any other value the second; errors go back to
		// the same panel.
		if (step == 0)
		{
			numbers = this.form.login.confirm.panel_1st.inputNumbers.text;
		}
		else
		{
			numbers = this.form.login.confirm.panel_2nd.intputNumbers.text;
		}
		MainInfo info = APIRequest.instance.userInfo.info;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputPhoneNumbers(numbers))
			{
				WaitingCycle.WaitingForResponse(null);
				phoneNumbers = numbers;
				// When the account has a voucher id and is_voucher is "1", the number is first
				// checked against that voucher, and only a passing check requests the OTP.
				// Otherwise the OTP is requested straight away. In the passing case the indicator
				// stays up until GetOTPWithPhone's callback hides it.
				if (!string.IsNullOrEmpty(info.voucher_id) && info.is_voucher.Equals("1"))
				{
					StartCoroutine(APIRequest.instance.ApiCheckPhone(phoneNumbers, info.id.ToString(), 
						APIRequest.instance.userInfo.access_token[0].token, info.voucher_id, delegate (bool res, string res2) {
						if (res)
						{
							this.GetOTPWithPhone(step);
						}
						else
						{
							if (step == 0)
							{
								ConfirmPanel1st panel1st = this.form.login.confirm.panel_1st;
								panel1st.errorText.text = res2;
								panel1st.errorText.gameObject.SetActive(true);
							}
							else
							{
								ConfirmPanel2nd panel2nd = this.form.login.confirm.panel_2nd;
								panel2nd.errorPhone.text = res2;
								panel2nd.errorPhone.gameObject.SetActive(true);
							}
							WaitingCycle.HideCycle();
						}
					}));
				}
				else
				{
					this.GetOTPWithPhone(step);
				}
			}
			else
			{
				if (step == 0)
				{
					ConfirmPanel1st panel1st = this.form.login.confirm.panel_1st;
					panel1st.errorText.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
					panel1st.errorText.gameObject.SetActive(true);
				}
				else
				{
					ConfirmPanel2nd panel2nd = this.form.login.confirm.panel_2nd;
					panel2nd.errorPhone.text = LeanLocalization.GetTranslationText("message/incorrectPhoneNumber");
					panel2nd.errorPhone.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void GetOTPWithPhone(int step)
	{
		// Requests an OTP for phoneNumbers. On success it opens panel_3rd with cleared input,
		// where Auth_ActiveCode checks the code. Failure messages go to the panel picked by step.
		StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, delegate (bool res, string res2) {
			if (!res)
			{
				if (step == 0)
				{
					ConfirmPanel1st panel1st = this.form.login.confirm.panel_1st;
					panel1st.errorText.text = res2;
					panel1st.errorText.gameObject.SetActive(true);
				}
				else
				{
					ConfirmPanel2nd panel2nd = this.form.login.confirm.panel_2nd;
					panel2nd.errorPhone.text = res2;
					panel2nd.errorPhone.gameObject.SetActive(true);
				}
			}
			else
			{
				ConfirmPanel3rd confirmPanel = this.form.login.confirm.panel_3rd;
				confirmPanel.inputOTP.text = "";
				confirmPanel.errorOTP.gameObject.SetActive(false);
				confirmPanel.SetTextToPhoneNumbers(phoneNumbers);
				confirmPanel.gameObject.SetActive(true);
			}
			WaitingCycle.HideCycle();
		}));
	}

	public void ReSendOTP(int inputType)
	{
		if (CheckInternetConnection.CheckConnectionNow())
		{
			WaitingCycle.WaitingForResponse(null);
			StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, delegate (bool res, string res2) {
				if (!res)
				{
					// inputType picks the form whose error label shows a failure: 0 the profile
					// phone form, 1 phone login, 2 confirm panel_3rd, 3 the used-code OTP panel.
					// Other values show no error, and a successful resend changes nothing on
					// screen. Every resend goes to the number last stored in phoneNumbers.
					switch (inputType)
					{
						case 0:
							PhoneForm phone = this.form.profile.phone;
							phone.errorOTP.text = res2;
							phone.errorOTP.gameObject.SetActive(true);
							break;
						case 1:
							PhoneNumbersController type_2 = this.form.login.type_2;
							type_2.errorOTP.text = res2;
							type_2.errorOTP.gameObject.SetActive(true);
							break;
						case 2:
							ConfirmPanel3rd confirmPanel = this.form.login.confirm.panel_3rd;
							confirmPanel.errorOTP.text = res2;
							confirmPanel.errorOTP.gameObject.SetActive(true);
							break;
						case 3:
							PanelUsedCode_GetOTP otpPanel = this.form.login.type_3.otpPanel;
							otpPanel.errorOTP.text = res2;
							otpPanel.errorOTP.gameObject.SetActive(true);
							break;
					}
				}
				WaitingCycle.HideCycle();
			}));
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	public void Auth_ActiveCode()
	{
		ConfirmPanel3rd panel3rd = this.form.login.confirm.panel_3rd;
		string textOTP = panel3rd.inputOTP.text;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputOTP(textOTP))
			{
				WaitingCycle.WaitingForResponse(null);
				StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, textOTP, delegate (bool res, string res2) {
					if (res)
					{
						// A valid OTP leads to ActiveCodeUpdateInfo, which submits the verified
						// phoneNumbers with the account's code and voucher.
						this.ActiveCodeUpdateInfo();
					}
					else
					{
						panel3rd.errorOTP.text = res2;
						panel3rd.errorOTP.gameObject.SetActive(true);
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				panel3rd.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				panel3rd.errorOTP.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void ActiveCodeUpdateInfo()
	{
		MainInfo info = APIRequest.instance.userInfo.info;
		int storeId = GetIntPlayerPref(DataInfo.KEY_USER_ID);
		string token = GetStringPlayerPref(DataInfo.KEY_TOKEN);
		// The store id and token come from PlayerPrefs; AcceptPhoneSuccess handles the result.
		StartCoroutine(APIRequest.instance.ApiActiveCodeUpdateInfo(phoneNumbers, storeId, token, info.active_code, info.voucher_id, "", AcceptPhoneSuccess));
	}

	private void AcceptPhoneSuccess(bool res, string mess)
	{
		if (res)
		{
			//Track Active
			UsingFirebaseAnalytic.instance.FB_Actived();
			this.GoToHomeScene();
			return;
		}
		else
		{
			if (!string.IsNullOrEmpty(mess))
			{
				// Server errors from the update are shown under the OTP field of panel_3rd.
				ConfirmPanel3rd panel3rd = this.form.login.confirm.panel_3rd;
				panel3rd.errorOTP.text = mess;
				panel3rd.errorOTP.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	public void CancelUpdateUserInfo()
	{
		// Opens the leave-confirmation prompt. OnClickExitConfirmPhone then logs the activation
		// and loads Home, while OnClickStayConfirmPhone closes the prompt.
		this.form.login.confirm.cancelConfirmPhone.gameObject.SetActive(true);
	}

	public void OnClickExitConfirmPhone()
	{
		// Track finish Active
		UsingFirebaseAnalytic.instance.FB_Actived();
		this.NextToSceneHome();
	}

	public void OnClickStayConfirmPhone()
	{
		this.form.login.confirm.cancelConfirmPhone.gameObject.SetActive(false);
	}

	private void NextToSceneHome()
	{
		// Shows the indicator for the scene load; GoToHomeScene hides it once loading completes.
		WaitingCycle.WaitingForResponse(null);
		this.GoToHomeScene();
	}

	public void Back_Active_Step1()
	{
		this.form.login.confirm.panel_2nd.gameObject.SetActive(false);
	}
	public void Back_Active_Step2()
	{
		this.form.login.confirm.panel_3rd.gameObject.SetActive(false);
	}

	public void ConfirmUsedActiveCode()
	{
		ActiveCodeController type_3 = this.form.login.type_3;
		// Thailand builds only close the used-code panel here, since LoginType_3Success stored no
		// number for them.
		if (Define.isThailanVersion())
		{
			type_3.oldCodePanel.gameObject.SetActive(false);
		}
		else
		{
			if (CheckInternetConnection.CheckConnectionNow())
			{
				// phoneNumbers holds the number stored by LoginType_3Success case 2. If it is
				// shorter than seven characters, the panel just closes without an OTP request.
				if (this.ValidateInputPhoneNumbers(phoneNumbers))
				{
					WaitingCycle.WaitingForResponse(null);
					StartCoroutine(APIRequest.instance.ApiGetOTP(phoneNumbers, delegate (bool res, string res2) {
						if (res)
						{
							PanelUsedCode_GetOTP otpPanel = type_3.otpPanel;
							otpPanel.inputOTP.text = "";
							otpPanel.errorOTP.gameObject.SetActive(false);
							// The OTP panel shows the number masked. A failed OTP request leaves
							// the used-code panel open with no error text.
							otpPanel.ReplaceNumberToSpecialCharacter(phoneNumbers);
							otpPanel.gameObject.SetActive(true);
							type_3.oldCodePanel.gameObject.SetActive(false);
						}
						WaitingCycle.HideCycle();
					}));
				}
				else
				{
					type_3.oldCodePanel.gameObject.SetActive(false);
				}
			}
			else
			{
				this.PopupNetworkingWarning();
			}
		}
	}

	public void Auth_UsedActiveCode()
	{
		ActiveCodeController type_3 = this.form.login.type_3;
		PanelUsedCode_GetOTP panelOTP = type_3.otpPanel;
		string textOTP = panelOTP.inputOTP.text;
		if (CheckInternetConnection.CheckConnectionNow())
		{
			if (this.ValidateInputOTP(textOTP))
			{
				WaitingCycle.WaitingForResponse(null);
				// A valid OTP logs in by phone with phoneNumbers; the indicator is hidden in this
				// callback either way.
				StartCoroutine(APIRequest.instance.ApiCheckOTP(phoneNumbers, textOTP, delegate (bool res, string res2) {
					if (res) {

						this.LoginPhone_UsedActiveCode();
					}
					else
					{
						panelOTP.errorOTP.text = res2;
						panelOTP.errorOTP.gameObject.SetActive(true);
					}
					WaitingCycle.HideCycle();
				}));
			}
			else
			{
				panelOTP.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				panelOTP.errorOTP.gameObject.SetActive(true);
			}
		}
		else
		{
			this.PopupNetworkingWarning();
		}
	}

	private void LoginPhone_UsedActiveCode()
	{
		StartCoroutine(APIRequest.instance.ApiLoginByPhoneNumbers(phoneNumbers, GetDeviceID(), 
			APIRequest.instance.deviceName, APIRequest.instance.deviceModel, APIRequest.instance.ramdevice, 
			APIRequest.instance.screenSize, APIRequest.instance.openGL_ES_Versions, APIRequest.instance.osSystem, PhoneLogin_UsedCode_Success));
	}

	private void PhoneLogin_UsedCode_Success(bool result, string res2)
	{
		if (result)
		{
			this.GoToHomeScene();
			return;
		}
		else
		{
			// As in LoginType_2Success, a non-empty server message triggers the localized
			// incorrect-OTP text and is not shown itself.
			if (!string.IsNullOrEmpty(res2))
			{
				this.form.login.type_3.otpPanel.errorOTP.text = LeanLocalization.GetTranslationText("message/incorrectOTP");
				this.form.login.type_3.otpPanel.errorOTP.gameObject.SetActive(true);
			}
		}
		WaitingCycle.HideCycle();
	}

	public void Back_FromUsedActiveCode()
	{
		this.form.login.type_3.otpPanel.gameObject.SetActive(false);
	}

	public void GoToHomeScene()
	{
		// LoadSceneAsync starts the load in the background. The indicator, shown by whichever flow
		// led here, is hidden once the completed event fires. Code after a call to this method
		// still runs before the scene changes.
		SceneManager.LoadSceneAsync("Home").completed += delegate (AsyncOperation asyncOperation) {
			WaitingCycle.HideCycle();
		};

	}

	public void OnClickNotNow()
	{
	}

	public void BackToPanel()
	{
		// Back steps one level. From the age panel it returns to the phone panel; otherwise an
		// open step2 or offline username form is closed. With neither open, the why-phone view is
		// shown, with the voice prompt on the Vietnam build.
		if (isAgeCategory && profileForm.Age.activeSelf)
		{
			profileForm.OpenPhone();
		}
		else 
		{
			SoundManager.instance.StopfxSource();
			ProfileForm profile = this.form.profile;
			if (profile.phone.step2.activeSelf)
			{
				profile.phone.step2.SetActive(false);
			}
			else if (profile.phone.formInputUserPass.gameObject.activeSelf)
			{
				profile.phone.formInputUserPass.gameObject.SetActive(false);
			}
			else
			{
				if (Define.isVietNamVersion())
				{
					SoundManager.instance.PlayFxSound(SoundManager.instance.NHAP_SO_DT);
				}
				profile.phone.OnclickWhyPhone(true);
			}
		}


	}

	public void MakePhoneCall()
	{
		// Every language except Thai dials the same number; Thai dials its own.
		switch (LeanLocalization.CurrentLanguage)
		{
			case "English":
				Application.OpenURL("tel: // " + "+84900000000");
				break;
			case "Thai":
				Application.OpenURL("tel: // " + "+6620000000");
				break;
			case "Portuguese":
				Application.OpenURL("tel: // " + "+84900000000");
				break;
			default:
				Application.OpenURL("tel: // " + "+84900000000");
				break;
		}
	}


	string GetMoreInforUrl()
	{
		// Returns the value of the first config entry whose key is exactly MORE_INFOR_URL. Without
		// loaded config or such an entry, it falls back to DefaultURL.
		if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
		{
			List<NodeConfig> list_configs = APIRequest.instance.dataConfig.data.configs;
			foreach (NodeConfig item in list_configs)
			{
				if (item.key.Equals("MORE_INFOR_URL"))
				{
					return item.value;
				}
			}
		}

		return DefaultURL;
	}
	//Khi an vao nut Learning more ở panel Login 
	public void OnClickTimHieuThemTH()
	{
		// Logs the Thai webview event before opening the link in the system browser.
		UsingFirebaseAnalytic.instance.OpenWebviewThai();
		Application.OpenURL(GetMoreInforUrl());
	}

}
