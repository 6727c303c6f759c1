/*
 * Either closes itself or opens the live-class list with 1, logging the choice in analytics.
 */
using UnityEngine;

public class PopupJoinLiveClassNow : MonoBehaviour
{
    public static bool interaction = false;
    public void ClosePopup()
    {
        interaction = true;
        UsingFirebaseAnalytic.instance.ClosePopupJoinLiveClass();
        Destroy(gameObject);
    }

    public void JoinNow()
    {
        interaction = true;
        HomeManager.instance.OnClickListInfoLiveClass(1);
        UsingFirebaseAnalytic.instance.JoinLiveClassFromPopup();
        // JoinNow ends through ClosePopup, so the close event is logged as well.
        ClosePopup();
    }


}
