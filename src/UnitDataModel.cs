/*
 * DataUnit lists units. Each Unit holds an InfoUnit header and two Lesson lists, lessons and
 * activities, and a Lesson can carry a Sticker and a StepVideoCall. DataBanner is an independent
 * shape for a banner with image, audio, context and timing fields.
 */
using System.Collections.Generic;

public class DataBanner { 
   
	public int type { get; set; }
	public string imagePath { get; set; }
	public string audioPath { get; set; }
	public int context { get; set; }
    public int closeTime { get; set; }
    /// <summary>
    /// startTime and endTime are double while closeTime is int; no unit is stated for any of them.
    /// </summary>
    public double startTime { get; set; }
    public double endTime { get; set; }
}
public class DataUnit { 
	public List<Unit> data { get; set; }
}

public class Unit
{
	public List<Lesson> lessons { get; set; }
	/// <summary>
	/// activities uses Lesson, not the Activity class below.
	/// </summary>
	public List<Lesson> activities { get; set; }
	
	public InfoUnit info { get; set; }
}

/// <summary>
/// Declares no members.
/// </summary>
public class Activity
{

}

public class InfoUnit
{
	public string name { get; set; }
	public string description { get; set; }
	public string nameVi { get; set; }
	public string slug { get; set; }
	public int id { get; set; }
	public bool isActive { get; set; }
	public int levelId { get; set; }
	public string unitCode { get; set; }
	public string lessonCode { get; set; }
	public string descEn { get; set; }
}
public class Lesson
{
	public int id { get; set; }
	public string name { get; set; }
	public string description { get; set; }
	public bool isActive { get; set; }
	public string slug { get; set; }
	public string imgLearned { get; set; }
	public string imgNLearned { get; set; }
	public int unitId { get; set; }
	public string nameVi { get; set; }
	public Sticker sticker { get; set; }
	public StepVideoCall step { get; set; }
	/// <summary>
	/// Lesson has both id and lessonId as separate values.
	/// </summary>
	public int lessonId { get; set; }
	public int type { get; set; }
}

public class Sticker
{
	public int id { get; set; }
	public string filePath { get; set; }
	public string voicePath { get; set; }
	public int topicId { get; set; }
	/// <summary>
	/// defaultPos is a string, so any position it describes must be parsed before use.
	/// </summary>
	public string defaultPos { get; set; }
	public int lessonId { get; set; }
}

public class StepVideoCall
{
	public int id { get; set; }
	public string name { get; set; }
	public string video { get; set; }
	public int partId { get; set; }
}
