/*
 * Walks a maze player through a list of grid waypoints and checks the letters it touches against
 * the manager's turnContent. Update and walk move the RectTransform toward each waypoint, and
 * CheckDirectionMove picks a direction animation from the grid step. A letter hit sets haveTriger
 * and marks a correct letter, or on a wrong one sends the player back a waypoint. EndMove then
 * snaps the player to its target, gives right or wrong feedback, reports the final cell to
 * myController and clears targetWayPoint. That cleared target and canMove decide when Update
 * starts the next path.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameMecung
{
    public class PlayerControler : MonoBehaviour
    {
        public float movingSpeed = 1f;

        public GameObject[] wayPointList;

        [SerializeField]
        private GameObject targetWayPoint;

        [SerializeField]
        private GameObject OldLastPoint;

        public int currentWayPoint;
        public bool canMove;

        public GridBehavious myController;

        Animator myAnimator;

        public int myPosX;
        public int myPosY;

        RectTransform myRect;

        GameMeCungManager gameManager;

        [SerializeField]
        private bool kipGoNextPoint = true;
        int currentIndexContent;

        string content;

        [SerializeField]
        float timeGoOut = 2f;
        [SerializeField]
        int endingLayer = 10;

        AudioSource myAudioSource;
        public AudioSource trigerAudioSource;
        public AudioSource bgmAudioSource;


        public AudioClip correctSound;
        public AudioClip wrongSound;
        public AudioClip endingVictorySound;

        [SerializeField]
        float timeDelayAnimTrue = 1.5f;
        [SerializeField]
        float timeDelayAnimWrong = 2.5f;

        [SerializeField]
        GameObject correctTrigerObj;

        /// <summary>
        /// HitAnim marks a feedback animation in progress, and OnHitAnim reports it until
        /// DelayHitAnim returns the state to Idle.
        /// </summary>
        public enum PlayerOnMove
        {
            Left,Right,Up,Down,Idle,HitAnim
        }

        public PlayerOnMove onMove;

        private void Awake()
        {
            myAnimator = GetComponentInChildren<Animator>();

            myRect = GetComponent<RectTransform>();

            myAudioSource = GetComponent<AudioSource>();

            gameManager = GetComponentInParent<GameMeCungManager>();

            // The turn text is read once here, and checkCollect holds one "already collected" flag
            // for each of its characters.
            content = gameManager.turnContent;

            checkCollect = new bool[content.ToCharArray().Length];

            for (int i = 0; i < checkCollect.Length; i++)
            {
                checkCollect[i] = false;
            }
        }

        private void Start()
        {
            gameObject.AddComponent<EventDispatcher>();
            this.RegisterListener(EventID.OnPause, (sender) =>
            {
                PauseAll();
            });
            this.RegisterListener(EventID.OnUnPause, (sender) =>
            {
                UnPauseAll();
            });
        }

        /// <summary>
        /// Reverses the waypoint array in place and restarts the walk from its first entry, so the
        /// player walks the path back to where it began.
        /// </summary>
        public void Reveser()
        {
            Array.Reverse(wayPointList);
            canMove = true;
            kipGoNextPoint = true;
            currentWayPoint = 0;
        }

        private void Update()
        {
            if (currentWayPoint < wayPointList.Length && canMove)
            {
                // A null target marks the start of a new path. Footsteps start, the grid position
                // is restored from the last stop, and the direction of the first step is chosen.
                if (targetWayPoint == null)
                {
                    myAudioSource.Play();

                    targetWayPoint = wayPointList[currentWayPoint];
                    if(OldLastPoint!=null)
                    {
                        myPosX = OldLastPoint.GetComponent<GridStat>().x;
                        myPosY = OldLastPoint.GetComponent<GridStat>().y;
                    }

                    CheckDirectionMove(targetWayPoint.GetComponent<GridStat>().x,targetWayPoint.GetComponent<GridStat>().y);
                }
                walk();
            }
        }

        void walk()
        {
            Vector3 vTarget = new Vector3(targetWayPoint.GetComponent<RectTransform>().anchoredPosition.x,
                targetWayPoint.GetComponent<RectTransform>().anchoredPosition.y, 0);

            // movingSpeed is in anchored units per second; MoveTowards never overshoots and lands
            // exactly on the target when it is within one step.
            Vector3 newpoint = Vector2.MoveTowards(myRect.anchoredPosition, vTarget, movingSpeed * Time.deltaTime);

            myRect.anchoredPosition = new Vector3(newpoint.x, newpoint.y, 0);
            // Exact equality works because MoveTowards returns the target itself on the final
            // step.
            if (myRect.anchoredPosition == (Vector2)vTarget)
            {

                // kipGoNextPoint is cleared by a letter hit, so the player stops at the waypoint
                // it was heading to instead of carrying on.
                if (currentWayPoint < wayPointList.Length - 1 && kipGoNextPoint)
                {
                    currentWayPoint++;
                    targetWayPoint = wayPointList[currentWayPoint];

                    CheckDirectionMove(wayPointList[currentWayPoint].GetComponent<GridStat>().x, wayPointList[currentWayPoint].GetComponent<GridStat>().y);
                }
                else
                {
                    // Reached the last waypoint or stopped by a hit; haveTriger tells EndMove
                    // whether a letter was involved.
                    canMove = false;
                    EndMove(haveTriger);
                }

            }
        }

        IEnumerator DelayHitAnim(float time)
        {
            yield return new WaitForSeconds(time);
            onMove = PlayerOnMove.Idle;
        }

        public bool OnHitAnim()
        {
            if (onMove == PlayerOnMove.HitAnim)
                return true;
            else return false;
        }

        bool[] checkCollect;

        bool goOutMatrix;
        GameObject outPosObj;
        /// <summary>
        /// Only stores the exit target; the next EndMove does the walk out and the victory.
        /// </summary>
        public void GoOutMatrix(GameObject outPos)
        {
            outPosObj = outPos;
            goOutMatrix = true;
        }

        IEnumerator DelaySetOut(GameObject outPos)
        {
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Plays a move animation only for a one-axis step; a diagonal or same-cell target keeps
        /// the previous direction. From (2,3) to (2,4), y grows, so "move up" plays. The target is
        /// then stored as the current cell either way.
        /// </summary>
        public void CheckDirectionMove(int x, int y)
        {
            //điều khiển hướng đi
            if (x == myPosX && y > myPosY)
            {
                myAnimator.Play("move up");
                onMove = PlayerOnMove.Up;
            }
            if (x == myPosX && y < myPosY)
            {
                myAnimator.Play("move down");
                onMove = PlayerOnMove.Down;
            }
            if (x < myPosX && y == myPosY)
            {
                myAnimator.Play("move left");
                onMove = PlayerOnMove.Left;
            }
            if (x > myPosX && y == myPosY)
            {
                myAnimator.Play("move right");
                onMove = PlayerOnMove.Right;
            }
            myPosX = x;
            myPosY = y;
        }

        /// <summary>
        /// Set by a letter hit and consumed by EndMove, which clears it on every call.
        /// </summary>
        bool haveTriger = false;
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("MGame_GP_Object"))
            {
                string stringText = collision.gameObject.GetComponentInChildren<Text>().text;
                CheckAnswear(stringText,collision.gameObject);
            }
            // Raising the sorting order at the exit marker draws the player's mesh in front of
            // other renderers from there on.
            if (collision.gameObject==gameManager.outMatrixPosFn)
            {
                gameObject.GetComponentInChildren<MeshRenderer>().sortingOrder = endingLayer;
            }
        }

        /// <summary>
        /// CollectFree picks the mode. In free mode any uncollected matching letter counts.
        /// Otherwise only the letter at currentIndexContent counts. Only the first character of the
        /// touched text is compared.
        /// </summary>
        private void CheckAnswear(string stringText,GameObject obj)
        {
            if (gameManager.CollectFree())
            {
                for (int i = 0; i < content.ToCharArray().Length; i++)
                {
                    // Takes the first uncollected position holding that letter. With content
                    // "ABA", the first "A" fills index 0 and a second "A" fills index 2.
                    if (content.ToCharArray()[i] == stringText.ToCharArray()[0] && checkCollect[i] == false)
                    {
                        correctTrigerObj = obj;
                        checkCollect[i] = !checkCollect[i];
                        currentIndexContent = i;

                        haveTriger = true;
                        break;
                    }
                }

                if (!haveTriger)
                {
                    //check sai
                    trigerAudioSource.clip = wrongSound;
                    trigerAudioSource.Play();

                    gameManager.ColliderWrongAnswear();
                    obj.GetComponent<AnswearObj>().PlayOnWrong();

                    // A wrong letter stops movement and makes the previous waypoint the target, or
                    // the last stop when this is the first waypoint, so EndMove snaps the player
                    // back there.
                    canMove = false;
                    if (currentWayPoint - 1 >= 0)
                        targetWayPoint = wayPointList[currentWayPoint - 1];
                    else targetWayPoint = OldLastPoint;
                    haveTriger = true;
                    EndMove(haveTriger);

                    // onMove becomes HitAnim only after EndMove, so EndMove's switch still sees
                    // the travel direction and picks the matching hit animation.
                    onMove = PlayerOnMove.HitAnim;
                    StartCoroutine(DelayHitAnim(2.5f));
                }
            }
            else
            {
                //check 2
                if (content.ToCharArray()[currentIndexContent] == stringText.ToCharArray()[0])
                {
                    //check đúng
                    correctTrigerObj = obj;
                    // On a correct hit, movement goes on to the current waypoint; walk then ends
                    // the move and EndMove gives the correct feedback.
                    haveTriger = true;
                }
                else
                {
                    //check sai
                    Debug.Log($" sai roi be oi");
                    trigerAudioSource.clip = wrongSound;
                    trigerAudioSource.Play();

                    gameManager.ColliderWrongAnswear();
                    obj.GetComponent<AnswearObj>().PlayOnWrong();

                    canMove = false;
                    if (currentWayPoint - 1 >= 0)
                        targetWayPoint = wayPointList[currentWayPoint - 1];
                    else targetWayPoint = OldLastPoint;
                    haveTriger = true;
                    EndMove(haveTriger);

                    onMove = PlayerOnMove.HitAnim;
                    StartCoroutine(DelayHitAnim(timeDelayAnimWrong));
                }
            }

            // Set on every hit, right or wrong, so walk does not advance past the current target.
            kipGoNextPoint = false;
        }

        /// <summary>
        /// A stored correct object plus a trigger gives the correct feedback. A trigger alone plays
        /// a hit animation for the travel direction. Then the player is snapped to targetWayPoint
        /// and that cell is written to myController.
        /// </summary>
        public void EndMove(bool hadTriger)
        {
            if (correctTrigerObj != null && hadTriger)
            {
                correctTrigerObj.GetComponent<AnswearObj>().PlayOnCorrect();

                trigerAudioSource.clip = correctSound;
                trigerAudioSource.Play();

                gameManager.CorectOne(currentIndexContent, gameObject);

                // In ordered mode the expected letter moves on after each correct one; in free
                // mode the index is only a record of the last match.
                if (!gameManager.CollectFree())
                    currentIndexContent++;

                myAnimator.Play("idle_happy");
                correctTrigerObj = null;

                onMove = PlayerOnMove.HitAnim;
                StartCoroutine(DelayHitAnim(timeDelayAnimTrue));
            }
            else if(hadTriger)
            {
                switch (onMove)
                {
                    case PlayerOnMove.Left:
                        {
                            myAnimator.Play("hit_left");
                        }
                        break;
                    case PlayerOnMove.Right:
                        myAnimator.Play("hit_right");
                        break;
                    case PlayerOnMove.Up:
                        myAnimator.Play("hit_behind");
                        break;
                    case PlayerOnMove.Down:
                        myAnimator.Play("hit_face");
                        break;
                    default:
                        break;
                }
            }

            // Everything below runs on each call, whatever the outcome.
            haveTriger = false;

            myAudioSource.Stop();

            // Saved so the next Update can restore the grid position and a wrong hit on the first
            // waypoint has somewhere to fall back to.
            OldLastPoint=targetWayPoint;

            Vector3 vTarget = new Vector3(targetWayPoint.GetComponent<RectTransform>().anchoredPosition.x,
                targetWayPoint.GetComponent<RectTransform>().anchoredPosition.y, 0);
            myRect.anchoredPosition = vTarget;

            // endPos holds the cell as x at index 0 and y at index 1 before ResetStartPos is
            // called.
            myController.endPos[0] = targetWayPoint.GetComponent<GridStat>().x;
            myController.endPos[1] = targetWayPoint.GetComponent<GridStat>().y;
            myController.ResetStartPos();

            // Cleared so that Update, once canMove is set again, takes a fresh target and
            // direction.
            targetWayPoint = null;

            // With an exit pending, the player walks linearly to it facing down; "bravo", the
            // victory sound and the background pause come when that tween completes.
            if(goOutMatrix)
            {
                transform.DOMove(outPosObj.transform.position, timeGoOut).SetEase(Ease.Linear).OnComplete(() =>
                {
                    myAnimator.Play("bravo");

                    trigerAudioSource.PlayOneShot(endingVictorySound);
                    gameManager.backgroundAudioSound.Pause();
                });

                myAnimator.Play("move down");
            }
            else
            {
                // "idle_face" is used only when the move ended without a hit, so the feedback
                // animations above are not overwritten.
                if (!hadTriger)
                    myAnimator.Play("idle_face");
            }
            
        }

        /// <summary>
        /// Gives the same victory feedback as the walk-out path, without moving the player.
        /// </summary>
        public void ComplateGame()
        {
            myAnimator.Play("bravo");

            trigerAudioSource.PlayOneShot(endingVictorySound);
            gameManager.backgroundAudioSound.Pause();
        }

        void PauseAll()
        {
            Debug.Log("Pause All");

            bgmAudioSource.Pause();
            myAudioSource.Pause();
            trigerAudioSource.Pause();
        }
        void UnPauseAll()
        {
            Debug.Log("Un Pause All");

            bgmAudioSource.UnPause();
            myAudioSource.UnPause();
            trigerAudioSource.UnPause();
        }
    }
}
