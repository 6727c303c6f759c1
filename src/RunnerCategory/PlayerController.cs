/*
 * Runs the player character. A tap jumps when allowed, and FixedUpdate probes a circle at feetPos
 * for the ground and swamp layers. Update and FixedUpdate turn those probes into jump, landing and
 * swamp states. Trigger handlers deal with each kind of object met: stun obstacles, coins, the
 * intro end, enemies, answers and bridges. Time.timeScale is changed for swamp slowdowns and for
 * answer slow motion. All audio, background pausing, scoring and the leaderboard go through the
 * RunnerCategoryManager found in the parent.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace RunnerCategory
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] Rigidbody2D myRig;

        [SerializeField] Animator myAnimator;

        [SerializeField] SlowDownType slowDown;

        [SerializeField] Transform feetPos;
        [SerializeField] float radiusCheck;

        /// <summary>
        /// Set directly as upward velocity, so every jump reaches the same height.
        /// </summary>
        public float jumpPower = 1;

        private RunnerCategoryManager gameManager;

        public LayerMask groundMask;
        public LayerMask swampMask;

        public ParticleSystem coinParticle;
        [SerializeField]
        bool isGrounded;
        [SerializeField]
        bool isJumping;
        [SerializeField]
        bool isSwamped;
        [SerializeField]
        bool isSwamping;
        [SerializeField]
        bool isStunping;
        /// <summary>
        /// Gates Jump. It is cleared when a stun starts and set again after timeStun.
        /// </summary>
        [SerializeField] bool stunDone = true;
        [SerializeField]
        bool hitEnemyStunping;
        [SerializeField]
        float timeStun;
        /// <summary>
        /// False until the "End Intro" trigger is reached, and false again after CantJump or the
        /// jump to the board.
        /// </summary>
        private bool canJump;
        /// <summary>
        /// A jump request that FixedUpdate turns into isJumping once the body leaves the ground, so
        /// the jump animation and sound only start when the player is actually airborne.
        /// </summary>
        private bool isJumpNow;
        public bool isMoving;

        private bool OnWooden;

        private const string tagRespawn = "Respawn";
        private const string tagBall = "ball";

        private const string nameEnemy = "Enemy";

        public float timeDelayShowPopup = 2;
        public Transform boadPos;

        private void Awake()
        {
            myRig = GetComponent<Rigidbody2D>();
            gameManager = GetComponentInParent<RunnerCategoryManager>();

            myAnimator = GetComponentInChildren<Animator>();
        }
        // Start is called before the first frame update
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
            // All four conditions are needed. In mid-air isGrounded is false, which blocks a
            // second jump.
            if (isGrounded && stunDone && canJump && isMoving)
            {
                // Clearing isStunping lets the next Respawn-tagged hit start a new fall-down stun.
                isStunping = false;
                // Velocity is replaced, not added to, so a jump starts the same way whatever the
                // current vertical speed.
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
            if (collision.gameObject.CompareTag(tagRespawn))
            {
                // A Respawn-tagged object pauses the background until the player leaves it (see
                // OnTriggerExit2D), stops the body and starts a stun.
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
            // The object is deactivated, so the intro ending runs only once.
            if (collision.gameObject.name.Equals("End Intro"))
            {
                canJump = true;
                gameManager.StartSpawnObj();
                StartCoroutine(DelayShowGuiding(2f));
                collision.gameObject.SetActive(false);
                PlayAnim("turtle run");
            }

            // A ball-tagged trigger belongs to an enemy, and the EnemyController on its parent
            // begins the attack.
            if (collision.gameObject.CompareTag(tagBall))
            {
                collision.gameObject.GetComponentInParent<EnemyController>().StartAttack();
            }

            // Matches only an object named exactly "Enemy". Its snail is knocked away and the
            // player is stunned.
            if (collision.gameObject.name.Equals(nameEnemy))
            {
                collision.gameObject.GetComponent<EnemyController>().GetHit();
                gameManager.PlayAudio("Stunsnail");
                StartCoroutine(DelayOnStun(true));

            }

            // Handled in a coroutine because the slow motion has to be undone after a wait.
            if (collision.gameObject.GetComponent<AnswearInfo>() != null)
            {
                StartCoroutine(TriggerAswear(collision.gameObject));
            }

            if (collision.gameObject.GetComponent<GroundObjControler>() != null)
            {
                GroundObjControler gObj = collision.gameObject.GetComponent<GroundObjControler>();
                // Bridge pieces are recognised through their controller and WoodenBridge pieces
                // through the GroundObj itself. Either way, footsteps switch to wood unless the
                // player is mid-jump.
                if (gObj.myObj != null && gObj.myObj.groundType == GroundObj.GroundType.Bridge)
                {
                    OnWooden = true;
                    if (!isJumping)
                    {
                        gameManager.PlayFoodStep("runonwood");
                    }
                }
            }

            if (collision.gameObject.GetComponent<GroundObj>() != null && collision.gameObject.GetComponent<GroundObj>().groundType == GroundObj.GroundType.WoodenBridge)
            {
                OnWooden = true;
                if (!isJumping)
                {
                    gameManager.PlayFoodStep("runonwood");
                }
            }
        }

        IEnumerator DelayShowGuiding(float time)
        {
            yield return new WaitForSeconds(time);
            gameManager.ShowGuilding();
        }

        public void JumToTheBoad()
        {
            StartCoroutine(DelayJumpToBoad());
        }

        IEnumerator DelayJumpToBoad()
        {
            // Jumping and landing logic stop here, because isMoving is one of their conditions.
            canJump = false;
            isMoving = false;
            PlayAnim("turtle santo");
            transform.DOJump(boadPos.position, 2, 1, 1);
            yield return new WaitForSeconds(1);
            PlayAnim("turtle bravo");
            // Parenting to boadPos makes the player follow the board from now on.
            transform.parent = boadPos;
            gameManager.ShowLeaderboard();
        }

        IEnumerator AudioHillHit()
        {
            gameManager.PlayAudio("vavaodoi");
            // Waits for the clip's length plus 0.5 s. WaitForSeconds runs in scaled time, so a
            // slowdown stretches the gap.
            yield return new WaitForSeconds(gameManager.vavaodoi.length + 0.5f);
            gameManager.PlayAudio("oops");
        }

        IEnumerator TriggerAswear(GameObject gameObj)
        {
            AnswearInfo ansInfo = gameObj.GetComponent<AnswearInfo>();
            if (ansInfo.iscorect)
            {
                coinParticle.Play();
                // Game speed drops to half for 0.25 scaled seconds, which is 0.5 real seconds, and
                // then goes back to 1.
                Time.timeScale = 0.5f;
                gameManager.GetAnswear(ansInfo);
                yield return new WaitForSeconds(.25f);
                Time.timeScale = 1f;
            }
            else
            {
                // A wrong answer triggers nothing.
                yield return null;
            }
        }
        private void OnTriggerExit2D(Collider2D collision)
        {
            // Leaving a Respawn-tagged object resumes the background.
            if (collision.gameObject.CompareTag(tagRespawn))
            {
                gameManager.UnpauseBG();
            }

            if (collision.gameObject.GetComponent<GroundObjControler>() != null)
            {
                GroundObjControler gObj = collision.gameObject.GetComponent<GroundObjControler>();
                if (gObj.myObj != null && gObj.myObj.groundType == GroundObj.GroundType.Bridge)
                {
                    OnWooden = false;
                    if (!isJumping)
                    {
                        gameManager.PlayFoodStep("running");
                    }
                }
            }

            // Footsteps go back to normal running unless the player is mid-jump.
            if (collision.gameObject.GetComponent<GroundObj>() != null && collision.gameObject.GetComponent<GroundObj>().groundType == GroundObj.GroundType.WoodenBridge)
            {
                OnWooden = false;
                if (!isJumping)
                {
                    gameManager.PlayFoodStep("running");

                }

            }
        }

        /// <summary>
        /// There are two stun paths. In the obstacle path, isStunping stays set until the next
        /// Jump, so repeat hits skip the fall animation but still wait timeStun before setting
        /// stunDone. In the enemy path, hitEnemyStunping blocks a second animation start and is
        /// cleared after timeStun, when the run animation resumes.
        /// </summary>
        IEnumerator DelayOnStun(bool hitEnemy)
        {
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

        public enum SlowDownType
        {
            Slow50, Slow70, None
        }
        public void Slowdown()
        {
            // Slow50 sets time scale to 0.5 and Slow70 sets it to 0.3. With None the time scale is
            // unchanged, but mud footsteps still play.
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
            // Time scale goes back to 1 in every case. The run animation and footsteps only resume
            // if the player is not mid-jump.
            Time.timeScale = 1f;
            if (!isJumping)
            {
                PlayAnim("turtle run");
                gameManager.PlayFoodStep("running");
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Jump();
            }

            // A landing needs the player to be grounded, marked as jumping, not rising, not
            // stunned and still moving. In a swamp the landing skips the run animation, since the
            // swamp state handles the player's speed and footsteps.
            if (isGrounded && isJumping && myRig.velocity.y <= 0f && !isStunping && !hitEnemyStunping && isMoving)
            {
                isJumping = false;
                if (!isSwamped)
                {
                    PlayAnim("turtle run");
                    // The footstep sound depends on whether the last bridge trigger left the
                    // player on wood.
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
            // Ground only counts while the player is not rising, so the overlap on the take-off
            // frame does not cancel the jump.
            if (myRig.velocity.y <= 0f && Physics2D.OverlapCircle(feetPos.position, radiusCheck, groundMask))
            {
                isGrounded = true;
            }
            else
            {
                isGrounded = false;
            }

            isSwamping = Physics2D.OverlapCircle(feetPos.position, radiusCheck, swampMask);
            // The first physics step off the ground turns the pending request into a real jump.
            if (!isGrounded && isJumpNow && isMoving)
            {
                isJumping = true;
                isJumpNow = false;
                PlayAnim("turtle jump");
                gameManager.PlayAudio("jump");
            }

            // isSwamped holds the previous step's state, so Slowdown and BackToNomalSpeed each run
            // once, on entering and on leaving the swamp, instead of every step.
            if (!isSwamped && isSwamping)
            {
                isSwamped = true;
                Slowdown();
            }
            if (isSwamped && !isSwamping)
            {
                isSwamped = false;
                BackToNomalSpeed();
            }
        }
    }
}
