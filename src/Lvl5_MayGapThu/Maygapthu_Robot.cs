/*
 * Moves a claw robot with a small state machine that Update drives each frame. It sweeps sideways
 * at 200 units per second, turning at anchored x 570 and -570, and in MOVEDOWN it descends at 400
 * units per second. robotStateMove remembers the last sideways direction so other code can resume
 * it. Reaching downMovePoint without a ball makes it rise empty and resume; touching a ball
 * instead carries it up and hands it to the game manager for checking. Returning to a sideways
 * move restores the collect button and the trigger collider.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Lvl5_MayGapThu
{
    public enum RobotState
    {
        MOVELEFT,
        MOVERIGHT,
        MOVEUP,
        MOVEDOWN,
        COLLECT
    };

    public class Maygapthu_Robot : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private Transform centerOfRobot;
        [SerializeField] private Maygapthu_GameManager gameManager;
        [SerializeField] private Maygapthu_CollectButton collectButton;
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip missSound;
        [SerializeField] private float downMovePoint = -320;
        [SerializeField] private float upMovePoint = 15;

        /// <summary>
        /// COLLECT and MOVEUP have no Update branch, so the robot stays put in those states apart
        /// from tweens.
        /// </summary>
        RobotState robotState = RobotState.MOVERIGHT;
        /// <summary>
        /// Set only when a sweep turns around, so before the first turn it holds the enum default,
        /// MOVELEFT.
        /// </summary>
        RobotState robotStateMove;

        public RobotState GetRobotStateMove()
        {
            return robotStateMove;
        }
        private void Update()
        {
            if (this.robotState == RobotState.MOVERIGHT)
            {
                GetComponent<RectTransform>().anchoredPosition += new Vector2(200 * Time.deltaTime, 0);
                if(GetComponent<RectTransform>().anchoredPosition.x > 570)
                {
                    robotState = RobotState.MOVELEFT;
                    robotStateMove = RobotState.MOVELEFT;
                }
            }
            else if (this.robotState == RobotState.MOVELEFT)
            {
                GetComponent<RectTransform>().anchoredPosition -= new Vector2(200 * Time.deltaTime, 0);

                if (GetComponent<RectTransform>().anchoredPosition.x < -570)
                {
                    robotState = RobotState.MOVERIGHT;
                    robotStateMove = RobotState.MOVERIGHT;
                }
            }
            else if (this.robotState == RobotState.MOVEDOWN)
            {
                GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, 400 * Time.deltaTime);
                // Reached without touching a ball. Switching to COLLECT first stops further
                // descent, so the empty-rise coroutine starts only once.
                if (GetComponent<RectTransform>().anchoredPosition.y < downMovePoint)
                {
                    robotState = RobotState.COLLECT;
                    StartCoroutine(OnCollectNoBall());
                }
            }
        }

        IEnumerator OnCollectNoBall()
        {
            if (missSound != null)
            {
                audioSource.PlayOneShot(missSound);
            }

            animator.SetTrigger("sad");
            GetComponent<RectTransform>().DOAnchorPosY(upMovePoint, 1);
            yield return new WaitForSeconds(1f);
            SetRobotState(robotStateMove);
        }

        private void OnTriggerEnter2D(Collider2D coll)
        {
            // The collider is switched off for any trigger contact, ball or not. SetRobotState
            // turns it back on only for a sideways state.
            GetComponent<CircleCollider2D>().enabled = false;

            if (coll.CompareTag("ball"))
            {
                StartCoroutine(CollectBall(coll));
            }
        }

        IEnumerator CollectBall(Collider2D coll)
        {
            SetRobotState(RobotState.COLLECT);
            coll.GetComponent<Rigidbody2D>().simulated = false;
            coll.transform.SetParent(this.gameObject.transform);
            coll.transform.DOMove(centerOfRobot.position, 1);
            coll.transform.DORotate(Vector3.zero, 1);
            animator.SetTrigger("collect");
            // The robot takes two seconds to grab and one to rise, and the answer is checked two
            // seconds after the rise begins.
            yield return new WaitForSeconds(2f);
            GetComponent<RectTransform>().DOAnchorPosY(upMovePoint, 1);
            gameManager.PlayRobotSound();
            yield return new WaitForSeconds(2f);
            gameManager.CheckAnswer(coll.gameObject);
        }

        public void SetRobotState(RobotState robotState_)
        {
            this.robotState = robotState_;

            // Only the sideways states put the collect button back and re-enable the collider, so
            // a grab or descent cannot be restarted mid-way.
            if(robotState_ == RobotState.MOVERIGHT || robotState_ == RobotState.MOVELEFT)
            {
                collectButton.GetComponent<Maygapthu_CollectButton>().MoveOnClickToOriginalPosition();
                GetComponent<CircleCollider2D>().enabled = true;
            }
        }
    }
}
