using UnityEngine;

/// <summary>
/// Define common enum
/// </summary>

/// <summary>
/// EventID for UIGameManager's action
/// </summary>
public enum EventID
{
    None,
    OnTurnCorrect,
    OnTurnWrong,
    OnTurnTimeOut,
    OnPause,
    OnUnPause,
}

/// <summary>
/// Speaking-game outcome and voice events.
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
}
