// Stand-in for the game's scene files: for each scene that src loads, its root objects, the component types on
// them and the Inspector values that the code needs and cannot get elsewhere. Null serialized references get blank
// placeholders from the engine stand-in when the scene is built.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    /// <summary>Marks a builder of SceneTable as the scene of that name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string Name;
        public SceneAttribute(string name) { Name = name; }
    }

    /// <summary>One partial file per scene under Scenes/; each builder is marked [Scene("Name")].</summary>
    public static partial class SceneTable
    {
        public static void Register()
        {
            foreach (MethodInfo builder in typeof(SceneTable).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                SceneAttribute scene = builder.GetCustomAttribute<SceneAttribute>();
                if (scene != null)
                    EngineHost.SceneTable[scene.Name] = (Action)Delegate.CreateDelegate(typeof(Action), builder);
            }
        }

        [Scene("SplashScene")]
        static void SplashScene()
        {
            Managers();
            GameObject canvas = Canvas("Canvas");
            SplashController splash = Root<SplashController>("SplashController");
            splash.CanvasTranform = canvas.transform;
            GameObject banner = EngineHost.CreatePrefab("PanelBanner", typeof(RectTransform), typeof(PanelBanner));
            GameObject content = EngineHost.CreatePrefab("Banner", typeof(RectTransform));
            content.transform.SetParent(banner.transform, false);
            content.transform.SetAsFirstSibling();   // before the placeholders of PanelBanner's own fields
            EngineHost.CreatePrefab("Image", typeof(Image)).transform.SetParent(content.transform, false);   // PanelBanner.LoadImage
            splash.PanelBanner = banner;
        }

        /// <summary>The managers a first scene holds; each keeps itself across scene loads.</summary>
        internal static void Managers()
        {
            AppConfig config = Root<AppConfig>("AppConfig");
            config.mServer = EServerDefine.E_SERVER_LAP;
            config.mLogConfig = ElogConfig.LOG_ON;
            config.mIsWin7Build = false;
            Root<APIRequest>("APIRequest");
            Root<APIHelper>("APIHelper");
            Root<DataManager>("DataManager").jalnenixPlayerPrefs = new JalnenixPlayerPrefs
            {
                localDownloadPart = new PlayerPrefsInfoDownloadPart { key = "InfoDownloadParts" }   // the download list's own PlayerPrefs key
            };
            Root<UsingFirebaseAuth>("UsingFirebaseAuth");
            Root<UsingFirebaseAnalytic>("UsingFirebaseAnalytic");
            Root<LorrorixGameLoader>("LorrorixGameLoader");
            TetEvent(Root<TetEventManager>("TetEventManager"));   // Scenes/HomeSticker.cs
            Root<SmGameCtrl>("SmGameCtrl");
            Root<SoundManager>("SoundManager");
            Root<TrackingDataController>("TrackingDataController");
            Root<EventISpeekManager>("EventISpeekManager");
            Root<EventDispatcher>("EventDispatcher");
            Root<CasePushNotificationCtrls>("CasePushNotificationCtrls").userNotificationAll = ReminderTexts();   // Scenes/Home.cs
        }

        /// <summary>The canvas every scene has, tagged PopupRoot, with the popup and waiting-cycle singletons.</summary>
        internal static GameObject Canvas(string name)
        {
            GameObject canvas = new GameObject(name, typeof(RectTransform), typeof(Canvas));
            canvas.tag = "PopupRoot";
            Child<PopupManager>(canvas, "PopupManager");
            Child<WaitingCycle>(canvas, "CircleLoading");
            return canvas;
        }

        internal static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        internal static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }
    }
}
