/*
 * Reports the device's network reachability from Unity's Application.internetReachability, either
 * as a yes/no answer or as a debug log line naming the state.
 */
using UnityEngine;

public class CheckInternetConnection
{
    /// <summary>
    /// Returns false only for NotReachable; carrier data and local network both count as connected.
    /// </summary>
    public static bool CheckConnectionNow()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    
    public static void CheckConnectionStatus()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("NotReachable");
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            Debug.Log("ReachableViaCarrierDataNetwork");
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Debug.Log("ReachableViaLocalAreaNetwork");
        }
        else
        {
            // Reached only if Unity reports a reachability value other than the three checked
            // above.
            Debug.Log("DefaultText"); 
        }
    }
    
}
