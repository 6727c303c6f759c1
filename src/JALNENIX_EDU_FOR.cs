/*
 * Two constants: ENGLISH, the zero default, and MATH.
 */
using UnityEngine;

public enum JALNENIX_EDU_FOR 
{
    ENGLISH,
    MATH,
}
