using System;
using UnityEngine;

public class ATTFramework : MonoBehaviour
{
    public event Action sentTrackingAuthorizationRequest;

    public void RequestTrackingATT()
    {
#if UNITY_IOS
        //This event is here in case you want to display your own dialog
        // before the Native ATT dialog shows.
        //When listening for this event please be sure to call RequestAuthorizationTracking()
        if (sentTrackingAuthorizationRequest != null)
            sentTrackingAuthorizationRequest();

        RequestAuthorizationTracking();
#endif
    }

    /// <summary>
    /// Requests tracking authorization permission on iOS devices.
    /// </summary>
    public void RequestAuthorizationTracking()
    {
#if UNITY_IOS
        AuthorizationTrackingReceived((int)UnityEngine.iOS.ATTrackingStatusBinding.GetAuthorizationTrackingStatus());
        UnityEngine.iOS.ATTrackingStatusBinding.RequestAuthorizationTracking();
#endif
    }


    void AuthorizationTrackingReceived(int status)
    {
        Debug.LogFormat("Tracking status received: {0}", status);
    }
}
