// Stand-in for the game's scene files: for each scene that src loads, its root objects, the component types on
// them and the Inspector values that the code needs and cannot get elsewhere. Null serialized references get blank
// placeholders from the engine stand-in when the scene is built.
using System;
using UnityEngine;

namespace PlayerStandIn
{
    public static class SceneTable
    {
        public static void Register()
        {
            EngineHost.SceneTable["SplashScene"] = SplashScene;
        }

        static void SplashScene()
        {
            AppConfig config = Root<AppConfig>("AppConfig");
            config.mServer = EServerDefine.E_SERVER_LAP;
            config.mLogConfig = ElogConfig.LOG_ON;
            config.mIsWin7Build = false;
            Root<APIRequest>("APIRequest");
            Root<APIHelper>("APIHelper");
            Root<DataManager>("DataManager");
            Root<UsingFirebaseAuth>("UsingFirebaseAuth");
            Root<UsingFirebaseAnalytic>("UsingFirebaseAnalytic");
            Root<LorrorixGameLoader>("LorrorixGameLoader");
            Root<TetEventManager>("TetEventManager");
            Root<SmGameCtrl>("SmGameCtrl");
            Root<SoundManager>("SoundManager");
            Root<TrackingDataController>("TrackingDataController");
            Root<EventISpeekManager>("EventISpeekManager");
            Root<CasePushNotificationCtrls>("CasePushNotificationCtrls");
            GameObject canvas = Canvas("Canvas");
            SplashController splash = Root<SplashController>("SplashController");
            splash.CanvasTranform = canvas.transform;
        }

        /// <summary>The canvas every scene has, tagged PopupRoot, with the popup and waiting-cycle singletons.</summary>
        static GameObject Canvas(string name)
        {
            GameObject canvas = new GameObject(name, typeof(RectTransform), typeof(Canvas));
            canvas.tag = "PopupRoot";
            Child<PopupManager>(canvas, "PopupManager");
            Child<WaitingCycle>(canvas, "CircleLoading");
            return canvas;
        }

        static T Root<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }
    }
}
