/*
 * Three constants; IS_SHOW is zero and the default, and NONE is last.
 */
using UnityEngine;

public enum TYPE_ISPEAK_PANEL 
{
    IS_SHOW,
    IS_DISBALE,
    NONE,
}
