/*
 * Persistent singleton event hub for iSpeak events. Each EventISpeakID maps to one multicast
 * Action<object>: RegisterListener chains callbacks onto it, PostEvent invokes the chain with an
 * optional parameter, and RemoveListener unchains them. The static extension methods let any
 * MonoBehaviour register or post through the singleton, so its Awake must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventISpeekManager : MonoBehaviour
{
    public static EventISpeekManager instance;
    public delegate void FinishISpeakSuccess();
    public FinishISpeakSuccess OnFinishISpeakSuccess;
    public delegate void FinishISpeakFailed();
    public FinishISpeakFailed OnFinishISpeakFailed;
    Dictionary<EventISpeakID, Action<object>> _listeners = new Dictionary<EventISpeakID, Action<object>>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }
    public void RegisterListener(EventISpeakID eventID, System.Action<object> callback)
    {
        if (_listeners.ContainsKey(eventID))
            _listeners[eventID] += callback;
        else
        {
            // The key is added with a null delegate; adding a callback to null yields a delegate
            // holding just that callback.
            _listeners.Add(eventID, null);
            _listeners[eventID] += callback;
        }
    }

    public void PostEvent(EventISpeakID eventID, System.Object param = null)
    {
        // Posting an id that has never been registered does nothing.
        if (!_listeners.ContainsKey(eventID)) return;
        // When every callback has been removed the delegate is null, and that post drops the key
        // instead of invoking anything.
        if (_listeners[eventID] != null)
            _listeners[eventID].Invoke(param);
        else
            _listeners.Remove(eventID);
    }

    public void RemoveListener(EventISpeakID eventID, Action<object> callback)
    {
        if (_listeners.ContainsKey(eventID))
        {
            // Removing a callback that is not in the chain leaves the chain unchanged.
            _listeners[eventID] -= callback;
        }
    }



    public void ClearAllListener()
    {
        _listeners.Clear();
    }

}



public static class EventDispatcherExtensionISpeak
{
    /// <summary>
    /// The MonoBehaviour receiver is not consulted; these calls only forward to the singleton.
    /// </summary>
    public static void RegisterListener(this MonoBehaviour listener, EventISpeakID eventID, Action<System.Object> callback)
    {
        EventISpeekManager.instance.RegisterListener(eventID, callback);
    }

    public static void PostEvent(this MonoBehaviour listener, EventISpeakID eventID, System.Object param)
    {
        EventISpeekManager.instance.PostEvent(eventID, param);
    }

    public static void PostEvent(this MonoBehaviour sender, EventISpeakID eventID)
    {
        EventISpeekManager.instance.PostEvent(eventID, null);
    }
}
