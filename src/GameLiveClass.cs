/*
 * Shapes the data exchanged for live classes. The response wrappers each pair an int resultCode
 * and a message with a payload: one class with its games, a list of class infos, a ranking or
 * reaction info. InfolLiveClass is reused as the info of DataLiveClass, as the list item of
 * DataListInfoLiveClass, and as the base of NextLiveClassInfo and PreviousLiveClassInfo, which add
 * no members.
 */
using System.Collections.Generic;

public class DataGameLiveClass
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public DataLiveClass data { get; set; }
}

public class DataListInfoLiveClass
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public List<InfolLiveClass> data { get; set; }
}
    
public class DataLiveClass
{
     public InfolLiveClass info { get; set; } 
     /// <summary>
     /// games uses the Data type, the same type that Games.jsonObj holds in the part detail model.
     /// </summary>
     public List<Data> games { get; set; }
}

public class InfolLiveClass {
    public int id { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string imagePath { get; set; }
    public string videoPath { get; set; }
    public string videoPath2 { get; set; }
    public string playingTime { get; set; }
    public int status { get; set; }

    public int num_star { get; set; }
    
    public int num_gift { get; set; }
    /// <summary>
    /// Start and end times for both sessions and current_time are plain strings; nothing here
    /// parses or compares them.
    /// </summary>
    public string start_time_1st { get; set; }
    public string start_time_2nd { get; set; }
    public string end_time_1st { get; set; }
    public string end_time_2nd { get; set; }
    public string current_time { get; set; }
    public int live_index { get; set; }
    public int numReact { get; set; }
    public int view_type { get; set; }
    public int lesson_id { get; set; }
    public int sortType { get; set; }
}

/// <summary>
/// Declares no members and nothing shown here derives from it.
/// </summary>
public class BaseLiveClass {
}
    
public class NextLiveClassInfo:InfolLiveClass { }

public class PreviousLiveClassInfo:InfolLiveClass { }
    
public class RankingLiveClass {
    public int resultCode { get; set; }
    public string message { get; set; }
    public List<DataRankingLiveClass> data { get; set; }
}

public class DataRankingLiveClass {
    public int rank { get; set; }
    
    public int profileid { get; set; }
    public string image { get; set; }
    public string name { get; set; }
}

public class ReactInfo
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public DataReactInfo data { get; set; }
}

public class DataReactInfo
{
    /// <summary>
    /// number is a separate value; nothing here ties it to the count of list.
    /// </summary>
    public List<string> list { get; set; }
    public int number { get; set; }
}
