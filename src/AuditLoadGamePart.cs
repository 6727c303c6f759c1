/*
 * Holds one public static flag, false until other code sets it.
 */
using UnityEngine;

public class AuditLoadGamePart{
     public static bool reloadOrLearnAgain = false;
}
