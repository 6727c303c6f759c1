/*
 * Three constants; IS_GET_WORD_PRONUN is zero and the default, and NONE is last.
 */
using UnityEngine;

public enum TYPE_ISPEAK_WORD 
{
    IS_GET_WORD_PRONUN,
    NOT_GET_WORD_PRONUN,
    NONE,
}
