/*
 * Holds one inspector flag marking whether a game is an iSpeak game.
 */
using UnityEngine;

public class TypeGame : MonoBehaviour
{
    public bool isISpeakGame;
}
