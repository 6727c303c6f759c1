/*
 * Serializable bundle of turn audio: per-letter clips indexed by letter position, a whole-word
 * clip, and the pause after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CarHitLetter
{
    [Serializable]
    public class CarHitLetterAudioHelper
    {
        [Header("List audio clip of letter - Oder sensivite")]
        public AudioClip[] listAudioLetter;
        public AudioClip finishTurnWordAudio;
        public float timeDelayAfterWordAudio = 2f;
    }
}
