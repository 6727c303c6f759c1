/*
 * Math-course unit models. DataUnitMath lists UnitMath entries, each with a list of lessons and an
 * InfoMath header. LessonMath and LessonMathPart describe a lesson and refer back to a UnitMath
 * through unit and unitId. The two lesson types share the same members, except that LessonMath
 * also has a StickerMath sticker.
 */
using System.Collections.Generic;

public class UnitMath {
    /// <summary>
    /// lessons uses the general Lesson type, not LessonMath.
    /// </summary>
    public List<Lesson> lessons { get; set; }
    public InfoMath info { get; set; }


}

public class InfoMath
{
    /// <summary>
    /// title is typed object while the other text fields are strings.
    /// </summary>
    public object title { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string descEn { get; set; }
    public string slug { get; set; }
    public string unitCode { get; set; }
    public string nameVi { get; set; }
    public int categoryId { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public int position {  get; set; }
    /// <summary>
    /// createdAt and updatedAt are long here but object in the math lesson, part and sticker types.
    /// </summary>
    public long createdAt { get; set; }
    public long updatedAt { get; set; }
    public int levelId { get; set; }
    public string thumbnailPath { get; set; }
    public int courseId { get; set; }
}

public class LessonMath
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
    public string imgLearned { get; set; }
    public string imgNLearned { get; set; }
    public string lessonCode { get; set; }
    public string nameVi { get; set; }
    /// <summary>
    /// sortLevel and timestamp are typed object, so their values keep whatever form the JSON gave.
    /// </summary>
    public object sortLevel { get; set; }
    public object timestamp { get; set; }
    public int position { get; set; }
    public StickerMath sticker { get; set; }
    public int type { get; set; }
    /// <summary>
    /// unit refers to a UnitMath, whose lessons list holds Lesson rather than LessonMath.
    /// </summary>
    public UnitMath unit { get; set; }
    public int unitId { get; set; }
}

public class LessonMathPart
{
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string slug { get; set; }
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
    public string imgLearned { get; set; }
    public string imgNLearned { get; set; }
    public string lessonCode { get; set; }
    public string nameVi { get; set; }
    public object sortLevel { get; set; }
    public object timestamp { get; set; }
    public int position { get; set; }
    public int type { get; set; }
    public UnitMath unit { get; set; }
    public int unitId { get; set; }

}

public class DataUnitMath {
    public List<UnitMath> data { get; set; }
}

/// <summary>
/// Math sticker with its own name, code, type and active flag in addition to the file, voice, topic
/// and position fields of Sticker.
/// </summary>
public class StickerMath
{
    public int id { get; set; }
    public string name { get; set; }
    public int type { get; set; }
    public string description { get; set; }
    public bool isActive { get; set; }
    public string code { get; set; }
    public string filePath { get; set; }
    public string voicePath { get; set; }
    public int topicId { get; set; }
    public string defaultPos { get; set; }
    public object createdAt { get; set; }
    public object updatedAt { get; set; }
}
