/*
 * Serializable player record holding a name, a main-character flag and a score.
 */
using System;
using UnityEngine;
[Serializable]
public class PlayerTest
{
    public string name;
    public bool isMainCharacter = false;
    public double score = 0;
}
