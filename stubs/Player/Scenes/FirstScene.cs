// Stand-in for the scene file FirstScene (onboarding, sign-up and login): its root objects and Inspector values.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("FirstScene")]
        static void FirstScene()
        {
            GameObject canvas = Canvas("Canvas");
            LoginPopups(canvas);
            RegisterLoginController controller = Child<RegisterLoginController>(canvas, "RegisterLoginController");
            RegisterLoginForm form = LoginPanel<RegisterLoginForm>(controller.gameObject, "Forms", true);
            controller.form = form;

            // the trial account's profile steps: phone (with its code step and offline username), age
            ProfileForm profile = controller.profileForm = form.profile = LoginPanel<ProfileForm>(form.gameObject, "Profile");
            profile.Phone = LoginObject(profile.gameObject, "Phone", true);
            profile.Age = LoginObject(profile.gameObject, "Age", false);
            profile.top = LoginPanel<TopController>(profile.gameObject, "Top", true);
            PhoneForm phone = profile.phone = LoginPanel<PhoneForm>(profile.Phone, "PhoneForm", true);
            phone.step1 = LoginObject(phone.gameObject, "Step1", true);
            phone.step2 = LoginObject(phone.gameObject, "Step2", false);
            phone.formInputUserPass = LoginPanel<OfflineInputUserNameAndPassword>(phone.gameObject, "OfflineUser");
            // the phone step's button that shows the user-name form (its Inspector listener)
            Child<Button>(phone.step1, "BtnOfflineUser").onClick.AddListener(() => phone.formInputUserPass.gameObject.SetActive(true));
            phone.PopUpPhone = EngineHost.CreatePrefab("PopUpKetNoiDienThoai", typeof(RectTransform), typeof(PopUpKetNoiDienThoai));
            profile.loginThai = LoginPanel<UserNameAndPasswordController>(profile.gameObject, "LoginThai");
            AgeCategoryController ages = LoginPanel<AgeCategoryController>(profile.Age, "AgeCategory", true);
            ages.Phone = phone;
            ages.ageCategories = new System.Collections.Generic.List<AgeCategory>();
            // Ages 3 to 8 inclusive give six AgeCategory panels, Age3 to Age8, each active and
            // each pointing back at the same controller.
            for (int age = 3; age <= 8; age++)
            {
                AgeCategory item = LoginPanel<AgeCategory>(ages.gameObject, "Age" + age, true);
                item.age = age;
                item.categoryController = ages;
                ages.ageCategories.Add(item);
            }

            // the three login types and the confirm steps after an activation code
            LoginForm login = form.login = LoginPanel<LoginForm>(form.gameObject, "Login");
            UserNameAndPasswordController type1 = login.type_1 = LoginPanel<UserNameAndPasswordController>(login.gameObject, "Type1");
            type1.panelUpdateProfileOffline = LoginPanel<UpdateProfileOffline>(type1.gameObject, "UpdateProfileOffline");
            PhoneNumbersController type2 = login.type_2 = LoginPanel<PhoneNumbersController>(login.gameObject, "Type2");
            type2.panel_1 = LoginObject(type2.gameObject, "Panel1", true);
            type2.panel_2 = LoginObject(type2.gameObject, "Panel2", false);
            type2.panelConfirmResend = LoginObject(type2.gameObject, "ConfirmResend", false);
            ActiveCodeController type3 = login.type_3 = LoginPanel<ActiveCodeController>(login.gameObject, "Type3");
            type3.successPanel = LoginPanel<ActiveCodeSuccessPanel>(type3.gameObject, "Success");
            type3.activeFail = LoginPanel<ActiveCodeFailedPanel>(type3.gameObject, "Failed");
            type3.oldCodePanel = LoginPanel<ActiveOldCodePanel>(type3.gameObject, "UsedCode");
            type3.oldCodePanel._btnNext = LoginObject(type3.oldCodePanel.gameObject, "BtnNext", true);
            type3.oldCodePanel._btnNext.AddComponent<TextMeshProUGUI>();
            type3.otpPanel = LoginPanel<PanelUsedCode_GetOTP>(type3.gameObject, "UsedCodeOTP");
            type3.updatePhoneThai = LoginPanel<ActiveCodeUpdatePhoneThai>(type3.gameObject, "UpdatePhoneThai");
            ConfirmInfomation confirm = login.confirm = LoginPanel<ConfirmInfomation>(login.gameObject, "Confirm");
            confirm.panel_1st = LoginPanel<ConfirmPanel1st>(confirm.gameObject, "Panel1st", true);
            confirm.panel_2nd = LoginPanel<ConfirmPanel2nd>(confirm.gameObject, "Panel2nd");
            confirm.panel_3rd = LoginPanel<ConfirmPanel3rd>(confirm.gameObject, "Panel3rd");
            confirm.cancelConfirmPhone = LoginPanel<ConfirmPanel4th>(confirm.gameObject, "CancelConfirm");

            // the carousels and the package panel
            OnBoardingForm onBoarding = form.onBoarding = LoginPanel<OnBoardingForm>(form.gameObject, "OnBoarding");
            onBoarding.HScr = LoginCarousel(onBoarding.gameObject, 4);
            onBoarding.btnTiepTheo = LoginObject(onBoarding.gameObject, "BtnTiepTheo", true);   // the first page shows "next" only
            onBoarding.btnLogin = LoginObject(onBoarding.gameObject, "BtnLogin", false);
            onBoarding.btnHocThuMienPhi = LoginObject(onBoarding.gameObject, "BtnHocThuMienPhi", false);
            OnBoardingNew onBoardingNew = form.onBoardingNew = LoginPanel<OnBoardingNew>(form.gameObject, "OnBoardingNew");
            onBoardingNew.HScr = LoginCarousel(onBoardingNew.gameObject, 4);
            form.package = LoginPanel<SelectPackageForm>(form.gameObject, "Package");
            form.package.PanelDangKyMuaPrefab = EngineHost.CreatePrefab("PanelDangKyMua", typeof(RectTransform));

            // the e-mail flow of the other languages
            GlobalFirstScene global = LoginPanel<GlobalFirstScene>(canvas, "GlobalFirstScene");
            controller.panelGlobalVersion = global.gameObject;
            GlobalSignUp signUp = LoginPanel<GlobalSignUp>(canvas, "GlobalSignUp");
            GlobalSignUpPass signUpPass = LoginPanel<GlobalSignUpPass>(canvas, "GlobalSignUpPass");
            GlobalResetPass resetPass = LoginPanel<GlobalResetPass>(canvas, "GlobalResetPass");
            GlobalOnBoarding globalOnBoarding = LoginPanel<GlobalOnBoarding>(canvas, "GlobalOnBoarding");
            GlobalIAPPanel iap = LoginPanel<GlobalIAPPanel>(canvas, "GlobalIAPPanel");
            global.panelSignUp = global.panelLogin = signUp.gameObject;
            signUp.panelFistScene = global.gameObject;
            signUp.panelSigUpPass = signUpPass.gameObject;
            signUp.panelOnBoarding = globalOnBoarding.gameObject;
            signUpPass.panelSigUp = signUp.gameObject;
            signUpPass.panelResetPass = resetPass.gameObject;
            globalOnBoarding.HScr = LoginCarousel(globalOnBoarding.gameObject, 3);
            globalOnBoarding.panelIAP = iap.gameObject;
            iap.panelBar = new GameObject[4];
            iap.listToggle = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Only index 0 starts active, so of the four bars and four toggles the first pair
                // is the one shown.
                iap.panelBar[i] = LoginObject(iap.gameObject, "Bar" + i, i == 0);
                iap.listToggle[i] = LoginObject(iap.gameObject, "Toggle" + i, i == 0);
            }
        }

        /// <summary>A panel object holding T, hidden unless active; its text fields get texts (blank placeholders can't be TMP_Text).</summary>
        internal static T LoginPanel<T>(GameObject parent, string name, bool active = false) where T : Component
        {
            T panel = Child<T>(parent, name);
            LoginTexts(panel);
            panel.gameObject.SetActive(active);
            return panel;
        }

        internal static GameObject LoginObject(GameObject parent, string name, bool active)
        {
            GameObject g = new GameObject(name, typeof(RectTransform));
            g.transform.SetParent(parent.transform, false);
            g.SetActive(active);
            return g;
        }

        /// <summary>The canvas's dialogs: their labels, and hidden until a dialog is asked for.</summary>
        internal static void LoginPopups(GameObject canvas)
        {
            // Transform.Find looks for a direct child by name, so the canvas passed in must come
            // from Canvas, which adds the PopupManager child.
            PopupManager popups = canvas.transform.Find("PopupManager").GetComponent<PopupManager>();
            LoginTexts(popups);
            popups.okDialogObject = LoginObject(popups.gameObject, "OkDialog", false);
            popups.yesNoDialogObject = LoginObject(popups.gameObject, "YesNoDialog", false);
            popups.background = LoginObject(popups.gameObject, "Background", false);
        }

        /// <summary>Each null TMP_Text field of the component (public or serialized) gets a text child.</summary>
        internal static void LoginTexts(Component c)
        {
            // The walk climbs base types up to but not including MonoBehaviour, and DeclaredOnly
            // keeps each type to its own fields, so private fields of a base class are reached and
            // no field is visited twice.
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(TMP_Text) && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(c, Child<TextMeshProUGUI>(c.gameObject, f.Name));
        }

        /// <summary>A scroll snap with its ScrollRect and that many pages in the content.</summary>
        internal static HorizontalScrollSnap LoginCarousel(GameObject parent, int pages)
        {
            ScrollRect scroll = Child<ScrollRect>(parent, "HScr");
            scroll.content = (RectTransform)LoginObject(scroll.gameObject, "Content", true).transform;
            for (int i = 0; i < pages; i++) LoginObject(scroll.content.gameObject, "Page" + i, true);
            return scroll.gameObject.AddComponent<HorizontalScrollSnap>();
        }
    }
}
