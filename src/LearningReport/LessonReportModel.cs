/*
 * LessonReport wraps a LessonReportInfo with a result code. The info gives word and sentence
 * totals, an average point, a rank and one SkillDetail list per skill.
 */
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace LearningReport
{
    public class LessonReport
    {
        public  LessonReportInfo data { get; set; }
        public int resultCode { get; set; }
    }

    [System.Serializable]
    public class LessonReportInfo
    {
        public int totalWord { get; set; }
        public int totalSentence { get; set; }
        public float pointAvg { get; set; }
        public int rank { get; set; }
        public List<SkillDetail> listens { get; set; }
        public List<SkillDetail> speaks { get; set; }
        public List<SkillDetail> reads { get; set; }
        public List<SkillDetail> writes { get; set; }
    }
    
    /// <summary>
    /// Each entry pairs content and a point with two audio paths, one for the user and one for the
    /// system.
    /// </summary>
    public class SkillDetail
    {
        public string experience { get; set; }
        public string content { get; set; }
        public float point { get; set; }
        public string mp3OfUser { get; set; }
        public string mp3OfSystem { get; set; }
    }
}
