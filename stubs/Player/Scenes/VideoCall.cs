// Stand-in for the scene file VideoCall (the teacher-video lesson, lesson type 4): its root objects and Inspector
// values.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("VideoCall")]
        static void VideoCall()
        {
            GameObject canvas = Canvas("Canvas");
            GameObject camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            VideoLorrorixCall call = Child<VideoLorrorixCall>(canvas, "VideoLorrorixCall");
            call.vp = Child<VideoPlayer>(call.gameObject, "VideoPlayer");
            call.vpWait = Child<RectTransform>(call.gameObject, "VideoWait").gameObject;
            call.groupBtnQuit = Child<RectTransform>(call.gameObject, "GroupBtnQuit").gameObject;
            call.groupBtnQuit.SetActive(false);
            PopupLorrorixCallController popup = Child<PopupLorrorixCallController>(canvas, "PopupLorrorixCall");
            popup.popupQuit = Child<RectTransform>(popup.gameObject, "PopupQuit").gameObject;
            popup.popupError = Child<RectTransform>(popup.gameObject, "PopupError").gameObject;
            popup.gameObject.SetActive(false);
            call.popUpController = popup;
        }
    }
}
