/*
 * Base page addresses; callers append an endpoint string to each.
 */
using UnityEngine;

public class GlobalUtils
{
    public static string TERMS_OF_SERVICE = "https://www.kidsenglish.example/term-of-use";
    public static string PRIVACY_POLICY = "https://www.kidsenglish.example/privacy";
}
