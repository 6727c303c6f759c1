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
            GameObject activityRow = PrefabChild(activityCar, "Car");
            PrefabChild(activityRow, "Wheel"); PrefabChild(activityRow, "Top");
            PrefabChild(activityRow, "Activities");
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
