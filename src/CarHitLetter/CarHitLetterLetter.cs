/*
 * Animates a letter's text between its spot in the play area and the tagetStart object.
 * StartComeToTaget remembers the current position, jumps the text to tagetStart at half scale,
 * then tweens it back to full scale over timeToTaget, which Start copies from the master's
 * timeDelayStart. After a correct hit, ComeToBoxText records the letter index, plays the hit sound
 * and tweens the text back to tagetStart. DelaytoHide then reports the index to the master through
 * CorrectOne and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CarHitLetter
{
    public class CarHitLetterLetter : MonoBehaviour
    {
        public GameObject tagetStart;
        private Vector3 mypos;
        private Text myText;
        CarHitLetterMaster gameMaster;
        public int myId;
        public float timeToTaget = 1f;
        public float timeBackTextBox = 1f;
        public Vector3 scaleDownSize = new Vector3(0.7f, 0.7f, 0.7f);

        // Start is called before the first frame update
        void Start()
        {
            gameMaster = GetComponentInParent<CarHitLetterMaster>();
            this.timeToTaget = gameMaster.timeDelayStart;
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void StartComeToTaget()
        {
            // The position must be captured before the jump below, because it is the tween's
            // destination.
            mypos = transform.position;
            myText = gameObject.GetComponent<Text>();
            myText.enabled = false;
            transform.localScale = Vector3.one * .5f;
            transform.position = tagetStart.transform.position;
            myText.enabled = true;
            transform.DOMove(mypos, this.timeToTaget, false);
            gameObject.transform.DOScale(Vector3.one, this.timeToTaget);
        }

        private IEnumerator ComeToTaget()
        {
            yield return new WaitForSeconds(this.timeToTaget);
        }

        public void ComeToBoxText(int id)
        {
            myId = id;
            try
            {
                gameObject.GetComponent<AudioSource>().Play();
            }
            catch (System.Exception)
            {
                Debug.Log("play hit sound fall");
                throw;
            }
            // myText is only assigned in StartComeToTaget, so that call must already have happened
            // before a letter can be sent to the box.
            myText.enabled = true;
            gameObject.transform.DOMove(tagetStart.transform.position, timeBackTextBox, false);
            gameObject.transform.DOScale(scaleDownSize, this.timeBackTextBox);
            gameObject.transform.DORotate(new Vector3(0, 0, 0), this.timeBackTextBox / 2f, RotateMode.Fast);
            StartCoroutine(DelaytoHide(this.timeBackTextBox));
        }
        
        private IEnumerator DelaytoHide (float time)
        {
            yield return new WaitForSeconds(time);
            this.myText.enabled = false;
            this.gameMaster.CorrectOne(this.myId);
            Destroy(gameObject);
        }
    }
}
