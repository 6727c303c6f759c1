/*
 * Checks each ball the robot brings back against result slots whose child names hold the letters
 * still needed. A match moves the ball into its slot, shows the letter and renames the slot to "."
 * so it cannot match again. A miss drops the ball back into the ball group with physics on. In
 * both cases the robot resumes its last sideways direction, unless every slot is filled, in which
 * case the round ending object is shown.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Lvl5_MayGapThu
{
    public class Maygapthu_GameManager : MonoBehaviour
    {
        [SerializeField] private bool isHideBallGame = true;

        [SerializeField] private Transform ballGroup;
        [SerializeField] private GameObject charResultGroup;
        [SerializeField] private GameObject robot;

        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip robotSound;
        [SerializeField] private AudioClip incorrectSound;
        [SerializeField] private AudioClip correctSound;
        [SerializeField] private ParticleSystem starExplosion;
        [SerializeField] private GameObject OnRoundEnding;

        private int answerCount;

        public void CheckAnswer(GameObject ball)
        {
            // Compares the ball's child Text with slot names in child order and takes the first
            // match, so a repeated letter fills the earliest unfilled slot first.
            for (int i = 0; i < charResultGroup.transform.childCount; i++)
            {
                if (ball.GetComponentInChildren<Text>().text == charResultGroup.transform.GetChild(i).name)
                {
                    StartCoroutine(OnCorrectAnswer(ball, i));
                    return;
                }
            }

            StartCoroutine(OnIncorrectAnswer(ball));
        }

        IEnumerator OnCorrectAnswer(GameObject ball, int charIndex)
        {
            // Counted at once, before the animation, and compared with the slot count to end the
            // round; with 4 slots, the fourth match ends it.
            answerCount++;
            Transform currentCharInResultBox = charResultGroup.transform.GetChild(charIndex);

            ball.transform.DOMove(charResultGroup.transform.GetChild(charIndex).position, 1);
            yield return new WaitForSeconds(1f);
            starExplosion.transform.position = ball.transform.position;
            starExplosion.Play();
            // The slot's first child is shown only when isHideBallGame is false.
            if (!isHideBallGame) currentCharInResultBox.GetChild(0)?.gameObject.SetActive(true);
            currentCharInResultBox.GetComponent<Text>().text = currentCharInResultBox.name;
            currentCharInResultBox.name = ".";
            ball.SetActive(false);
            audioSource.PlayOneShot(correctSound);
            robot.GetComponent<Animator>().SetTrigger("happy");
            yield return new WaitForSeconds(1f);
            ball.GetComponent<Maygapthu_Ball>().PlayAnswerVoice();
            if (answerCount == charResultGroup.transform.childCount)
            {
                OnRoundEnding.SetActive (true);
            }
            else
            {
                Maygapthu_Robot robotScript = robot.GetComponent<Maygapthu_Robot>();
                robotScript.SetRobotState(robotScript.GetRobotStateMove());
            }
        }

        IEnumerator OnIncorrectAnswer(GameObject ball)
        {
            audioSource.PlayOneShot(incorrectSound);
            // Putting the ball back under ballGroup and re-enabling its rigidbody undoes the
            // robot's grab, which parented it to the robot and turned physics off.
            ball.transform.SetParent(ballGroup);
            ball.GetComponent<Rigidbody2D>().simulated = true;
            robot.GetComponent<Animator>().SetTrigger("sad");
            yield return new WaitForSeconds(1f);
            Maygapthu_Robot robotScript = robot.GetComponent<Maygapthu_Robot>();
            robotScript.SetRobotState(robotScript.GetRobotStateMove());
        }

        public void PlayRobotSound()
        {
            audioSource.PlayOneShot(robotSound);
        }
    }
}
