// Stand-in for the scene file PartRating (the stars after a lesson part, and the score upload): its root objects
// and Inspector values.
using UnityEngine;
using UnityEngine.UI;

namespace PlayerStandIn
{
    public static partial class SceneTable
    {
        [Scene("PartRating")]
        static void PartRating()
        {
            GameObject canvas = Canvas("Canvas");
            AnimtionStarRatingPart rating = Child<AnimtionStarRatingPart>(canvas, "AnimationStarRatingPart");
            rating.AnimationStar = Child<starFxController>(rating.gameObject, "AnimationStar").gameObject;
            rating.Character = Child<RectTransform>(rating.gameObject, "Character").gameObject;
            rating.Character.SetActive(false);
            rating.textGoodJob = Child<Text>(rating.gameObject, "TextGoodJob");
            rating.PhaoHoaGiayPrefab = EngineHost.CreatePrefab("PhaoHoaGiay", typeof(RectTransform));
            rating.Loading = Child<RectTransform>(rating.gameObject, "Loading").gameObject;
            rating.Loading.SetActive(false);
            Loadding loadding = Child<Loadding>(canvas, "Loadding");
            loadding.ObjLoadding = rating.Loading;
        }
    }
}
