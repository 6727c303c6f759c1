/*
 * Exposes a bool UnityEvent that fires when OnMuteStateChanged receives a message string; isMuted
 * always reports false.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class MuteSwitchDetector : MonoBehaviour
{
    [Serializable]
    public class MuteSwitchChangedEvent : UnityEvent<bool> { }

    public MuteSwitchChangedEvent onMuteSwitchChanged;

    public bool isMuted
    {
        get
        {
            return false;
        }
    }

    private void Start()
    {
        // init the event
        if (onMuteSwitchChanged == null)
            onMuteSwitchChanged = new MuteSwitchChangedEvent();
    }

    private void OnDestroy()
    {
    }

    /*
     * When receiving an update from the plugin, invoke the event
     */
    private void OnMuteStateChanged(string message)
    {
        // Boolean.Parse accepts only "True" or "False", in any case and with surrounding
        // whitespace, and throws on anything else.
        bool mute = Boolean.Parse(message);
        onMuteSwitchChanged.Invoke(mute);
    }
    
    
}
