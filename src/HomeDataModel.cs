/*
 * DataHome wraps a list of Level entries. Each Level has text fields for name, song, vocabulary
 * and sentences, an active flag, and both an id and a levelId.
 */
using System.Collections.Generic;

public class DataHome { 
	public List<Level> data { get; set; }
}

public class Level
{
	public string name { get; set; }
	public string description { get; set; }
	public string slug { get; set; }
	public string song { get; set; }
	public string vocabulary { get; set; }
	public string spSentences { get; set; }
	public int id { get; set; }
	public bool isActive { get; set; }
	public int levelId { get; set; }
}
