// Stand-in for the scene file ShowLoadingMain (the bird loading screen before another scene): its root objects.
using UnityEngine;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("ShowLoadingMain")]
        static void ShowLoadingMain()
        {
            GameObject canvas = Canvas("Canvas");
            ShowLoadingController loading = Child<ShowLoadingController>(canvas, "ShowLoadingController");
            loading.Bird = LoginObject(canvas, "Bird", false);
        }
    }
}
