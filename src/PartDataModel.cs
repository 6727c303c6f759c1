/*
 * DataPart lists the parts of one lesson alongside a LessonInfoPart header. Each Part refers back
 * to its lesson through lessonId and carries its slug, image and partCode.
 */
using System.Collections.Generic;

public class DataPart
{
    public List<Part> parts { get; set; }
    public LessonInfoPart info { get; set; }

}

public class LessonInfoPart
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string lessonCode { get; set; }
    /// <summary>
    /// type is free text here, not an enum or number.
    /// </summary>
    public string type { get; set; }
}

public class Part
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public string imgPart { get; set; }
    public int lessonId { get; set; }
    public string partCode { get; set; }
}
