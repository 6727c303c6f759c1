/*
 * Eight constants, US_1 through US_8, with implicit values zero through seven.
 */
using UnityEngine;

public enum TYPE_NOTIFICATION 
{
    US_1,
    US_2,
    US_3,
    US_4,
    US_5,
    US_6,
    US_7,
    US_8,
}
