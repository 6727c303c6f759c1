/*
 * Routes events by EventID between components through one persistent dispatcher object. Listeners
 * register an Action<object> per ID, and PostEvent calls every callback registered for that ID
 * synchronously, with an optional parameter. The static extension methods let any MonoBehaviour
 * reach the same dispatcher through Instance, which Awake must set before any of them run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public enum EventID
{
    SWAP_AVATAR,

    SHOW_AVATAR,
    SHOW_AVATARS,

    AVATAR_GROW,
    AVATAR_IDLE,
    AVATAR_HIT,
    AVATAR_AGAIN,
    AVATAR_VICTORY,

    DISABLE_AVATAR_ALLGAME,
    ENABLE_AVATAR_ALLGAME,

    C_MATCH_0035,
    C_MATCH_0034,

    D_MATCH_0033,

    E_OIS_0036,

    F_MATCH_009,
    F_BUILD_0041,
    F_UNBUILD_0041,
    F_QUIXEXPLO_0010,
    F_RACINGRUN_0009,

    F_SING_0022,

    T_VIGHA,
    T_ATROI,

    // UIGameManager's actions (they were a second EventID in EnumDefine.cs).
    None,
    OnTurnCorrect,
    OnTurnWrong,
    OnTurnTimeOut,
    OnPause,
    OnUnPause,

    // MathManager/MathUIManager's events: the global EventID hides MATH_JALNENIX.EventID there.
    LIMIT_LESSON_NOT_ENOUGH_PRODUCT,
    LIMIT_LESSON_COMPLETE_PREVIOUS,
    LIMIT_PART_COMPLETE_PREVIOUS,
    LIMIT_LESSON_PER_WEEK,
    LIMIT_PART_FREE_PER_DAY,
    CONGRATULATION_COMPLETE_L1,
    LIMIT_LEVEL_COMING_SOON,
    NETWORK_ERROR,
    SHOW_LOADDING_MATH,
    SHOW_LOADING_SNOW,
    SHOW_INTRO_SNOW,
    OPEN_PANEL_LESSON,
    OPEN_PANEL_GAME,
    OPEN_PANEL_LEVEL,
    OPEN_PANEL_REPORT,
    SHOW_SCROLL_LEVEL_CURRENT,

}

public class EventDispatcher : MonoBehaviour
{
    private static EventDispatcher s_instance;

    #region Singleton

    public static EventDispatcher Instance;

    public static bool HasInstance()
    {
        return Instance != null;
    }

    private void Awake()
    {
        // Only the first dispatcher to wake becomes Instance and survives scene loads. Later ones
        // keep running but cannot be reached through Instance.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void DestroySingleton()
    {
        Destroy(gameObject);
    }

    #endregion

    private Dictionary<EventID, Action<object>> _listeners = new Dictionary<EventID, Action<object>>();

    public void RegisterListener(EventID eventID, Action<object> callback)
    {
        if (_listeners.ContainsKey(eventID))
        {
            _listeners[eventID] += callback;
        }
        else
        {
            // Storing null first lets += build the delegate, because null combined with a callback
            // is just that callback. Registering one callback twice makes it run twice per post.
            _listeners.Add(eventID, null);
            _listeners[eventID] += callback;
        }
    }

    public void PostEvent(EventID eventID, object param = null)
    {
        if (!_listeners.ContainsKey(eventID))
            return;

        Action<object> d = _listeners[eventID];
        if (d != null)
        {
            d(param);
        }
        else
        {
            // Once every callback has been removed, the stored delegate is null, and the empty
            // entry is dropped here on the next post.
            _listeners.Remove(eventID);
        }
    }

    public void RemoveListener(EventID eventID, Action<object> callback)
    {
        if (_listeners.ContainsKey(eventID))
        {
            // Delegate subtraction removes the last matching registration. Removing a callback
            // that was never added leaves the delegate unchanged.
            _listeners[eventID] -= callback;
            Debug.Log("Remove listenr: " + eventID);
        }
    }

    public void ClearAllListener()
    {
        _listeners.Clear();
    }
}

public static class EventDispatcherExtension
{
    public static void RegisterListener(this MonoBehaviour listener, EventID eventID, Action<object> callback)
    {
        // The listener argument is not used; every call goes to the shared Instance.
        EventDispatcher.Instance.RegisterListener(eventID, callback);
    }

    public static void PostEvent(this MonoBehaviour listener, EventID eventID, object param)
    {
        EventDispatcher.Instance.PostEvent(eventID, param);
    }

    public static void PostEvent(this MonoBehaviour sender, EventID eventID)
    {
        EventDispatcher.Instance.PostEvent(eventID, null);
    }

    public static void RemoveListener(this MonoBehaviour sender, EventID eventID, Action<object> callback)
    {
        EventDispatcher.Instance.RemoveListener(eventID, callback);
    }
}
