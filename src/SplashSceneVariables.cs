/*
 * Two static flags shared process-wide; both are false until code sets them.
 */
using UnityEngine;

public class SplashSceneVariables
{
    public static bool loadedTimes ;
    public static bool isSetLanguage;
}
