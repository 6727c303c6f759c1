/*
 * Keeps one static, process-wide dictionary mapping string keys to ResourceGame entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataPool
{
    public static Dictionary<string, ResourceGame> resources { get; set; }
}
