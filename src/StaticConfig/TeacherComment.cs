/*
 * TeacherComment holds a list of TeacherCommentData. Each entry gives the same TeacherCommentInfo
 * shape twice, as vi and en.
 */
using System;
using System.Collections.Generic;

namespace StaticConfig
{
    [Serializable]
    public class TeacherComment
    {
        public List<TeacherCommentData> data { get; set; }
    }

    [Serializable]
    public class TeacherCommentData
    {
        /// <summary>
        /// vi and en are public fields, while every other member in this file is a property.
        /// </summary>
        public TeacherCommentInfo vi;
        public TeacherCommentInfo en;
    }

    [Serializable]
    public class TeacherCommentInfo
    {
        public CommentWithStar listen { get; set; }
        public CommentWithStar speak { get; set; }
        /// <summary>
        /// readwrite sits alongside the separate read and write entries.
        /// </summary>
        public CommentWithStar readwrite { get; set; }
        public CommentWithStar read { get; set; }
        public CommentWithStar write { get; set; }
        public Summary summary { get; set; }
    }

    /// <summary>
    /// One text for each of s1 to s5, as separate properties rather than a list.
    /// </summary>
    [Serializable]
    public class CommentWithStar
    {
        public string s1 { get; set; }
        public string s2 { get; set; }
        public string s3 { get; set; }
        public string s4 { get; set; }
        public string s5 { get; set; }
    }

    [Serializable]
    public class Summary
    {
        public string gold { get; set; }
        public string silver { get; set; }
        public string copper { get; set; }
    }
}
