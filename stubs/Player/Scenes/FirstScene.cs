// Stand-in for the scene file FirstScene (sign-up and login): its root objects and Inspector values.
using UnityEngine;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("FirstScene")]
        static void FirstScene()
        {
            Canvas("Canvas");
        }
    }
}
