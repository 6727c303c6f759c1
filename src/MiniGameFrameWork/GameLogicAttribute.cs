/*
 * Serializable holder of a single flag marking an answer correct.
 */
using System;
using UnityEngine;

namespace MiniGameFrameWork
{
    [Serializable]
    public class GameLogicAttribute
    {
        public bool mIsCorrectAnswer;
    }
}
