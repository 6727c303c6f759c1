/*
 * Drives a basketball throw. An upward swipe picks the right, middle or left basket and plays the
 * hand throw animation, then after a short delay the ball jumps to that basket with DOTween. When
 * the jump ends, CheckResult compares the chosen BallAnswerScript's answer with the manager's
 * answer for the turn and plays the correct or wrong sounds and basket animation. Later it
 * recenters the ball and asks the manager for the next or the same question. The result field acts
 * as the round state: input is read only while it is NONE, and ResetBallFinish sets it back to
 * NONE. Most follow-up steps are scheduled with TaskUtil.Delay, so several timers run at once
 * after each throw.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Lv5_BongRo
{
    public class BallAction_Script : MonoBehaviour
    {
        [Header("Player")]
        public GameObject playerMain;

        [Header("Animation for Hand")]
        public Animator anim;

        public Animator animBall;

        /// <summary>
        /// World-space press position and latest pointer position of the current swipe.
        /// </summary>
        Vector2 startPos;
        Vector2 endPos;
        public float jumpPower;
        public int numJump;
        Vector2 x_RightPoint;
        Vector2 y_RightPoint;

        Vector2 x_LeftPoint;
        Vector2 y_LeftPoint;

        Vector2 ballEndPoint1;
        Vector2 ballEndPoint2;
        Vector2 ballEndPoint3;

        bool allowHoldDrag;
        bool allowPress;

        [Header("RigidBody2D")]
        public Rigidbody2D rb;

        [Header("Check Current Answer")]
        public BallAnswerScript ballAnswerRight;

        [Header("Check Current Answer")]
        public BallAnswerScript ballAnswerLeft;

        [Header("Check Current Answer")]
        public BallAnswerScript ballAnswerMid;

        [Header("CurrentAnswer")]
        public BallAnswerScript ballAnswerCurrent;

        public Basketball_GameManager manager;

        [SerializeField] private Canvas canvas;

        [SerializeField] private BasketballWall_Script resetBall;

        [SerializeField] private BasketAnim_Script basketAnim;

        [SerializeField] private SoundManager soundManager;

        //renderer của quả bóng 
        [SerializeField] private MeshRenderer meshBall;

        /// <summary>
        /// Minimum swipe length in world units; a release over a shorter distance starts no throw.
        /// </summary>
        float maxDis = 1f;

        /// <summary>
        /// Seconds after CheckResult before CheckPositionSOfTurn recenters the ball and the next or
        /// same question is set.
        /// </summary>
        public float timeAppearTurnNew;
        /// <summary>
        /// Cleared when a throw starts and set again later through SetCanPress; presses and
        /// releases count only while it is true.
        /// </summary>
        public bool canPress;
        public bool isTrigger;
        public bool isStartPress;

        //trạng thái kết quả
        public STATE_RESULT result = STATE_RESULT.NONE;

        private void Awake()
        {
        }

        void Start()
        {
            allowPress = true;
            allowHoldDrag = false;
            result = STATE_RESULT.NONE;
        }

        /// <summary>
        /// Sets canPress to isCanPress through TaskUtil.Delay after time seconds, instead of inside
        /// this call.
        /// </summary>
        public void SetCanPress(float time, bool isCanPress)
        {
            TaskUtil.Delay(this, () =>
                                 {
                                     canPress = isCanPress;
                                 }, time);
        }

        // Update is called once per frame
        void Update()
        {
            // The face angles are rebuilt each frame from fixed points. The right line points
            // straight up, so 90 minus the 20 degree recoil gives 70. The left line points
            // straight down, so -90 minus 20 gives -110, whose absolute value is 110. A swipe at 0
            // to 70 degrees throws right, 70 to 110 throws to the middle, and 110 to 180 throws
            // left.
            int angleZ1 = 0;
            int angleZ2 = 180;
            int recoilBallAngle = 20;
            x_RightPoint = new Vector2(1.5f, -5f);
            y_RightPoint = new Vector2(1.5f, 5f);
            Vector2 fromRightToRight = y_RightPoint - x_RightPoint;
            float angleFaceRight = Mathf.Atan2(fromRightToRight.y, fromRightToRight.x) * Mathf.Rad2Deg - recoilBallAngle;
            x_LeftPoint = new Vector2(-1.5f, -5f);
            y_LeftPoint = new Vector2(-1.5f, 5f);
            Vector2 fromRightToLeft = x_LeftPoint - y_LeftPoint;
            float angleFaceLeft = Mathf.Abs(Mathf.Atan2(fromRightToLeft.y, fromRightToLeft.x) * Mathf.Rad2Deg - recoilBallAngle);
            // Taken before endPos is refreshed below, so the release check uses the pointer
            // position from the previous frame.
            float distance = Vector2.Distance(endPos, startPos);

            if (Input.GetMouseButtonDown(0) && canPress && result == STATE_RESULT.NONE)
            {
                // A press starts only when input is allowed and no throw is in progress.
                startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                allowPress = false;
                allowHoldDrag = true;
                isStartPress = true;
            }

            if (isStartPress)
            {
                endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 fromStartToEndTouch = endPos - startPos;
                // Swipe direction in degrees from -180 to 180, where 0 points right and 90 points
                // straight up.
                float angleZTouch = Mathf.Atan2(fromStartToEndTouch.y, fromStartToEndTouch.x) * Mathf.Rad2Deg;

                Debug.DrawLine(startPos, endPos, Color.red);
                allowHoldDrag = false;
                if (Input.GetMouseButtonUp(0) && canPress && distance > maxDis && result == STATE_RESULT.NONE)
                {
                // A downward swipe (negative angle) cancels the throw. Input is blocked, then
                // restored 3 seconds later with result reset to NONE.
                if (angleZTouch < 0)
                {
                    canPress = false;
                    SetCanPress(3f, true);
                    TaskUtil.Delay(this, () =>
                                         {
                                             allowPress = true;
                                             allowHoldDrag = true;
                                             result = STATE_RESULT.NONE;
                                         }, 3f);
                    return;
                }
                else
                {
                    allowPress = false;
                    SetCanPress(0f, false);
                }

                // From here the throw is committed. The ball animation is scheduled for 1.5 s and
                // the ball jump for 1.3 s, and both timers run in parallel.
                result = STATE_RESULT.START_MOVE;
                    CheckTrigger();
                    TaskUtil.Delay(this, () =>
                                         {
                                             PlayBallFly();
                                         }, 1.5f);
                    soundManager.PlayFlyingSound();
                    // For example, a swipe from (0,0) to (1,2) has an angle of about 63 degrees,
                    // which lies within 0 to 70, so the ball goes right.
                    if (angleZTouch <= angleFaceRight && angleZTouch >= angleZ1)
                    {
                        //Ném phải                    
                        TaskUtil.Delay(this, () =>
                                             {
                                                 MoveBallOnRight();
                                             }, 1.3f);
                        ballAnswerCurrent = ballAnswerRight;
                        PlayAnim("throw ball_right");
                    }
                    else if (angleZTouch >= angleFaceLeft && angleZTouch <= angleZ2)
                    {
                        //Ném trái
                        TaskUtil.Delay(this, () =>
                                             {
                                                 MoveBallOnLeft();
                                             }, 1.3f);
                        ballAnswerCurrent = ballAnswerLeft;
                        PlayAnim("throw ball_left");
                    }
                    else if (angleFaceLeft >= angleZTouch && angleZTouch >= angleFaceRight)
                    {
                        //Ném giữa
                        TaskUtil.Delay(this, () =>
                                             {
                                                 MoveBallOnMid();
                                             }, 1.3f);
                        ballAnswerCurrent = ballAnswerMid;
                        PlayAnim("throw ball_face");
                    }
                }
            }
        }

        void PlayAnim(string name)
        {
            anim.Play(name);
        }

        void PlayBallFly()
        {
            animBall.Play("throwing ball");
        }

        /// <summary>
        /// The three MoveBallOn methods differ only in the target point: x 6.4 on the right, 0 in
        /// the middle and -6.4 on the left, all at y 2.7. Input is blocked during the one-second
        /// jump of playerMain, and CheckResult runs when it lands.
        /// </summary>
        void MoveBallOnRight()
        {
            result = STATE_RESULT.START_MOVE;
            basketAnim.ShowAnimHand(false);
            manager.ShowBlockInput(true);
            ballEndPoint1 = new Vector2(6.4f, 2.7f);

            BallScale();
            playerMain.transform.DOJump(ballEndPoint1, jumpPower, numJump, 1f).OnComplete(CheckResult);
        }

        void MoveBallOnMid()
        {
            result = STATE_RESULT.START_MOVE;
            basketAnim.ShowAnimHand(false);
            manager.ShowBlockInput(true);
            ballEndPoint2 = new Vector2(0f, 2.7f);

            BallScale();
            playerMain.transform.DOJump(ballEndPoint2, jumpPower, numJump, 1f).OnComplete(CheckResult);
        }

        void MoveBallOnLeft()
        {
            result = STATE_RESULT.START_MOVE;
            basketAnim.ShowAnimHand(false);
            manager.ShowBlockInput(true);
            ballEndPoint3 = new Vector2(-6.4f, 2.7f);

            BallScale();
            playerMain.transform.DOJump(ballEndPoint3, jumpPower, numJump, 1f).OnComplete(CheckResult);
        }

        /// <summary>
        /// Runs when the jump tween completes and needs ballAnswerCurrent set by the throw branch
        /// in Update. The match is plain string equality, so the basket's answer must equal the
        /// manager's turn answer exactly.
        /// </summary>
        void CheckResult()
        {
            Debug.Log("current : " + ballAnswerCurrent.getAnswer());
            isTrigger = true;
            if (ballAnswerCurrent.getAnswer().Equals(manager.getAnswerOfTurn()))
            {
                Debug.Log("dung dap an:");
                CheckResultTrue();
                // On a correct answer, the end-of-game check waits 4 seconds, after the correct
                // sounds have started.
                TaskUtil.Delay(this, () =>
                {
                    if (manager.isEndGame())
                    {
                        {
                            manager.ShowEnding();
                        }
                    }
                }, 4);
            }
            else
            {
                CheckResultFalse();
                // A wrong throw reopens input after 4 seconds, so the same question can be tried
                // again.
                SetCanPress(4f, true);
                Debug.Log("Sai dap an:");
            }
            // The input block is lifted for both outcomes, and recentering the ball is scheduled
            // timeAppearTurnNew seconds later.
            manager.ShowBlockInput(false);
            TaskUtil.Delay(this, () =>
                                 {
                           CheckPositionSOfTurn();
                       }, timeAppearTurnNew);
        }

        void CheckResultTrue()
        {
            soundManager.PauSEQuestion();
            soundManager.PlayCorrectAudio();
            manager.PauseRepeatCorotine();
            // The basket's answer clip plays 1 second in. The second correct sound waits for that
            // clip to end plus one more second, so a 2.5 s clip puts it at 4.5 s.
            TaskUtil.Delay(this, () =>
            {
                soundManager.PlaySE(ballAnswerCurrent.clip);
            }, 1);
            TaskUtil.Delay(this, () =>
            {
                soundManager.PlaySECorrect();
            }, 1 + ballAnswerCurrent.clip.length + 1);
            result = STATE_RESULT.CORRECT;
            ballAnswerCurrent.ShowColl(false);
            ballAnswerCurrent.ShowVfx();
            ballAnswerCurrent.PlayThrowIn();
            manager.EnableTurnCorrect();
            SetLayoutBall("frontground_1", 1, 0f);
            // Advances the question index but clamps it at maxQuestion, so a correct throw on the
            // last question leaves it at maxQuestion.
            manager.currentQuestion++;
            manager.currentQuestion = manager.currentQuestion > manager.maxQuestion ? manager.maxQuestion : manager.currentQuestion;
            manager.isNexturn = false;
            manager.ShowSlider(false);
        }
        /// <summary>
        /// Ends the turn as a miss without any throw. Input is blocked, the manager marks the turn
        /// wrong, and the question index advances with the same clamp as a correct answer.
        /// </summary>
        public void TimeOutOfTurn()
        {
            canPress = false;
            manager.EnableTurnWrong();
            manager.currentQuestion++;
            manager.currentQuestion = manager.currentQuestion > manager.maxQuestion ? manager.maxQuestion : manager.currentQuestion; ;
            SetLayoutBall("frontground_1", 1, 0f);
        }

        void CheckResultFalse()
        {
            soundManager.PlayWrongAudio();
            TaskUtil.Delay(this, () =>
            {
                soundManager.PlaySE(ballAnswerCurrent.clip);
            }, 2);
            result = STATE_RESULT.WRONG;
            ballAnswerCurrent.ShowColl(true);
            ballAnswerCurrent.PlayThrowOut();
        }

        /// <summary>
        /// Applies the sorting layer and order after timeReset seconds. The correct path and
        /// TimeOutOfTurn use order 1 on frontground_1, and ResetBallFinish uses order 5.
        /// </summary>
        void SetLayoutBall(string layerName, int layerOrder, float timeReset)
        {
            TaskUtil.Delay(this, () =>
                                 {
                                     meshBall.sortingLayerName = layerName;
                                     meshBall.sortingOrder = layerOrder;
                                 }, timeReset);
        }

        void BallScale()
        {
            // PrependInterval puts a one-second wait before the shrink. This object then scales to
            // 0.8 over 0.5 s and back to 1 over 0.5 s, two seconds in all.
            Sequence s = DOTween.Sequence();
            s.Append(transform.DOScale(0.8f, 0.5f));
            s.PrependInterval(1f);
            s.Append(transform.DOScale(1f, 0.5f));
        }

        /// <summary>
        /// Sets isTrigger back to false 3 seconds after a throw is committed; CheckResult sets it
        /// true when the ball lands.
        /// </summary>
        private void CheckTrigger()
        {
            TaskUtil.Delay(this, () =>
                                 {
                                     isTrigger = false;
                                 }, 3);
        }

        public void CheckPositionSOfTurn()
        {
            Debug.Log("Check position of turn");
            // If this object's anchored x is not 0, it tweens to world x 0 over one second with
            // its rigidbody stopped and its rotation cleared, and the finish step runs after that
            // second. Otherwise the finish step runs at once.
            if (GetComponent<RectTransform>().anchoredPosition.x != 0)
            {
                Debug.Log("lech vit i");
                transform.DOMoveX(0, 1).OnComplete(ResetBallSuccess);
                rb.velocity = Vector2.zero;
                rb.angularVelocity = 0;
                GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.zero);
                TaskUtil.Delay(this, () =>
                {
                    ResetBallFinish();
                }, 1f);
                return;
            }
            else
            {
                ResetBallFinish();
                Debug.Log("khong lech: " + GetComponent<RectTransform>().anchoredPosition.x);
            }
        }

        /// <summary>
        /// Moves the anchored x to 15 and keeps y. It runs when the move to x 0 completes and again
        /// at the end of ResetBallFinish.
        /// </summary>
        void ResetBallSuccess()
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(15, GetComponent<RectTransform>().anchoredPosition.y);
        }

        void ResetBallFinish()
        {
            // The question request below depends on result, so it must run before result is
            // cleared.
            SetLayoutBall("frontground_1", 5, 0f);
            if (result == STATE_RESULT.WRONG)
            {
                // A wrong throw asks the manager for the question again; a correct one has
                // already moved currentQuestion forward and asks for the next.
                manager.InitQuestion();
            }
            else if (result == STATE_RESULT.CORRECT)
            {
                manager.NextQuestion();
            }
            // Clearing result to NONE lets Update accept a new press once canPress is also true.
            result = STATE_RESULT.NONE;
            basketAnim.ShowAnimHand(true);
            ResetBallSuccess();
        }
    }
}
