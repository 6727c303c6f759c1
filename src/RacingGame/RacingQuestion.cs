using System;
using UnityEngine;

namespace RacingGame
{
    /// <summary>
    /// One picture question, read with JsonHelper from QuestionsConfig.txt. The paths name assets
    /// in the game's bundle; QuestionController loads the sprites and clips into the run-time
    /// fields, which are not part of the JSON.
    /// </summary>
    [Serializable]
    public class RacingQuestion
    {
        /// <summary>
        /// LEFT is 0 and RIGHT is 1, the same numbering as eAnswerPos, which SetAnswer compares it
        /// with as an int.
        /// </summary>
        public enum QuestionAnswer
        {
            LEFT,
            RIGHT
        }

        public int QuestionID;
        public string Question;
        public QuestionAnswer RightAnswer;
        public string LeftImagePath;
        public string RightImagePath;
        public string SoundPath;
        public string LeftSoundPath;
        public string RightSoundPath;

        [NonSerialized] public Sprite LeftImage;
        [NonSerialized] public Sprite RightImage;
        [NonSerialized] public AudioClip QuestionAudio;
        [NonSerialized] public AudioClip LeftVoiceAudio;
        [NonSerialized] public AudioClip RightVoiceAudio;
    }
}
