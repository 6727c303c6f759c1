/*
 * Three constants; DAILY is zero and the default, and NONE is last.
 */
using UnityEngine;

public enum TYPE_GIFT_CATEGORY 
{
    DAILY,
    LEARN,
    NONE,
}
