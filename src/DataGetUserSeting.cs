/*
 * Response shape for user settings: float arrays keyed by string, plus message and result code.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataGetUserSeting { 
   public Dictionary<string, float[]> data { get; set; }
   public string message { get; set; }
   public string resultCode { get; set; }
}
