/*
 * Serializable per-turn data: question and replay clips, the correct answer text, and answer slots
 * that each pair a transform with answer text and a clip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lv5_BongRo
{
    [System.Serializable]
    public class BasketTurn
    {
        [SerializeField] public AudioClip questionSounds;
        [SerializeField] public AudioClip questionReplay;
        [SerializeField] public int numTurn;
        [SerializeField] public string answerCorrect;
        /// <summary>
        /// The game manager copies entry i into its i-th answer ball, so this list must not be
        /// longer than that ball list.
        /// </summary>
        [SerializeField] public List<TurnPosition> turnPositions;

    }

    [System.Serializable]
    public class TurnPosition
    {
        [SerializeField] public Transform transformAnswer;
        [SerializeField] public string answer;
        [SerializeField] public AudioClip audioAnswer;
    }
}
