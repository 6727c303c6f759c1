/*
 * Plays the finish line's "Crack" animation on request; Awake replaces any Inspector-assigned
 * animator with the Animator on the same object.
 */
using UnityEngine;

namespace DuaNgua_Ver2
{
    public class DuaNguaFinishObj : MonoBehaviour
    {
        [SerializeField]
        Animator myAnimator;
        void Awake()
        {
            myAnimator = GetComponent<Animator>();
        }

        public void CrackLine()
        {
            myAnimator.Play("Crack");
            Debug.Log("crack line finish");
        }


        // Update is called once per frame
        void Update()
        {

        }
    }
}
