/*
 * DataPartDetail gives the games of one part plus an InfoPart header.
 */
using System.Collections.Generic;

public class DataPartDetail
{
	public List<Games> games { get; set; }
	public InfoPart info { get; set; }
}

public class Games
{
    public string name { get; set; }
    public string description { get; set; }
    public string json { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public int platformId { get; set; }
    public int partId { get; set; }
    /// <summary>
    /// Games keeps both json as raw text and jsonObj as a Data object. They are separate
    /// properties, and this class never fills one from the other.
    /// </summary>
    public Data jsonObj { get; set; }
}

public class InfoPart
{
    public string name { get; set; }
    public string description { get; set; }
    public string slug { get; set; }
    public int id { get; set; }
    public bool isActive { get; set; }
    public int lessonId { get; set; }
    public string imgPart { get; set; }
    public string lessonCode { get; set; }
}
