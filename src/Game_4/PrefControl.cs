/*
 * Links a draggable piece to its animator and the letter part it moves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game_4
{
    public class PrefControl : MonoBehaviour
    {
        public Animator animator;
        public GameObject partLetter;
    }
}
