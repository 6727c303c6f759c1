/*
 * Controls the turtle runner. A mouse click or tap jumps, FixedUpdate checks ground and swamp
 * contact with circles at feetPos, and the trigger callbacks react to hazards, coins, enemies,
 * answers, bridges and the end of the intro. A jump runs in three steps: Jump sets the velocity
 * and isJumpNow, FixedUpdate turns that into isJumping once the feet leave the ground, and Update
 * ends it on landing. A stun clears stunDone, and Jump is refused until it is set again. Most
 * reactions also call RunnerGameManager for sounds, spawning, pausing the background or showing
 * the leaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace RunnerGame
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] Rigidbody2D myRig;
        [SerializeField] Animator myAnimator;
        [SerializeField] SlowDownType slowDown;

        [SerializeField] Transform feetPos;
        [SerializeField] float radiusCheck;

        RunnerGameManager gameManager;

        public LayerMask groundMask, swampMask;

        public ParticleSystem coinParticle;

        /// <summary>
        /// isSwamped latches the last swamp state, so Slowdown and BackToNomalSpeed run only when
        /// contact changes. isStunping stays set after a hazard stun until the next jump.
        /// </summary>
        [SerializeField] bool isGrounded, isJumping, isSwamped, isSwamping , isStunping , hitEnemyStunping;

        [SerializeField] float timeStun;
        public float jumpPower = 1f;

        /// <summary>
        /// canJump is false until the player passes the "End Intro" trigger, and again after
        /// JumToTheBoad. isJumpNow marks a jump that has started but that FixedUpdate has not yet
        /// seen.
        /// </summary>
        bool canJump, isJumpNow;
        public bool isMoving;

        bool OnWooden;

        /// <summary>
        /// Each stun clears this for timeStun seconds, and Jump needs it to be true.
        /// </summary>
        [SerializeField]
        bool stunDone = true;

        public enum SlowDownType
        {
            Slow50, Slow70, None
        }
        const string tagRespawn = "Respawn";
        const string tagBall = "ball";

        const string nameEnemy = "Enemy";

        private void Awake()
        {
            myRig = GetComponent<Rigidbody2D>();
            gameManager = GetComponentInParent<RunnerGameManager>();
            myAnimator = GetComponentInChildren<Animator>();
        }
        void Start()
        {
            canJump = false;
        }

        public void CantJump()
        {
            canJump = false;
        }

        public void Jump()
        {
            // A jump needs ground contact, a finished stun, the intro to be over and the runner to
            // be moving.
            if (isGrounded)
                if (stunDone)
                    if (canJump && isMoving)
                    {
                    // Starting a jump is what clears the hazard stun flag, which lets Update end
                    // this jump on landing.
                    isStunping = false;
                        myRig.velocity = Vector2.up * jumpPower;
                        isJumpNow = true;
                        gameManager.StopFoodStep();
                    }
        }

         public void PlayAnim(string name)
        {
            myAnimator.Play(name);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // A hazard pauses the background and stops the player. Leaving the same trigger
            // resumes scrolling in OnTriggerExit2D.
            if (collision.gameObject.CompareTag(tagRespawn))
            {
                gameManager.PauseBG();
                StartCoroutine(DelayOnStun(false));
                myRig.velocity = Vector2.zero;
                StartCoroutine(AudioHillHit());
            }
            if (collision.gameObject.CompareTag("JalnenixCoin"))
            {
                gameManager.CoinColectionUpdate(collision.gameObject);
                gameManager.PlayAudio("coin");
            }
            // Passing the end of the intro enables jumping and starts spawning ground pieces.
            if (collision.gameObject.name.Equals("End Intro"))
            {
                canJump = true;
                gameManager.StartSpawnObj();
                StartCoroutine(DelayShowPopup());
                PlayAnim("turtle run");
            }

            // Touching the ball child makes its parent enemy start its attack.
            if (collision.gameObject.CompareTag(tagBall))
            {
                collision.gameObject.GetComponentInParent<EnemyController>().StartAttack();
            }

            if (collision.gameObject.name.Equals(nameEnemy))
            {
                collision.gameObject.GetComponent<EnemyController>().GetHit();
                gameManager.PlayAudio("Stunsnail");
                StartCoroutine(DelayOnStun(true));
            }

            if (collision.gameObject.GetComponent<AnswearInfo>() != null)
            {
               StartCoroutine(TriggerAswear(collision.gameObject));
               
            }


            // Bridge pieces are detected on their container, and WoodenBridge pieces on the
            // GroundObj itself. Both switch to wood footsteps unless the player is mid-jump.
            if (collision.gameObject.GetComponent<GroundObjControler>() != null)
            {
                var obj = collision.gameObject.GetComponent<GroundObjControler>();
                if (obj.myObj != null)
                    if (obj.myObj.groundType == GroundObj.GroundType.Bridge)
                    {
                        OnWooden = true;
                        if (!isJumping)
                        {
                            gameManager.PlayFoodStep("runonwood");
                        }
                    }
            }

            if (collision.gameObject.GetComponent<GroundObj>() != null)
                if (collision.gameObject.GetComponent<GroundObj>().groundType == GroundObj.GroundType.WoodenBridge)
                {
                    OnWooden = true;
                    if (!isJumping)
                    {
                        gameManager.PlayFoodStep("runonwood");
                    }
                }
        }

        public Transform boadPos;

        public void JumToTheBoad()
        {
            StartCoroutine(DelayJumpToBoad());
        }
        IEnumerator DelayJumpToBoad()
        {
            canJump = false;
            isMoving = false;
            PlayAnim("turtle santo");
            // The DOJump takes 1 s, which matches the wait. After it, the player is parented to
            // boadPos so it follows the board.
            transform.DOJump(boadPos.position, 2f, 1, 1f);
            yield return new WaitForSeconds(1.0f);
            PlayAnim("turtle bravo");
            transform.parent = boadPos;
            gameManager.ShowLeaderboard();
        }

        public float timeDelayShowPopup = 2f;

        IEnumerator AudioHillHit()
        {
            gameManager.PlayAudio("vavaodoi");
            // WaitForSeconds uses scaled time, so with a 2 s clip the second sound starts 2.5 s
            // later at normal speed.
            yield return new WaitForSeconds(gameManager.vavaodoi.length + 0.5f);
            gameManager.PlayAudio("oops");
        }
        IEnumerator DelayShowPopup()
        {
            yield return new WaitForSeconds(timeDelayShowPopup);
            gameManager.ShowContentPopup(false);
        }
        IEnumerator TriggerAswear(GameObject gameObj)
        {
            AnswearInfo answearData = gameObj.GetComponent<AnswearInfo>();
            // Only correct answers get a reaction. Wrong ones finish after one frame.
            if (answearData.iscorect)
            {
                coinParticle.Play();
                // Half speed for 0.25 scaled seconds lasts about 0.5 real seconds, because
                // WaitForSeconds is affected by Time.timeScale.
                Time.timeScale = 0.5f;
                gameManager.GetAnswear(answearData);
                yield return new WaitForSeconds(0.25f);
                Time.timeScale = 1;
            }
            else
            {
                yield return null;
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {

            if (collision.gameObject.CompareTag(tagRespawn))
            {
                gameManager.UnpauseBG();
            }
            if (collision.gameObject.GetComponent<GroundObjControler>()!= null)
            {
                var obj = collision.gameObject.GetComponent<GroundObjControler>();
                if (obj.myObj != null)
                    if (obj.myObj.groundType == GroundObj.GroundType.Bridge)
                    {
                        OnWooden = false;

                        if (!isJumping)
                        {
                            gameManager.PlayFoodStep("running");
                        }
                    }
            }

            if (collision.gameObject.GetComponent<GroundObj>() != null)
            {
                if (collision.gameObject.GetComponent<GroundObj>().groundType == GroundObj.GroundType.WoodenBridge)
                {
                    OnWooden = false;

                    if (!isJumping)
                    {
                        gameManager.PlayFoodStep("running");
                    }
                }

            }
        }

        IEnumerator DelayOnStun(bool hitEnemy)
        {

            // For a hazard stun, the fall animation and flags are set only once even if hazards
            // overlap, but each call still sets stunDone after its own wait.
            if (!hitEnemy)
            {
                if (!isStunping)
                {
                    gameManager.StopFoodStep();
                    PlayAnim("turtle fall down");
                    isStunping = true;
                    stunDone = false;
                }

                yield return new WaitForSeconds(timeStun);
                stunDone = true;
            }
            else
            {
                // An enemy stun clears its own flag and returns to the run animation after
                // timeStun.
                if (!hitEnemyStunping)
                {
                    hitEnemyStunping = true;
                    PlayAnim("turtle stun");
                    stunDone = false;
                }

                yield return new WaitForSeconds(timeStun);
                stunDone = true;
                hitEnemyStunping = false;

                PlayAnim("turtle run");
            }

        }

        public void Slowdown()
        {
            // Slow70 sets timeScale to 0.3, which slows the whole game by 70%. None keeps the
            // speed and only changes the footstep sound.
            if (slowDown == SlowDownType.Slow50)
            {
                Time.timeScale = 0.5f;
                PlayAnim("turtle slow 50%");
            }

            if (slowDown == SlowDownType.Slow70)
            {
                Time.timeScale = 0.3f;
                PlayAnim("turtle slow 70%");
            }
            gameManager.PlayFoodStep("runinmud");
        }

        public void BackToNomalSpeed()
        {
            Time.timeScale = 1f;
            // If the player is mid-jump, the landing check in Update restores the run animation
            // and footsteps instead.
            if (!isJumping)
            {
                PlayAnim("turtle run");
                gameManager.PlayFoodStep("running");
            }
        }
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Jump();
            }

            // Landing while not rising ends the jump unless a stun is active or the runner has
            // stopped. In a swamp the jump still ends, but the run animation and footsteps are
            // left as the swamp set them.
            if (isGrounded)
                if (isJumping)
                    if (myRig.velocity.y <= 0)
                        if (!isStunping)
                            if (!hitEnemyStunping)
                                if (isMoving)
                                {
                                    isJumping = false;
                                    if (!isSwamped)
                                    {
                                        PlayAnim("turtle run");
                                        if (!OnWooden)
                                        {
                                            gameManager.PlayFoodStep("running");
                                        }
                                        else
                                        {
                                            gameManager.PlayFoodStep("runonwood");
                                        }
                                    }
                                }
        }

        private void FixedUpdate()
        {
            // Ground only counts while the player is not rising, so the frame after a jump starts
            // is not taken as ground contact.
            if (myRig.velocity.y <= 0 && Physics2D.OverlapCircle(feetPos.position, radiusCheck, groundMask))
            {
                isGrounded = true;
            }
            else
            {
                isGrounded = false;
            }

            isSwamping = Physics2D.OverlapCircle(feetPos.position, radiusCheck, swampMask);

            // The jump animation and sound start only once the feet have left the ground after
            // Jump.
            if (!isGrounded)
                if (isJumpNow)
                    if (isMoving)
                    {
                        isJumping = true;
                        isJumpNow = false;
                        PlayAnim("turtle jump");
                        gameManager.PlayAudio("jump");
                    }

            // Swamp entry and exit are handled as edges, so the time scale changes once per
            // transition and not every physics step.
            if (!isSwamped)
                if (isSwamping)
                {
                    isSwamped = true;
                    Slowdown();
                }
            if (isSwamped)
                if (!isSwamping)
                {
                    isSwamped = false;
                    BackToNomalSpeed();
                }

        }
    }
}
