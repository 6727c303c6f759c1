/*
 * Login response: a username, a message, a result code and access_token, a list of Profile entries
 * pairing a profileid with its token.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResponseFromLogin {
    public List<Profile> access_token { get; set; }
    public string username { get; set; }
    public string message { get; set; }
    public int resultCode { get; set; }
}

public class Profile {
    public string profileid { get; set; }
    public string token { get; set; }
}
