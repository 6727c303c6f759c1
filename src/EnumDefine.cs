/*
 * Ten event constants with implicit values; None is zero and so the default value.
 */
using UnityEngine;

/// <summary>
/// Define common enum
/// </summary>

public enum EventISpeakID
{
    None,
    OnFinishSuccess,
    OnFinishFailed,
    OnTimeOut,
    OnSpeakVoiceStart,
    OnSpeakRepeat,
    OnExcellent,
    OnGoodjob,
    OnFinishScore,
    OnSpeakhint,
}
