/*
 * Marks one answer choice as right or wrong and gives its feedback. SendAnswear shows a linked
 * object, then either plays the shared particle at this choice or tints its Image. HideObj locks
 * the choice against further hits and deactivates it after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DuaNgua_Ver2
{
    public class DuaNguaAnswear : MonoBehaviour
    {
        public bool isCorrectAnswear;
        public bool canTriger = true;

        [SerializeField]
        GameObject objSendAnswear;

        [SerializeField]
        private float timeDelayHide = 1f;

        [SerializeField]
        ParticleSystem correctParticle;

        [SerializeField]
        Color colorWrong = Color.red;

        void Start()
        {

        }

        public void SendAnswear()
        {
            if (objSendAnswear != null)
            {
                objSendAnswear.SetActive(true);
            }

            if(isCorrectAnswear)
            {
                // The particle is moved here before it plays, so one particle system can serve
                // every correct choice.
                correctParticle.gameObject.transform.position = transform.position;
                correctParticle.Play();
            }
            else
            {
                GetComponent<Image>().color = colorWrong;
            }
        }

        public void HideObj()
        {
            // Cleared at once, before the delayed deactivation, so the player's trigger check
            // ignores this choice while it is still visible.
            canTriger = false;
            StartCoroutine(DelayHide());
        }

        IEnumerator DelayHide()
        {
            yield return new WaitForSeconds(timeDelayHide);
            gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
