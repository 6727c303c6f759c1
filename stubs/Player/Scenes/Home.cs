// Stand-in for the scene file Home (the English roadmap): its root objects and Inspector values.
using UnityEngine;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("Home")]
        static void Home()
        {
            Canvas("Canvas");
        }
    }
}
