/*
 * Shape of one notification as read through Newtonsoft.Json: sender fields, free-text content,
 * data and response, read and push flags, a time string and a numeric type.
 */
using Newtonsoft.Json;
using UnityEngine;

public class NotifyData {
    /// <summary>
    /// Required.Default lets _id be missing or null in the JSON without raising an error; the same
    /// holds for image, url and data.
    /// </summary>
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string _id { get; set; }
    public int userid { get; set; }
    public string name { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string image { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string url { get; set; }
    public string content { get; set; }
    public bool unread { get; set; }
    public bool isPushFCM { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string data { get; set; }
    public string time { get; set; }
    public int type { get; set; }
    public string response { get; set; }
}
