/*
 * Moves a lobby character horizontally through a list of waypoints with DOTween. It stops to play
 * a choose animation at each intermediate waypoint and waits at the last one, then starts a
 * minigame through the LobbyGameManager and walks out through a door afterwards. setTargetObject
 * starts a route and DoMoveTo advances it index by index; MoveToTargetDone starts a countdown that
 * an outside caller drives with UpdateWaitingTime and checks with CanRefreshTarget. StartGame and
 * EndGame bracket the minigame, and the door trigger coroutine, MoveToExitDoorDone or
 * ResetExitCharacter release the character's entries in the character manager and deactivate it.
 * State selects both the animator trigger and the branch that the trigger and resume logic take,
 * while sorting order 8 goes with the in-market row and 3 with the outside row.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LobbyGame
{
    public class Character : MonoBehaviour
    {
        /// <summary>
        /// Walking speed in local units per second for both axes; every move duration is the
        /// distance divided by this, truncated to whole seconds.
        /// </summary>
        [SerializeField]
        private float m_CurrentSpeed = 80f;

        /// <summary>
        /// Waiting time in seconds after reaching a target the character may enter; the exclamation
        /// mark is shown during it.
        /// </summary>
        [SerializeField]
        public float m_timeRefreshTarget = 30f;

        /// <summary>
        /// Shorter wait used when the character may not enter, so CanRefreshTarget turns true
        /// sooner.
        /// </summary>
        [SerializeField]
        private float m_timeRefreshTargetShort = 3f;

        /// <summary>
        /// -1 means no game is assigned; it is reset to -1 whenever the character leaves.
        /// </summary>
        [SerializeField]
        public int m_gameID = -1;

        [SerializeField]
        public int m_characterID = -1;

        [SerializeField]
        private string m_currentAnimation = "idle";

        /// <summary>
        /// Route waypoints copied in setTargetObject. Every entry but the last is a stop with the
        /// choose animation, and the last is where the character waits.
        /// </summary>
        [SerializeField]
        private new List<GameObject> m_listChooseObject = new List<GameObject>();

        [SerializeField]
        private GameObject m_exclamationMark;

        /// <summary>
        /// Shown when a game ends completed; its direct children are re-sorted together with the
        /// character by ChangeSortingLayer.
        /// </summary>
        [SerializeField]
        private GameObject m_itemCard;

        [SerializeField]
        private GameObject m_exitDoor;

        /// <summary>
        /// Decides whether arrival shows the exclamation mark with the long wait, and which
        /// character-manager release call runs on exit.
        /// </summary>
        [SerializeField]
        public bool m_canEnterSection = false;

        private Animator m_Animator;
        /// <summary>
        /// Tracks the sign of localScale.x so that UpdateTargetValue flips the sprite only when the
        /// direction changes.
        /// </summary>
        private bool facingRight = true;

        private LobbyGameManager m_gameMgr;
        /// <summary>
        /// Seconds left before CanRefreshTarget allows a new route; it only counts down while
        /// WAITING.
        /// </summary>
        public float m_waitingTime;
        /// <summary>
        /// Index of the waypoint being walked to, or -1 when no route is in progress; OnMinigameEnd
        /// uses it to resume.
        /// </summary>
        public int currentStep;

        /// <summary>
        /// MOVE and EXIT play walk, WAITING plays idle, CHOOSE_OBJECT plays chooseItem, and SAD and
        /// HAPPY play their own animations; START and NONE keep whatever animation was already
        /// playing.
        /// </summary>
        public enum State
        {
            MOVE,
            WAITING,
            CHOOSE_OBJECT,
            START,
            EXIT,
            SAD,
            HAPPY,
            NONE
        }

        /// <summary>
        /// The setter is private, so every change goes through setState and the animator trigger
        /// stays in step with it.
        /// </summary>
        public State state { get; private set; }

        private void Awake()
        {
            if (m_Animator == null)
            {
                m_Animator = this.gameObject.GetComponent<Animator>();
                m_Animator.keepAnimatorControllerStateOnDisable = true;
            }

            // Found once here; every later manager call relies on a LobbyGameManager existing in
            // the scene.
            m_gameMgr = FindObjectOfType<LobbyGameManager>();
            currentStep = -1;
            //it will keept new states when game object is disable
        }

        private void Start()
        {
            // Fix Bug Setting Shader For Character
            MeshRenderer characterRenderer = this.GetComponent<MeshRenderer>();
            // Looks up the shader by its own name and assigns the found instance back to the
            // shared material, which affects every renderer sharing that material.
            Shader newShader = Shader.Find(characterRenderer.sharedMaterial.shader.name);
            if (newShader != null)
            {
                characterRenderer.sharedMaterial.shader = newShader;
            }
            // A Spine skeleton shader is replaced outright with Sprites/Default.
            if(newShader != null && newShader.name.Equals("Spine/Skeleton")){
                characterRenderer.sharedMaterial.shader = Shader.Find("Sprites/Default");
            }
        }

        /// <summary>
        /// Starts a new route. The list is copied, so later changes to the caller's list don't
        /// alter it, and walking begins at waypoint 0. The list must not be empty, because DoMoveTo
        /// reads index 0 in either branch.
        /// </summary>
        public void setTargetObject(int characterID, int gameID, List<GameObject> listChooseObject, GameObject exitDoor, bool canEnterSection)
        {
            m_characterID = characterID;
            m_exclamationMark.SetActive(false);
            m_canEnterSection = canEnterSection;
            m_listChooseObject.Clear();
            foreach (GameObject obj in listChooseObject)
            {
                m_listChooseObject.Add(obj);
            }

            m_gameID = gameID;
            m_exitDoor = exitDoor;

            DoMoveTo(0);
        }

        private void MoveToTargetDone()
        {
            // Clearing the step marks the route as finished, so OnMinigameEnd will not resume it.
            currentStep = -1;

            this.setState(State.WAITING);
            // Example: with the defaults, a character that may enter waits 30 s with the
            // exclamation mark; otherwise it waits 3 s.
            if (m_canEnterSection == true)
            {
                m_exclamationMark.SetActive(true);
                m_waitingTime = m_timeRefreshTarget;
            }
            else
            {
                m_waitingTime = m_timeRefreshTargetShort;
            }
        }

        private void MoveToExitDoorDone()
        {
            // NONE lets OnMinigameEnd simply hide the character if a minigame ends during this
            // walk.
            this.setState(State.NONE);
            // Releases this character in the character manager; a character that could enter also
            // frees its game id and forces targets to be reassigned.
            if (m_canEnterSection == true)
            {
                m_gameMgr.characterManager.RemoveIgnore(m_characterID, m_gameID);
                m_gameMgr.characterManager.ForceResetTarget();
            }
            else
            {
                m_gameMgr.characterManager.RemoveIgnoreCharacter(m_characterID);
            }

            m_gameID = -1;
            currentStep = -1;

            // Walks back out horizontally; when it arrives, the item card and the whole object are
            // hidden.
            float target = UpdateTargetValue(m_gameMgr.characterManager._positionOutsideMarket);
            // Example: 400 units away at speed 80 gives 5 s; any distance under 80 gives 0 s,
            // which is an immediate jump.
            int sec = (int)(Mathf.Abs(transform.localPosition.x - target) / m_CurrentSpeed);
            transform.DOLocalMoveX(target, sec).SetEase(Ease.Linear).OnComplete(
                delegate
                {
                    m_itemCard.SetActive(false);
                    gameObject.SetActive(false);
                });
        }

        /// <summary>
        /// Plays the choose animation for waitTime seconds at an intermediate waypoint, then
        /// continues with the next index.
        /// </summary>
        private IEnumerator MoveToChooseObjectDone(float waitTime, int index)
        {
            setState(State.CHOOSE_OBJECT);
            yield return new WaitForSeconds(waitTime);
            index++;
            DoMoveTo(index);
        }

        /// <summary>
        /// START is not WAITING, so the countdown stops and CanRefreshTarget stays false while the
        /// minigame runs.
        /// </summary>
        public void StartGame()
        {
            setState(Character.State.START);
            m_waitingTime = 0;

            // Registers this character with the manager before asking it to start game m_gameID.
            m_gameMgr.SetCharacter(this);
            m_gameMgr.StarGame(m_gameID);

            m_exclamationMark.SetActive(false);
        }

        public void EndGame(int gameID, float playTime, bool isDone)
        {
            // EXIT keeps the walk animation and makes the screen-edge trigger take its exit
            // branch.
            setState(State.EXIT);
            if (isDone)
            {
                m_itemCard.SetActive(true);
            }

            m_gameMgr.SnapToExit();

            m_exclamationMark.SetActive(false);

            // Change sorting layer
            var oldSortingLayer = this.gameObject.GetComponent<MeshRenderer>().sortingOrder;
            // Order 8 draws the character and item card in front while the character passes back
            // through the door.
            ChangeSortingLayer(8);

            // Lerp with t = 1 returns its end point, so the character is placed exactly at the
            // exit marker.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, 0),
                                              m_gameMgr.positionCharacterExit.transform.position, 1.0f);

            // Heads 200 units past the outside-market marker. If it meets a screen edge in the
            // EXIT state, the door coroutine moves it to the outside row and calls
            // MoveToExitDoorDone.
            DoMoveTo(m_gameMgr.characterManager._positionOutsideMarket, MoveToExitDoorDone);
        }

        /// <summary>
        /// Walks to waypoint index. Example with three waypoints: indices 0 and 1 are stops that go
        /// on to the next index after 5 s of choosing, and index 2 is the final target handled by
        /// MoveToTargetDone.
        /// </summary>
        public void DoMoveTo(int index)
        {
            currentStep = index;
            if (index < m_listChooseObject.Count - 1)
            {
                setState(State.MOVE);
                float target = UpdateTargetValue(m_listChooseObject[index]);
                int sec = (int)(Mathf.Abs(transform.localPosition.x - target) / m_CurrentSpeed);
                transform.DOLocalMoveX(target, sec).SetEase(Ease.Linear).OnComplete(
                    delegate
                    {
                        // If the lobby menu is hidden on arrival, the chain pauses; currentStep
                        // keeps the index so OnMinigameEnd can call DoMoveTo again.
                        if (m_gameMgr._lobbyMenu.activeSelf == true)
                        {
                            StartCoroutine(MoveToChooseObjectDone(5f, index));
                        }
                    });
            }
            else
            {
                setState(State.MOVE);
                float target = UpdateTargetValue(m_listChooseObject[index]);
                int sec = (int)(Mathf.Abs(transform.localPosition.x - target) / m_CurrentSpeed);
                transform.DOLocalMoveX(target, sec).SetEase(Ease.Linear).OnComplete(
                    delegate { MoveToTargetDone(); });
            }
        }

        /// <summary>
        /// Returns the x to walk to in this object's local frame: the target's local x minus the
        /// parent's local x, plus a random whole offset from -150 up to 149 that spreads arrivals
        /// around the target.
        /// </summary>
        private float UpdateTargetValue(GameObject target)
        {
            int targetOffset = 150;
            float targetValue = target.transform.localPosition.x - transform.parent.localPosition.x;
            targetValue += Random.Range(-targetOffset, targetOffset);

            // Side effect: flips the sprite by negating localScale.x when the target lies opposite
            // the facing. Example: at x 0 facing right with a target of -300, scale x changes sign
            // and facingRight becomes false.
            if ((transform.localPosition.x > targetValue && facingRight == true) || (transform.localPosition.x < targetValue && facingRight == false))
            {
                facingRight = !facingRight;
                Vector3 theScale = transform.localScale;
                theScale.x *= -1;
                transform.localScale = theScale;
            }

            return targetValue;
        }

        /// <summary>
        /// Exit-route variant: keeps EXIT if it is already set, so the walk animation and the exit
        /// trigger branch stay active, and aims 200 units past the randomized target.
        /// </summary>
        private void DoMoveTo(GameObject target, TweenCallback callback)
        {
            if (state == State.EXIT)
            {
                setState(State.EXIT);
            }
            else
            {
                setState(State.MOVE);
            }

            float targetValue = UpdateTargetValue(target) + 200f;
            int sec = (int)(Mathf.Abs(transform.localPosition.x - targetValue) / m_CurrentSpeed);
            transform.DOLocalMoveX(targetValue, sec).SetEase(Ease.Linear);
        }

        /// <summary>
        /// Clamping at 0 lets CanRefreshTarget test for exactly zero. Example: a 3 s wait with
        /// deltaTime 0.5 reaches 0 after six calls.
        /// </summary>
        public void UpdateWaitingTime(float deltaTime)
        {
            if (state == State.WAITING)
            {
                m_waitingTime -= deltaTime;
                if (m_waitingTime < 0)
                {
                    m_waitingTime = 0;
                }
            }
        }

        public bool CanRefreshTarget()
        {
            return state == State.WAITING && m_waitingTime == 0;
        }

        /// <summary>
        /// Each branch fires its trigger only when the animation name changes, so repeated calls
        /// with the same state don't restart the animation.
        /// </summary>
        public void setState(State newState)
        {
            state = newState;
            if (state == State.WAITING)
            {
                if (string.Compare(m_currentAnimation, "idle") != 0)
                {
                    m_currentAnimation = "idle";
                    m_Animator.SetTrigger(m_currentAnimation);
                }
            }
            else if (state == State.MOVE || state == State.EXIT)
            {
                if (string.Compare(m_currentAnimation, "walk") != 0)
                {
                    m_currentAnimation = "walk";
                    m_Animator.SetTrigger(m_currentAnimation);
                }
            }
            else if (state == State.CHOOSE_OBJECT)
            {
                if (string.Compare(m_currentAnimation, "chooseItem") != 0)
                {
                    m_currentAnimation = "chooseItem";
                    m_Animator.SetTrigger(m_currentAnimation);
                }
            }
            else if (state == State.SAD)
            {
                if (string.Compare(m_currentAnimation, "sad") != 0)
                {
                    m_currentAnimation = "sad";
                    m_Animator.SetTrigger(m_currentAnimation);
                }
            }
            else if (state == State.HAPPY)
            {
                if (string.Compare(m_currentAnimation, "happy") != 0)
                {
                    m_currentAnimation = "happy";
                    m_Animator.SetTrigger(m_currentAnimation);
                }
            }
        }

        /// <summary>
        /// Reaching a screen edge while walking opens the door that is the edge's parent, then
        /// starts the coroutine that moves the character between rows.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.transform.CompareTag("ScreenEdge"))
            {
                if (state == State.MOVE || state == State.EXIT)
                {
                    // Order 8 together with EXIT means the character is leaving from inside the
                    // market.
                    if (this.gameObject.GetComponent<MeshRenderer>().sortingOrder == 8 && state == State.EXIT)
                    {
                        m_gameMgr.gameAudio.PlayOneShot(m_gameMgr.gameAudioClip[4]);
                    }

                    // Door handling only runs while the character manager's isEnterSection is
                    // false.
                    if (m_gameMgr.characterManager.isEnterSection == false)
                    {
                        var door = collision.transform.parent;
                        Animator doorAnimator = door.GetComponent<Animator>();

                        m_gameMgr.gameAudio.PlayOneShot(m_gameMgr.gameAudioClip[2]);
                        if (doorAnimator != null)
                        {
                            doorAnimator.SetTrigger("open");
                            float animationTimeDelay = doorAnimator.GetCurrentAnimatorClipInfo(0).Length;
                            // The delay comes from the door animator's layer-0 clip info, read
                            // right after the open trigger.
                            StartCoroutine(ChangeSortingLayer(animationTimeDelay, doorAnimator));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes rows after a door opens. Entering (MOVE) waits twice the delay, switches to
        /// order 8, moves vertically to the in-market row and closes the door. Leaving (EXIT) waits
        /// the delay, moves to the outside row in a fixed 0.5 s, returns to order 3, closes the
        /// door and finishes with MoveToExitDoorDone.
        /// </summary>
        private IEnumerator ChangeSortingLayer(float timeDelay, Animator animator)
        {
            var oldSortingLayer = this.gameObject.GetComponent<MeshRenderer>().sortingOrder;
            if (state == State.MOVE)
            {
                yield return new WaitForSeconds(timeDelay * 2.0f);
                m_gameMgr.gameAudio.PlayOneShot(m_gameMgr.gameAudioClip[3]);
                // Target y is the marker's local y minus the parent's local y, the same frame
                // UpdateTargetValue uses for x.
                float newPositionY = (m_gameMgr.characterManager._positionInMarket.transform.localPosition.y) - transform.parent.localPosition.y;
                int sec = (int)(Mathf.Abs(transform.localPosition.y - newPositionY) / m_CurrentSpeed);
                ChangeSortingLayer(8);
                transform.DOLocalMoveY(newPositionY, sec).SetEase(Ease.Linear)
                         .OnComplete(delegate
                         {
                             m_gameMgr.gameAudio.PlayOneShot(m_gameMgr.gameAudioClip[2]);
                             animator.SetTrigger("close");
                         });

                yield return new WaitForSeconds(animator.GetCurrentAnimatorClipInfo(0).Length);
            }
            else if (state == State.EXIT)
            {
                yield return new WaitForSeconds(timeDelay);
                float newPositionY = (m_gameMgr.characterManager._positionOutsideMarket.transform.localPosition.y) - transform.parent.localPosition.y;
                int sec = (int)(Mathf.Abs(transform.localPosition.y - newPositionY) / m_CurrentSpeed);
                transform.DOLocalMoveY(newPositionY, 0.5f).SetEase(Ease.Linear)
                         .OnComplete(delegate
                         {
                             ChangeSortingLayer(3);
                             m_gameMgr.gameAudio.PlayOneShot(m_gameMgr.gameAudioClip[2]);
                             animator.SetTrigger("close");
                         });

                yield return new WaitForSeconds(animator.GetCurrentAnimatorClipInfo(0).Length);
                // Runs only after the door-close wait, so the horizontal walk out starts once the
                // door sequence is over.
                MoveToExitDoorDone();
            }
        }

        /// <summary>
        /// Restores motion after a minigame. A NONE character is hidden, an exiting one is snapped
        /// back to its row and sent out again, and one stopped mid-route resumes walking to
        /// currentStep. A WAITING character, or one with no step, is left as it is.
        /// </summary>
        public void OnMinigameEnd()
        {
            if (state == State.NONE)
            {
                m_itemCard.SetActive(false);
                gameObject.SetActive(false);
            }
            else if (state == State.EXIT)
            {
                UpdateLocalPositionY();

                DoMoveTo(m_gameMgr.characterManager._positionOutsideMarket, MoveToExitDoorDone);
            }
            //Pass current step and state
            else if (currentStep != -1 && state != State.WAITING)
            {
                UpdateLocalPositionY();
                DoMoveTo(currentStep);
            }
        }

        /// <summary>
        /// Immediate teardown: kills any tween on the transform, returns sorting to 3, releases the
        /// same character-manager entries as MoveToExitDoorDone, and hides the object at the
        /// origin.
        /// </summary>
        public void ResetExitCharacter()
        {
            if (DOTween.IsTweening(transform))
            {
                DOTween.Kill(transform);
            }

            ChangeSortingLayer(3);
            setState(State.NONE);
            if (m_canEnterSection == true)
            {
                m_gameMgr.characterManager.RemoveIgnore(m_characterID, m_gameID);
                m_gameMgr.characterManager.ForceResetTarget();
            }
            else
            {
                m_gameMgr.characterManager.RemoveIgnoreCharacter(m_characterID);
            }

            m_gameID = -1;
            currentStep = -1;
            m_itemCard.SetActive(false);
            gameObject.SetActive(false);
            transform.position = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Sets the sorting order of the character and of every direct child of the item card; each
        /// child needs a SpriteRenderer.
        /// </summary>
        public void ChangeSortingLayer(int sortingOrder)
        {
            gameObject.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;

            // Change all sorting layer of child image
            for (int i = 0; i < m_itemCard.transform.childCount; i++)
            {
                GameObject child = m_itemCard.transform.GetChild(i).gameObject;
                child.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
            }
        }

        /// <summary>
        /// Snaps y onto the in-market row only when sorting order is 8, meaning the character is
        /// drawn as inside; z is reset to 0.
        /// </summary>
        private void UpdateLocalPositionY()
        {
            int oldSortingLayer = gameObject.GetComponent<MeshRenderer>().sortingOrder;
            float newPositionY = (m_gameMgr.characterManager._positionInMarket.transform.localPosition.y) - transform.parent.localPosition.y;
            if (transform.localPosition.y != newPositionY && oldSortingLayer == 8)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, newPositionY, 0);
            }
        }
    }
}
