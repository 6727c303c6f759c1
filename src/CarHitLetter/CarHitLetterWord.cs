/*
 * Serializable class in the CarHitLetter namespace that holds no data.
 */
using UnityEngine;

namespace CarHitLetter
{
    [System.Serializable]
    public class CarHitLetterWord
    {
    }
}
