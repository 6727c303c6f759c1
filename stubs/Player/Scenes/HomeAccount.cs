// Stand-in for the scene file HomeAccount (the parent area behind the parent gate): its root objects, the prefabs its
// panels open, and the Inspector values the code needs. Also the parent-gate prefab (PanelBoMe) that Home opens.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("HomeAccount")]
        static void HomeAccount()
        {
            GameObject canvas = Canvas("Canvas");
            FullScreen full = Root<FullScreen>("FullScreen");
            full.scalers = new[] { Child<CanvasScaler>(canvas, "Scaler") };

            // Nine children while no panel is opened over it (its Escape counts them): the fields grouped.
            PanelAccountDetail panel = Child<PanelAccountDetail>(canvas, "PanelAccountDetail");
            GameObject p = panel.gameObject;
            GameObject info = Child<RectTransform>(p, "Info").gameObject;
            panel.avatar = Child<Image>(info, "Avatar");
            panel.nameText = Child<TextMeshProUGUI>(info, "Name");
            panel.idText = Child<TextMeshProUGUI>(info, "Id");
            panel.daysVipText = Child<TextMeshProUGUI>(info, "DaysVip");
            panel.vipIconAboveAvatar = Child<RectTransform>(info, "VipIcon").gameObject;
            panel.vipIconAboveAvatar.SetActive(false);
            panel.BtnNotify = Child<Button>(p, "BtnNotify").gameObject;
            panel.iconNoti = Child<Image>(panel.BtnNotify, "Icon");
            panel.btnActiveCode = Child<Button>(p, "BtnActiveCode").gameObject;
            panel.btnNhapMaKichHoat = Child<Button>(panel.btnActiveCode, "BtnNhapMaKichHoat").gameObject;
            panel.ButtonDangKyMua = Child<Button>(p, "ButtonDangKyMua").gameObject;
            panel.MGM = Child<Button>(p, "MGM").gameObject;
            panel.MGM.SetActive(false);
            panel.Canvas2 = Child<CanvasScaler>(canvas, "Canvas2").gameObject;
            panel.PanelHome = Child<RectTransform>(p, "PanelHome").gameObject;
            panel.spriteDefaultNoti = new List<Sprite> { AccBlank("Noti"), AccBlank("NotiNew") };
            panel.spriteDefaultVIP = new List<Sprite> { AccBlank("Free"), AccBlank("Vip") };

            panel.NhapMaKichHoatPrefab = ActiveCodePrefab();
            panel.profilePrefab = ProfilePrefab();
            panel.userConfigPrefab = UserConfigPrefab();
            panel.notifyPanelPrefab = NotifyPrefab();
            panel.PanelRegister_Option_1_Resource = RegisterPanelPrefab("PanelRegister_Option_1");
            panel.PanelRegister_Option_1_Resource_RemoteTrue = RegisterPanelPrefab("PanelRegister_Option_1_RemoteTrue");
            panel.PanelRegister_Option_2_Resource = EngineHost.CreatePrefab("PanelRegister_Option_2", typeof(RectTransform));
            panel.PanelGoiCuocUniWebViewNew_Resource = EngineHost.CreatePrefab("PanelGoiCuocUniWebViewNew", typeof(RectTransform));
            panel.KetQuaHocTapPrefab = EngineHost.CreatePrefab("PanelKetQuaHocTap", typeof(RectTransform));
            panel.PanelDangKyMuaPrefabIsReview = ThanhToanPrefab();
            panel.MHBLForm2 = MHBLForm2Prefab();
            panel.MHBLForm3 = EngineHost.CreatePrefab("MHBLForm3", typeof(RectTransform), typeof(MHBLForm3Controller));
        }

        /// <summary>The parent gate (HomeManager.PanelParentLock): a content child, three answer slots, the three spoken
        /// digits, a keypad whose buttons are named "0"-"9", "Delete" and "OK", and a back button.</summary>
        internal static GameObject ParentGatePrefab()
        {
            GameObject gate = EngineHost.CreatePrefab("PanelParentLock", typeof(RectTransform), typeof(PanelBoMe));
            PanelBoMe bome = gate.GetComponent<PanelBoMe>();
            GameObject content = AccPart(gate, "Content", typeof(RectTransform));
            content.transform.SetAsFirstSibling();
            bome.NUM = new List<Text>();
            for (int i = 0; i < 3; i++) bome.NUM.Add(AccPart(content, "Answer" + i, typeof(Text)).GetComponent<Text>());
            bome.TextNum_1 = AccPart(content, "Num1", typeof(Text)).GetComponent<Text>();
            bome.TextNum_2 = AccPart(content, "Num2", typeof(Text)).GetComponent<Text>();
            bome.TextNum_3 = AccPart(content, "Num3", typeof(Text)).GetComponent<Text>();
            bome.Input = AccPart(content, "Input", typeof(RectTransform));
            foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "Delete", "OK" })
                AccPart(bome.Input, key, typeof(Image), typeof(Button));
            bome.btnBack = AccPart(content, "Back", typeof(Image), typeof(Button)).GetComponent<Button>();
            return gate;
        }

        /// <summary>A child of a prefab asset with those components (placeholders filled for its own fields).</summary>
        static GameObject AccPart(GameObject parent, string name, params Type[] components)
        {
            GameObject child = EngineHost.CreatePrefab(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        static T AccPart<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            GameObject child = AccPart(parent, name, typeof(RectTransform), typeof(T));
            child.SetActive(active);
            return child.GetComponent<T>();
        }

        static Sprite AccBlank(string name)
        {
            Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            s.name = name;
            return s;
        }

        /// <summary>The activation-code popup: the code field, the confirm button and the hidden result panels.</summary>
        static GameObject ActiveCodePrefab()
        {
            GameObject popup = EngineHost.CreatePrefab("PanelNhapMaKichHoat", typeof(RectTransform), typeof(ActiveCodeController));
            ActiveCodeController c = popup.GetComponent<ActiveCodeController>();
            c.activeCode = AccPart<InputField>(popup, "InputCode");
            c.confirm = AccPart<Button>(popup, "BtnConfirm");
            c.successPanel = AccPart<ActiveCodeSuccessPanel>(popup, "PanelSuccess", false);
            c.activeFail = AccPart<ActiveCodeFailedPanel>(popup, "PanelFailed", false);
            c.oldCodePanel = AccPart<ActiveOldCodePanel>(popup, "PanelUsedCode", false);
            // its button (the panel looks up the button's label while the panel is still hidden)
            c.oldCodePanel._btnNext = AccPart(popup, "BtnUsedCodeNext", typeof(RectTransform), typeof(Button));
            AccPart(c.oldCodePanel._btnNext, "Label", typeof(RectTransform), typeof(TextMeshProUGUI));
            c.updatePhoneThai = AccPart<ActiveCodeUpdatePhoneThai>(popup, "PanelUpdatePhoneThai", false);
            c.otpPanel = AccPart<PanelUsedCode_GetOTP>(popup, "PanelOtp", false);
            c.ConfirmInfoPrefab = EngineHost.CreatePrefab("ConfirmInfomation", typeof(RectTransform), typeof(ConfirmInfomation));
            c.ConfirmInfoPrefab.SetActive(false);
            return popup;
        }

        /// <summary>The notification inbox: a list root and the row prefabs (server and local notices).</summary>
        static GameObject NotifyPrefab()
        {
            GameObject form = EngineHost.CreatePrefab("PanelNotify", typeof(RectTransform), typeof(NofifyForm));
            NofifyForm f = form.GetComponent<NofifyForm>();
            f.prefab = EngineHost.CreatePrefab("NotifyCard", typeof(RectTransform), typeof(NotifyCardController));
            f.prefabNotifyLocal = EngineHost.CreatePrefab("NotifyLocal", typeof(RectTransform), typeof(NotifyLocalController));
            f.prefabNotifyLocal.GetComponent<NotifyLocalController>().nofifyForm = f;   // the form, not a blank form of its own
            return form;
        }

        /// <summary>The profile form: the profile card and the hidden editor (name, birthday, two gender buttons).</summary>
        static GameObject ProfilePrefab()
        {
            GameObject form = EngineHost.CreatePrefab("PanelProfile", typeof(RectTransform), typeof(EditForm));
            EditForm f = form.GetComponent<EditForm>();
            f.showListProfile = AccPart<ShowProfileForm>(form, "ShowProfile");
            f.showListProfile.card = AccPart<ProfileCardController>(f.showListProfile.gameObject, "Card");
            EditProfileForm edit = AccPart<EditProfileForm>(form, "EditProfile", false);
            f.editProfile = edit;
            edit.nameProfileText = AccPart<InputField>(edit.gameObject, "InputName");
            edit.birthdayText = AccPart<InputField>(edit.gameObject, "InputBirthday");
            edit.groupBtn = new List<Button>();
            for (int i = 0; i < 2; i++)
            {
                Button b = AccPart<Button>(edit.gameObject, "Gender" + i);
                AccPart(b.gameObject, "Check", typeof(RectTransform)).SetActive(false);
                edit.groupBtn.Add(b);
            }
            return form;
        }

        /// <summary>The settings form: subtitle and gender switches (child 0 is the "on" mark), the user-info list and
        /// editors, the phone change with its code step, the devices and languages panels.</summary>
        static GameObject UserConfigPrefab()
        {
            GameObject form = EngineHost.CreatePrefab("PanelUserConfig", typeof(RectTransform), typeof(UserConfigForm));
            UserConfigForm f = form.GetComponent<UserConfigForm>();
            f.OnOffPhuDe = AccPart(form, "OnOffPhuDe", typeof(RectTransform));
            AccPart(f.OnOffPhuDe, "On", typeof(RectTransform));
            f.GioiTinh = AccPart(form, "GioiTinh", typeof(RectTransform));
            AccPart(f.GioiTinh, "On", typeof(RectTransform));

            f.infoConfig = AccPart<UserInfoConfig>(form, "UserInfo", false);
            f.infoConfig.listInfo = new List<TMP_Text>();
            foreach (string n in new[] { "FullName", "Phone", "UserName", "Email", "Address", "Password" })
                f.infoConfig.listInfo.Add(AccPart<TextMeshProUGUI>(f.infoConfig.gameObject, n));

            f.formEdit = AccPart<EditUserInfoForm>(form, "EditUserInfo", false);
            f.formEdit.inputResult = AccPart<TMP_InputField>(f.formEdit.gameObject, "Input");
            f.formEdit.inputResult.placeholder = AccPart<TextMeshProUGUI>(f.formEdit.inputResult.gameObject, "Placeholder");
            f.formEditPassword = AccPart<EditUserPasswordForm>(form, "EditPassword", false);

            f.updatePhone = AccPart<PhoneNumbersController>(form, "UpdatePhone", false);
            f.updatePhone.panel_2 = AccPart(f.updatePhone.gameObject, "Step2", typeof(RectTransform));
            f.updatePhone.panel_2.SetActive(false);

            f.PanelQuanLyThietBi = EngineHost.CreatePrefab("PanelQuanLyThietBi", typeof(RectTransform), typeof(PanelQuanLyThietBi));
            PanelQuanLyThietBi devices = f.PanelQuanLyThietBi.GetComponent<PanelQuanLyThietBi>();
            devices.ParentDevice = AccPart(f.PanelQuanLyThietBi, "List", typeof(RectTransform));
            devices.DevicePrefab = EngineHost.CreatePrefab("Device", typeof(RectTransform), typeof(Device));

            f.panelLanguages = EngineHost.CreatePrefab("PanelLanguages", typeof(RectTransform), typeof(LanguagesController));
            return form;
        }

        /// <summary>The subscription panel (RegisterPanelCtrl) with its hidden order form (RegisterPopupCtrl: name,
        /// phone, address and three error lines), detail and keep-user popups, and a scroll view.</summary>
        static GameObject RegisterPanelPrefab(string name)
        {
            GameObject panel = EngineHost.CreatePrefab(name, typeof(RectTransform), typeof(RegisterPanelCtrl));
            RegisterPanelCtrl r = panel.GetComponent<RegisterPanelCtrl>();
            r.scrollRect = AccPart<MyScrollRect>(panel, "ScrollView");
            r.mScrollRect = r.scrollRect.gameObject;
            r.transMain = AccPart(r.mScrollRect, "Body", typeof(RectTransform)).GetComponent<RectTransform>();
            r.mVideoPlayer = AccPart(panel, "Video", typeof(RectTransform), typeof(UnityEngine.Video.VideoPlayer));
            RegisterPopupCtrl form = AccPart<RegisterPopupCtrl>(panel, "RegisterPopup");
            r.mRegisterPopup = form.gameObject;
            r.mBottomCore = r.mBottom_Op1 = r.mBottom_Op2 = r.mBottom_Op4 = r.mBottomForm = form;
            form.mIsPopup = true;
            form.mInputName = AccPart<InputField>(form.gameObject, "InputName");
            form.mInputPhone = AccPart<InputField>(form.gameObject, "InputPhone");
            form.mInputAddress = AccPart<InputField>(form.gameObject, "InputAddress");
            form.mErrorText = AccPart(form.gameObject, "Errors", typeof(RectTransform));
            foreach (string n in new[] { "NameMissing", "PhoneMissing", "AddressMissing" })
                AccPart(form.mErrorText, n, typeof(RectTransform), typeof(Text)).SetActive(false);
            form.mCountDownTxt = AccPart(form.gameObject, "CountDown", typeof(RectTransform), typeof(TextMeshProUGUI));
            form.mStaticRegisterPanel = r;
            DetailPopupCtrl detail = AccPart<DetailPopupCtrl>(panel, "DetailPopup");
            detail.mRegisterPopup = form.gameObject;
            r.mDetailPopup = detail.gameObject;
            r.mKeepUserPopup = AccPart<KeepUserPopupCtrl>(panel, "KeepUserPopup").gameObject;
            return panel;
        }

        /// <summary>The package panel (PanelThanhToan): four steps, the COD form, a package button prefab.</summary>
        static GameObject ThanhToanPrefab()
        {
            GameObject panel = EngineHost.CreatePrefab("PanelThanhToan", typeof(RectTransform), typeof(PanelThanhToan));
            PanelThanhToan t = panel.GetComponent<PanelThanhToan>();
            t.Step2 = AccPart(panel, "Step2", typeof(RectTransform)); t.Step2.SetActive(false);
            t.Step3 = AccPart(panel, "Step3", typeof(RectTransform)); t.Step3.SetActive(false);
            t.Step4 = AccPart(panel, "Step4", typeof(RectTransform)); t.Step4.SetActive(false);
            t.btnGoiCuocPrefab = GoiCuocPrefab();
            t.listIconThanhToan = new[] { AccBlank("Fail"), AccBlank("Done") };
            t.PopUpThanhToanPrefab = EngineHost.CreatePrefab("PopUpThanhToan", typeof(RectTransform), typeof(PopUpThanhToan));
            return panel;
        }

        /// <summary>A package row: child 0 is its picture; the radio button's child 0 is its "selected" mark.</summary>
        static GameObject GoiCuocPrefab()
        {
            GameObject row = EngineHost.CreatePrefab("GoiCuoc", typeof(RectTransform), typeof(GoiCuoc));
            GoiCuoc g = row.GetComponent<GoiCuoc>();
            AccPart(row, "Picture", typeof(RectTransform), typeof(Image)).transform.SetAsFirstSibling();
            g.RadioButton = AccPart(row, "Radio", typeof(RectTransform));
            AccPart(g.RadioButton, "Selected", typeof(RectTransform)).SetActive(false);
            return row;
        }

        /// <summary>Form 2 after an order: user type, then the parent's birth year on a four-slot keypad, then confirm.</summary>
        static GameObject MHBLForm2Prefab()
        {
            GameObject form = EngineHost.CreatePrefab("MHBLForm2", typeof(RectTransform), typeof(MHBLForm2Controller));
            MHBLForm2Controller m = form.GetComponent<MHBLForm2Controller>();
            var slots = new List<Text>();
            GameObject keypad = AccPart(form, "ParentAge", typeof(RectTransform));
            for (int i = 0; i < 4; i++) slots.Add(AccPart(keypad, "Digit" + i, typeof(RectTransform), typeof(Text)).GetComponent<Text>());
            typeof(MHBLForm2Controller).GetField("textAges", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m, slots);
            typeof(MHBLForm2Controller).GetField("ParentAge", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(m, keypad);
            return form;
        }
    }
}
