// Stand-in for the scene file Home (the English roadmap): its root objects and Inspector values.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("Home")]
        static void Home()
        {
            GameObject canvas = Canvas("Canvas");
            FullScreen full = Root<FullScreen>("FullScreen");
            full.scalers = new[] { Child<CanvasScaler>(canvas, "Scaler") };

            HomeManager home = Root<HomeManager>("HomeManager");
            // The PC build does not rotate: the intro does not wait for the screen to turn (Loadding).
            home.isTestQuayManHinh = true;
            home.mIsWin7_Build = false;
            home.fullScreen = full;
            Root<DemoSendNotify>("DemoSendNotify");
            home.PanelUpdatePopup = ChildObject(canvas, "PanelUpdatePopup");
            home.PanelUpdatePopup.SetActive(false);
            home.canvas2 = Child<CanvasScaler>(canvas, "Canvas2");
            home.PanelHome = Child<PanelUnitIconsController>(canvas, "PanelHome").gameObject;
            home.iconsController = home.PanelHome.GetComponent<PanelUnitIconsController>();
            home.PanelUnit = ChildObject(home.PanelHome, "PanelUnit");
            home.ListUnitParent = ChildObject(home.PanelUnit, "ListUnit");
            home.PanelPart = Child<PanelPartCtrl>(home.PanelHome, "PanelPart").gameObject;
            home.PanelPart.SetActive(false);
            home.ListLessonParent = ChildObject(home.PanelPart, "ListPart");
            home.HomeParent = home.PanelHome;
            home.btnInfoParent = ChildObject(home.PanelHome, "BtnInfoParent");
            // the last lesson clicked: a card of its own until a lesson is clicked
            GameObject selected = ChildObject(home.PanelUnit, "SelectedLesson");
            selected.SetActive(false);
            ChildObject(selected, "Line");
            home.lessionSelected = ChildObject(selected, "Card").AddComponent<Home_Lesson>();

            home.BGRepeat = new GameObject("BGRepeat", typeof(MeshRenderer), typeof(BackGroundRepeat));

            // unit cars: the lessons go two levels below the car (Home_Unit.GetParent)
            home.listCarUnitPrefab = new[] { UnitCar("CarUnit3"), UnitCar("CarUnit4"), UnitCar("CarUnit5") };
            GameObject activityCar = UnitCar("CarActivity");
            GameObject activityRow = activityCar.transform.GetChild(0).gameObject;   // the activities go on its child 2
            PrefabChild(activityRow, "Top");
            PrefabChild(activityRow, "Activities");
            PrefabChild(activityRow, "Bottom");   // after the row: Home_Lesson.Start hides child 0 (here a card) of a last row
            home.listCarUniActivityPrefab = new[] { activityCar };
            home.LessonPrefab = LessonPrefab();
            home.LessonActivityPrefab = LessonCard(EngineHost.CreatePrefab("LessonActivity"));
            home.bantayHuongDan = EngineHost.CreatePrefab("BanTayHuongDan");
            home.TargetLessonPrefab = EngineHost.CreatePrefab("TargetLesson");
            home.PartPrefab = PartPrefab();
            home.PartReportPrefab = PartReportPrefab();
            home.PanelPopUpPanelThongBao = ThongBaoPrefab();
            home.PanelPopUpUserFree = EngineHost.CreatePrefab("PanelPopUpUserFree", typeof(PanelPopUpUserFree));
            home.PanelParentLock = ParentGatePrefab();   // the keypad gate: HomeAccount.cs
            home.panelToCategory = EngineHost.CreatePrefab("PanelToCategory", typeof(CategoryPopUpNotifyLocked));
            home.PanelLessonReportPrefab = LessonReportPrefab();
            home.PanelCuoikyReportPrefab = CuoikyReportPrefab();
            home.PanelRateAppPrefab = RateAppPrefab();
            home.PanelAddStickerPrefab = AddStickerPrefab();
            home.PopUpFull = EngineHost.CreatePrefab("PopUpFull", typeof(RectTransform), typeof(Image), typeof(PopUpFull));
            home.PanelPopupWarrningKQHTPrefab = EngineHost.CreatePrefab("PanelPopUpCanhBaoHocTap", typeof(RectTransform), typeof(PanelPopUpCanhBaoHocTap));

            Loadding loadding = Root<Loadding>("Loadding");
            loadding.PanelHome = home.PanelHome;
        }

        /// <summary>CasePushNotificationCtrls' Inspector list (in SplashScene): the seven local reminders
        /// (register/login, learn part 1/2/3 of lesson 1, done part 1, register VIP, became VIP), each with a base id and a text.</summary>
        internal static UserNotifications ReminderTexts()
        {
            string[] titles = { "Welcome", "Start lesson 1", "Well done", "Part 2 is waiting", "Part 3 is waiting", "Unlock every lesson", "You are VIP" };
            var all = new UserNotification[titles.Length];
            for (int i = 0; i < titles.Length; i++)
                all[i] = new UserNotification
                {
                    id = (i + 1) * 100,
                    notificationDetails = new[] { new NotificationDetails { title = titles[i], subTitle = "", content = titles[i] + "!" } }
                };
            return new UserNotifications { userNotifications = all };
        }

        static GameObject ChildObject(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>A child object of a prefab asset (in no scene), with those components.</summary>
        static GameObject PrefabChild(GameObject parent, string name, params Type[] components)
        {
            GameObject child = EngineHost.CreatePrefab(name, components);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>An object with that many children (stars, lock/star pairs).</summary>
        static GameObject WithChildren(GameObject parent, string name, int count, bool active = false)
        {
            GameObject g = PrefabChild(parent, name);
            for (int i = 0; i < count; i++) PrefabChild(g, name + i).SetActive(active);
            return g;
        }

        // Components are added after the children, so that no placeholder child comes before the children the code counts.
        static GameObject UnitCar(string name)
        {
            GameObject car = EngineHost.CreatePrefab(name, typeof(RectTransform));
            GameObject body = PrefabChild(car, "Body", typeof(RectTransform));
            GameObject lessons = PrefabChild(body, "Lessons", typeof(RectTransform));
            Home_Unit unit = car.AddComponent<Home_Unit>();
            typeof(Home_Unit).GetField("tranListLessions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(unit, lessons.transform);
            unit.mCarImage = PrefabChild(car, "CarImage", typeof(Image)).GetComponent<Image>();
            unit.Name = PrefabChild(car, "Name", typeof(Text)).GetComponent<Text>();
            unit.Des = PrefabChild(car, "Des", typeof(Text)).GetComponent<Text>();
            unit.Car = new Image[0];
            return car;
        }

        /// <summary>A lesson on a car: child 0 holds the connector, child 1 the current-lesson mark, child 2 the card.</summary>
        static GameObject LessonPrefab()
        {
            GameObject lesson = EngineHost.CreatePrefab("Lesson");
            GameObject line = PrefabChild(lesson, "Line");
            PrefabChild(line, "LineDone").SetActive(false);
            PrefabChild(lesson, "Current").SetActive(false);
            LessonCard(PrefabChild(lesson, "Card"));
            return lesson;
        }

        static GameObject LessonCard(GameObject card)
        {
            Home_Lesson lesson = card.AddComponent<Home_Lesson>();
            lesson.LockAndStar = WithChildren(card, "LockAndStar", 2);
            lesson.LockAndStar.transform.GetChild(1).gameObject.SetActive(true);   // the lock
            lesson.StarEnable = WithChildren(card, "StarEnable", 3);
            lesson.nameLesson = PrefabChild(card, "Name", typeof(Text)).GetComponent<Text>();
            lesson.DesLesson = PrefabChild(card, "Des", typeof(Text)).GetComponent<Text>();
            lesson.imgLesson = PrefabChild(card, "Image", typeof(Image)).GetComponent<Image>();
            lesson.lockOrPhone = PrefabChild(card, "LockOrPhone");
            return card;
        }

        /// <summary>A part tile: child 1 holds the hint hand, child 2 is the button; Star's child 1 holds three stars.</summary>
        static GameObject PartPrefab()
        {
            GameObject part = EngineHost.CreatePrefab("Part", typeof(RectTransform));
            GameObject bgPart = PrefabChild(part, "Bg", typeof(Image));
            PrefabChild(part, "Hand");
            GameObject button = PrefabChild(part, "Button", typeof(Image), typeof(Button));
            Home_Part p = part.AddComponent<Home_Part>();
            p.BgPart = bgPart.GetComponent<Image>();
            p.btnPart = button.GetComponent<Button>();
            p.btnPart.interactable = false;
            p.Star = PrefabChild(part, "Star");
            PrefabChild(p.Star, "StarBg");
            WithChildren(p.Star, "Stars", 3).SetActive(false);
            p.BgStar = PrefabChild(part, "BgStar");
            p.Name = PrefabChild(part, "Name", typeof(Text)).GetComponent<Text>();
            p.textNumber = PrefabChild(part, "Number", typeof(Text)).GetComponent<Text>();
            p.imgPart = PrefabChild(part, "Image", typeof(Image)).GetComponent<Image>();
            p.imgLevel = PrefabChild(part, "Level", typeof(Image)).GetComponent<Image>();
            p.PartVisible = PrefabChild(part, "PartVisible");
            p.ImgComplete = PrefabChild(part, "ImgComplete");
            p.ImgComplete.SetActive(false);
            p.GachNgang = PrefabChild(part, "GachNgang");
            p.MuiTen = PrefabChild(part, "MuiTen");
            p.PanelPopUpPanelThongBao = ThongBaoPrefab();
            return part;
        }

        static GameObject PartReportPrefab()
        {
            GameObject report = EngineHost.CreatePrefab("PartReport", typeof(RectTransform), typeof(PartReport));
            PartReport r = report.GetComponent<PartReport>();
            r.Star = PrefabChild(report, "Star");
            PrefabChild(r.Star, "StarBg");
            WithChildren(r.Star, "Stars", 3);
            return report;
        }

        static GameObject[] Stars(GameObject parent, string name, int count)
        {
            GameObject group = WithChildren(parent, name, count);
            var stars = new GameObject[count];
            for (int i = 0; i < count; i++) stars[i] = group.transform.GetChild(i).gameObject;
            return stars;
        }

        /// <summary>A report row: content text, score text, a pass mark, then a fail mark (speaking rows: the model-sound button).</summary>
        static GameObject ReportLine(string name, bool speak = false)
        {
            GameObject line = EngineHost.CreatePrefab(name, typeof(RectTransform));
            PrefabChild(line, "Content", typeof(Text));
            PrefabChild(line, "Point", typeof(Text));
            PrefabChild(line, "Pass");
            if (speak) PrefabChild(line, "Sound", typeof(ButtonPhatAmChuan));
            else PrefabChild(line, "Fail");
            return line;
        }

        /// <summary>The share button: child 0 for VIP, child 1 for free users (both hidden until the report picks one).</summary>
        static GameObject ShareButton(GameObject report)
        {
            return WithChildren(report, "BtnKhoeNgay", 2);
        }

        static GameObject LessonReportPrefab()
        {
            GameObject report = EngineHost.CreatePrefab("PanelLessonReport", typeof(RectTransform), typeof(PanelLessonReport));
            PanelLessonReport r = report.GetComponent<PanelLessonReport>();
            report.tag = "LessonReport";
            r.objRemoteTrue = PrefabChild(report, "LockOverlay");
            r.objRemoteTrue.SetActive(false);
            r.btnKhoeNgay = ShareButton(report);
            r.listStar = Stars(report, "Stars", 3);
            r.listStarListen = Stars(report, "StarsListen", 5);
            r.listStarSpeak = Stars(report, "StarsSpeak", 5);
            r.listStarWrite = Stars(report, "StarsWrite", 5);
            r.listStarRead = Stars(report, "StarsRead", 5);
            foreach (string skill in new[] { "Listen", "Speaking", "Writing", "Reading" }) typeof(PanelLessonReport).GetField(skill).SetValue(r, PrefabChild(report, skill, typeof(RectTransform)));
            r.Listen.SetActive(false); r.Speaking.SetActive(false); r.Writing.SetActive(false); r.Reading.SetActive(false);
            r.ListenParent = PrefabChild(r.Listen, "Rows", typeof(RectTransform));
            r.ReadParent = PrefabChild(r.Reading, "Rows", typeof(RectTransform));
            r.WriteParent = PrefabChild(r.Writing, "Rows", typeof(RectTransform));
            r.LineListenReport = ReportLine("LineListenReport");
            r.LineSpeakReport = ReportLine("LineSpeakReport", true);
            r.sliderHoc = PrefabChild(report, "SliderHoc");
            PrefabChild(r.sliderHoc, "Fill", typeof(UnityEngine.UI.ProceduralImage.ProceduralImage));
            r.imgAvarta = PrefabChild(report, "Avatar", typeof(Image));
            return report;
        }

        static GameObject CuoikyReportPrefab()
        {
            GameObject report = EngineHost.CreatePrefab("PanelCuoikyReport", typeof(RectTransform), typeof(PanelCuoikyReport));
            PanelCuoikyReport r = report.GetComponent<PanelCuoikyReport>();
            report.tag = "LessonReport";
            r.btnKhoeNgay = ShareButton(report);
            r.listStar = Stars(report, "Stars", 3);
            r.listStarListen = Stars(report, "StarsListen", 5);
            r.listStarSpeak = Stars(report, "StarsSpeak", 5);
            r.listStarWrite = Stars(report, "StarsWrite", 5);
            r.listStarRead = Stars(report, "StarsRead", 5);
            r.listStarListenTonghop = Stars(report, "StarsListenAll", 5);
            r.listStarSpeakTonghop = Stars(report, "StarsSpeakAll", 5);
            r.listStarReadTonghop = Stars(report, "StarsReadAll", 5);
            r.Listen = PrefabChild(report, "Listen", typeof(RectTransform));
            r.Speaking = PrefabChild(report, "Speaking", typeof(RectTransform));
            r.ReadingAndWriting = PrefabChild(report, "ReadingAndWriting", typeof(RectTransform));
            r.Listen.SetActive(false); r.Speaking.SetActive(false); r.ReadingAndWriting.SetActive(false);
            r.ListenParent = PrefabChild(r.Listen, "Rows", typeof(RectTransform));
            r.SpeakParent = PrefabChild(r.Speaking, "Rows", typeof(RectTransform));
            r.ReadAndWriteParent = PrefabChild(r.ReadingAndWriting, "Rows", typeof(RectTransform));
            r.TeacherCommentParent = PrefabChild(report, "TeacherComment", typeof(RectTransform));
            r.LineListenReport = ReportLine("LineListenReport");
            r.LineSpeakReport = ReportLine("LineSpeakReport", true);
            r.LineTeacherComment = ReportLine("LineTeacherComment");
            r.teacherCommnetListen = PrefabChild(report, "CommentListen", typeof(TMPro.TextMeshProUGUI));
            r.teacherCommnetSpeak = PrefabChild(report, "CommentSpeak", typeof(TMPro.TextMeshProUGUI));
            r.teacherCommnetReadAndWrite = PrefabChild(report, "CommentReadAndWrite", typeof(TMPro.TextMeshProUGUI));
            r.nameChildren = PrefabChild(report, "Name", typeof(TMPro.TextMeshProUGUI));
            r.totalPointCert = PrefabChild(report, "TotalPoint", typeof(TMPro.TextMeshProUGUI));
            r.level = PrefabChild(report, "Level", typeof(TMPro.TextMeshProUGUI));
            r.certImage = PrefabChild(report, "Certificate", typeof(Image));
            r.imgAvarta = PrefabChild(report, "Avatar", typeof(Image));
            r.certOption = new Sprite[3];
            r.slideOption = new Sprite[3];
            return report;
        }

        static GameObject RateAppPrefab()
        {
            GameObject rate = EngineHost.CreatePrefab("PanelRateApp", typeof(RectTransform), typeof(PanelRateApp));
            PanelRateApp r = rate.GetComponent<PanelRateApp>();
            r.listStarEnable = Stars(rate, "Stars", 5);
            r.step1 = PrefabChild(rate, "Step1");
            r.step2 = PrefabChild(rate, "Step2");
            r.step2.SetActive(false);
            return rate;
        }

        static GameObject AddStickerPrefab()
        {
            GameObject panel = EngineHost.CreatePrefab("PanelAddSticker", typeof(RectTransform), typeof(PanelAddSticker));
            PanelAddSticker p = panel.GetComponent<PanelAddSticker>();
            p.mStickerBox = PrefabChild(panel, "StickerBox", typeof(Animator));
            p.mStickerImg = PrefabChild(panel, "StickerImage", typeof(Image));
            p.mListConfestiVFX = PrefabChild(panel, "Confetti");
            PrefabChild(p.mListConfestiVFX, "Confetti0", typeof(ParticleSystem));
            return panel;
        }

        /// <summary>The notice pop-up: popUp1's child 2 is its button, with the label as child 0.</summary>
        static GameObject ThongBaoPrefab()
        {
            GameObject popup = EngineHost.CreatePrefab("PanelPopUpThongBao", typeof(RectTransform), typeof(Image), typeof(Button), typeof(PanelPopUpThongBaoUnLock));
            PanelPopUpThongBaoUnLock p = popup.GetComponent<PanelPopUpThongBaoUnLock>();
            p.popUp1 = PrefabChild(popup, "PopUp1");
            p.popUp1.SetActive(false);
            PrefabChild(p.popUp1, "Bg"); PrefabChild(p.popUp1, "Text");
            GameObject button = PrefabChild(p.popUp1, "Button", typeof(Image), typeof(Button));
            PrefabChild(button, "Label", typeof(Text));
            button.SetActive(false);
            p.popUp2 = PrefabChild(popup, "PopUp2", typeof(Image));
            p.popUp2.SetActive(false);
            p.popUp3 = PrefabChild(popup, "PopUp3");
            p.popUp3.SetActive(false);
            return popup;
        }
    }
}
