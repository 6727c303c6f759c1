/*
 * Data shapes for a game description read through Newtonsoft.Json. DataGame wraps a result code
 * and Data. Data lists questions, answers, characters and selections, and each one carries
 * positions, media paths and per-item resources. Members marked Required.Default may be absent
 * from the JSON without an error and then keep their default. Several index and timeout members
 * are typed object, so they hold whatever JSON value type arrives.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DataGame{
    public int resultCode{get;set;}
    public Data data{get;set;}
}

public class Data{
    public int id{get;set;}
    public string name{get;set;}
	public string description{get;set;}
    public string image{get;set;}
    public string video{get;set;}
    public string sub_video{get;set;}
    public List<Question> questions{get;set;}
    public List<Answer> answers{get;set;}

    /// <summary>
    /// Optional in the JSON; when absent the list stays null, so readers must check it before
    /// iterating.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public List<Character> characters{get;set;}
    [JsonProperty(Required = Required.Default)]
    public List<AdditionalItems> selections{get;set;}

    public string platform_code{get;set;}
    [JsonProperty(Required = Required.Default)]
    public string pack_file{get;set;}
    [JsonProperty(Required = Required.Default)]
    public string pack_file_ios{get;set;}

    [JsonProperty(Required = Required.Default)]
    public string pack_file_window{get;set;}

    public int appearanceTime{get;set;}
    public int rankingTime{get;set;}
}

public class AdditionalItems
{
    public int id{get;set;}

    /// <summary>
    /// Typed object so the JSON may supply a number, string or other token here.
    /// </summary>
    [JsonProperty(Required = Required.Default)]
    public System.Object index{get;set;}

    [JsonProperty(Required = Required.Default)]
    public List<MappingInfo> resource{get;set;}
}

public class MappingInfo
{
	public string image{get;set;}
	public Vector3 localPos{get;set;}
}

public class Character
{
    public int id{get;set;}
    [JsonProperty(Required = Required.Default)]
    public System.Object index{get;set;}
    public string code{get;set;}
    public List<Vector3> localPos{get;set;}
    public List<AnimDescription> resource{get;set;}
}

public class AnimDescription
{
    public string status{get;set;}
    public string action{get;set;}
    [JsonProperty(Required = Required.Default)]
    public float scale{get;set;}
    [JsonProperty(Required = Required.Default)]
    public List<Vector3> targetPos{get;set;}
    public int map_action{get;set;}
    public float alpha{get;set;}
}

public class Question{
	public int id{get;set;}
	public Vector3 localPos{get;set;}
  	public string image{get;set;}
	public string voice{get;set;}
	public string video{get;set;}
   	public string text{get;set;}
}

/// <summary>
/// Uses a public field rather than a property; the dictionary starts null until it is assigned.
/// </summary>
public class TuDongAm{
	public Dictionary<string, TrueFalse> tuDongAmIspeak;
}

public class TrueFalse{
	/// <summary>
	/// Both lists start empty, so they are non-null unless they are later set to null.
	/// </summary>
	public List<string> approximate = new List<string>();
	public List<string> right = new List<string>();
}

public class Answer{
  	/// <summary>
  	/// Nullable, so a missing or null id stays null instead of becoming 0.
  	/// </summary>
  	[JsonProperty(Required = Required.Default)]
  	public int? id{get;set;}
  	[JsonProperty(Required = Required.Default)]
  	public System.Object index{get;set;}
  	public List<Node> resource{get;set;}
	public float radius{get;set;}
}

public class Node{
	public List<Vector3> localPos{get;set;}
	public string file_path{get;set;}
	public bool value{get;set;}
	public string voice_path{get;set;}
	public string text{get;set;}
	public int map_action{get;set;}

	/// <summary>
	/// Typed object, so the JSON may give any value kind here.
	/// </summary>
	public System.Object timeout{get;set;} 
}
