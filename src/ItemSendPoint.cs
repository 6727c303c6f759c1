/*
 * UpPoint maps step keys to StepInfo. Each StepInfo gives a point, time, game type and rateTimeOut
 * text, plus per-round InfoPerRound entries keyed by string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UpPoint {
    public Dictionary<string, StepInfo> steps { get; set; }
}

[Serializable]
public class StepInfo {
    public float point { get; set; }
    public float time { get; set; }
    public string typeGame { get; set; }
    /// <summary>
    /// rateTimeOut is a string even though point and time are floats.
    /// </summary>
    public string rateTimeOut { get; set; }
    public Dictionary<string, InfoPerRound> result { get; set; }
}

public class InfoPerRound {
    public string content { get; set; }
    public float point { get; set; }
}
