/*
 * Value-type record of five profile strings and an integer gender, which default to null and zero.
 */
using UnityEngine;

public struct ProfileData {
    public string profileid, token, avatarPath, name, birthday;
    public int gender;
}
