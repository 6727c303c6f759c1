/*
 * Response shapes for account and login replies, read through Newtonsoft.Json: a plain message
 * response, a username-and-password login response that carries a token, and UserInfo. UserInfo
 * bundles the account's MainInfo, its list of ProfileInfo profiles and the same Profile token list
 * used by the login response. Properties marked Required.Default may be missing or null in the
 * JSON without the read failing; unmarked ones behave the same by default in Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class ResponseMessage {
    public string message { get; set; }
    public int resultCode { get; set; }

    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string phoneVip { get; set; }

    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string phone { get; set; }
    /// <summary>
    /// The attribute applies to verified even though a blank line separates them.
    /// </summary>
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]

    public string verified { get; set; }

    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string username { get; set; }
}

/// <summary>
/// isOfflineChannel is a string, not a bool, so its value has to be compared as text.
/// </summary>
public class ResponseLoginByUserNamePassword {
    public string message { get; set; }
    public int resultCode { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string isOfflineChannel { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string token { get; set; }
}

/// <summary>
/// Combines account details, profiles and tokens in one reply along with the usual message and
/// result code.
/// </summary>
public class UserInfo {
    public MainInfo info { get; set; }
    public List<ProfileInfo> users { get; set; }
    public List<Profile> access_token { get; set; }
    public string message { get; set; }
    public int resultCode { get; set; }
}

public class MainInfo {
    public int id { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string username { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string phone { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string password { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string full_name { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string email { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string address { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string birthday { get; set; }
    /// <summary>
    /// devices is a single string here, unlike the list in DataListDevice.
    /// </summary>
    public string devices { get; set; }
    public int status { get; set; }
    public int days_vip { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string active_state { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string attach_phone { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string is_voucher { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string active_code { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string voucher_id { get; set; }
    public int phone_validated { get; set; }
    public string created_at { get; set; }
    public string updated_at { get; set; }
    /// <summary>
    /// packages is a list of plain object, so its items keep whatever shape the deserializer gives
    /// them.
    /// </summary>
    public List<object> packages { get; set; }
}

public class ProfileInfo
{
    public int id { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string profile_name { get; set; }
    public string avatar { get; set; }
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public string birthday { get; set; }
    /// <summary>
    /// gender is an int, so when the property is missing from the JSON it stays 0.
    /// </summary>
    [JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int gender { get; set; }
    public string level { get; set; }
    public int status { get; set; }
    public int account_id { get; set; }
    public string created_at { get; set; }
    public string updated_at { get; set; }
    /// <summary>
    /// starting_level is an int while level is a string.
    /// </summary>
    public int starting_level { get; set; }
}
