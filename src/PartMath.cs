/*
 * Math-course counterparts of the part and level models. DataPartMath lists PartMath entries with
 * an InfoMath header, and DataLevelMath lists LevelMath entries. Each PartMath embeds its
 * LessonMathPart.
 */
using System.Collections.Generic;

public class PartMath {
    public string name { get; set; }
    public string description { get; set; }
    public string slug { get; set; }
    public string imgPart { get; set; }
    public string partCode { get; set; }
    public int versionMatch { get; set; }
    public int id { get; set; }
    public int lessonId { get; set; }
    public bool isActive { get; set; }
    /// <summary>
    /// createdAt and updatedAt are typed object, so they hold whatever value the JSON carries;
    /// InfoMath types the same names as long.
    /// </summary>
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
    /// <summary>
    /// song, vocabulary and spSentences are nullable here, so a null stays null. In LevelMath the
    /// same names are plain int and cannot hold null.
    /// </summary>
    public int? song { get; set; }
    public int? vocabulary { get; set; }
    public int? spSentences { get; set; }
    public int position { get; set; }
    public LessonMathPart lesson { get; set; }
}

public class DataPartMath {
    public List<PartMath> parts { get; set; }
    public InfoMath info { get; set; }
}

public class LevelMath
{
    public string name { get; set; }
    public string description { get; set; }
    public string slug { get; set; }
    public string levelCode { get; set; }
    public int song { get; set; }
    public int vocabulary { get; set; }
    public int spSentences { get; set; }
    public int levelId { get; set; }
    public int position { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
    public int courseId { get; set; }
}

public class DataLevelMath {
    public List<LevelMath> data { get; set; }
}
