/*
 * ProfileUser wraps a ProfileUserInfo with a result code. The info holds per-level progress for
 * two courses, last-week and overall statistics, live-class counts and averages, sticker lists and
 * a name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace StaticConfig
{
    [Serializable]
    public class ProfileUser
    {
        public ProfileUserInfo data { get; set; }
        public int resultCode { get; set; }
    }
    
    [Serializable]
    public class ProfileUserInfo
    {
        /// <summary>
        /// Both dictionaries are keyed by string; levelInfosMath has the same LevelInfo shape as
        /// levelInfos.
        /// </summary>
        public Dictionary<string, LevelInfo> levelInfos { get; set; }
        public Dictionary<string, LevelInfo> levelInfosMath { get; set; }
        public LastweekStatistical lastweekStatistical { get; set; }
        public ProfileStatistical profileStatistical { get; set; }
        public LiveClassInfo liveClassInfo { get; set; }
        public List<string> unlockedStickers { get; set; }
        public List<string> eventStickers { get; set; }
        public string name { get; set; }
    }

    [Serializable]
    public class LevelInfo
    {
        public List<string> lessonFinished { get; set; }
        /// <summary>
        /// pointAvg and the four skill scores are typed object, so they keep whatever the
        /// deserializer produced for the JSON value and must be converted before doing arithmetic.
        /// </summary>
        public System.Object pointAvg { get; set; }
        public System.Object listen { get; set; }
        public System.Object speak { get; set; }
        public System.Object read { get; set; }
        public System.Object write { get; set; }
        /// <summary>
        /// unitPoints values are object, while lessonPoints and partPoints are float.
        /// </summary>
        public Dictionary<string, System.Object> unitPoints { get; set; }
        public Dictionary<string, float> lessonPoints { get; set; }
        public Dictionary<string, float> partPoints { get; set; }
        public int totalWordLearned { get; set; }
        public int totalWordOfLevel { get; set; }
        public bool isFinishedLevel { get; set; }
    }

    /// <summary>
    /// Same members as ProfileStatistical, but declared as a separate type.
    /// </summary>
    [Serializable]
    public class LastweekStatistical
    {
        public List<string> lessonFinished { get; set; }
        public int totalWordLearned { get; set; }
        public int totalSentenceLearned { get; set; }
    }

    [Serializable]
    public class ProfileStatistical
    {
        public List<string> lessonFinished { get; set; }
        public int totalWordLearned { get; set; }
        public int totalSentenceLearned { get; set; }
    }

    [Serializable]
    public class LiveClassInfo
    {
        /// <summary>
        /// Both dictionaries are keyed by string; game counts are int and averages are float.
        /// </summary>
        public Dictionary<string, int> numGamesFinished { get; set; }
        public Dictionary<string, float> avgPoints { get; set; }
    }
}
