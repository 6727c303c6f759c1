/*
 * Runs an ordered list of GameAction steps on one UI object, advancing through them as each action
 * reports back through OnActionFinish, which StartRun and OnUserTouchDown receive as their
 * callback. A sequence starts only when a trigger passes a run type equal to mRunType. The
 * triggers are Start, a game turn, a game state, or a preceding sequence's OnFinish. After that,
 * user clicks, touch-downs and the per-frame Update drive the current action, depending on its run
 * condition and component type. When the index passes the last action, OnFinish starts any
 * follow-up sequences, optionally resets and restarts, and otherwise marks the sequence finished.
 * Pairing and multiple-choice options report to the shared EduMiniGame found by the object name
 * "MiniGame".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    /// <summary>
    /// Expects to sit on a GameObject that may also carry an Image and, for pairing, a
    /// GameCharacterComponent.
    /// </summary>
    [Serializable]
    public class ActionSequence : MonoBehaviour {

        public string SequenceNode;

        /// <summary>
        /// When true, OnFinish sets the action index back to 0 so the next run begins again from
        /// the first action.
        /// </summary>
        public bool mAutoReset = true;

        /// <summary>
        /// The trigger this sequence answers to: OnStart ignores any other run type, so a sequence
        /// set to GAME_TURN does nothing on the AUTO_RUN call made from Start.
        /// </summary>
        public eComponentRunType mRunType;

        /// <summary>
        /// Turn number compared in OnRecieveGameTurn, and only when mRunType is GAME_TURN.
        /// </summary>
        public int mGameTurn = 0;

        // Auto restart sequence when the sequence is finished.
        public bool mAutoRestartSequence;

        //list action with sequence, auto run next component.
        public List<GameAction> mListAction;

        /// <summary>
        /// Index into mListAction of the action in progress; reaching mListAction.Count means every
        /// action has finished, and the click, touch, Update and OnDisable handlers then return
        /// early.
        /// </summary>
        int mCurrentAction = 0;

        // List Sequence that will run when the current Sequence is finished.
        public List<GameObject> mListFollowSequence;

        //Mini game controller.
        EduMiniGame mEGameMng;

        // pairing mode
        [Header("Pairing Mode")]
        public string mPairTag;
        /// <summary>
        /// Optional; its raycastTarget is switched back on when the next action sets
        /// mReturnRaycast, and switched off after a pairing click.
        /// </summary>
        Image mImage;
        public bool isPairingComponent;
        /// <summary>
        /// Set by OnUserClick when a click finishes the current action, then read and cleared in
        /// OnActionFinish to register a pairing.
        /// </summary>
        bool isClicked;
        /// <summary>
        /// Set only when a sequence finishes without auto-restart; nothing in this class clears it.
        /// </summary>
        bool mIsSequenceFinished;

        // multiple choice
        [Header("Multiple Choice")]
        public bool IsMultipleChoice;
        /// <summary>
        /// _turn and _status are sent once to the manager in Start, only when IsMultipleChoice is
        /// set.
        /// </summary>
        [SerializeField]
        int _turn;
        bool _status;
        bool isExcuting;

        public void Start () {
            // Looks the manager up by object name; OnFinish repeats the lookup if it is still
            // null.
            mEGameMng = GameObject.Find ("MiniGame").GetComponent<EduMiniGame> ();
            mImage = GetComponent<Image> ();
            // Starts the first action only if this sequence's mRunType is AUTO_RUN.
            OnStart (eComponentRunType.AUTO_RUN);

            if (IsMultipleChoice) {
                mEGameMng.RegisterMultipleChoice (_turn, _status);
            }
        }

        /// <summary>
        /// Callback given to each action; DIRECTION_NEXT advances the index, and any other
        /// direction steps it back one.
        /// </summary>
        public void OnActionFinish (int actionId, eDirection direction) {
            if (direction == eDirection.DIRECTION_NEXT) {
                mCurrentAction++;
            } else {
                mCurrentAction--;
            }

            // Past the last action: with three actions, finishing index 2 moves the index to 3 and
            // ends the sequence.
            if (mCurrentAction >= mListAction.Count) {
                this.OnFinish ();

            } else {
                // The next action starts immediately only for RUN_FOLLOW_PREVIOUS, AUTO_RUN or
                // USER_DRAG_ACTION conditions; others, such as USER_CLICK, wait for the matching
                // user input.
                GameAction anAction = mListAction[mCurrentAction];

                // enable raycast image again when the action asks for it.
                if (mImage != null && anAction.mReturnRaycast) {
                    mImage.raycastTarget = true;
                }

                if (anAction.mRunCondition == eComponentRunType.RUN_FOLLOW_PREVIOUS ||
                    anAction.mRunCondition == eComponentRunType.AUTO_RUN) {
                    anAction.StartRun (gameObject, OnActionFinish);

                    // Pairing registration runs only after a click finished the previous action;
                    // the two try blocks log which component is missing, and CheckNode is called
                    // only when both steps succeeded.
                    if (isClicked && isPairingComponent) {
                        //update status for pairing component
                        GameCharacterComponent gComponent = GetComponent<GameCharacterComponent> ();
                        bool isValid = true;
                        try {
                            gComponent.PairRegistration ();
                        } catch {
                            Debug.LogError ("Please add GameCharacterComponent to " + gameObject.name + "!");
                            isValid = false;
                        }

                        try {
                            mImage.raycastTarget = false;
                        } catch {
                            Debug.LogError ("Please add Image to " + gameObject.name + "!");
                            isValid = false;
                        }

                        if (isValid) {
                            mEGameMng.CheckNode (this);
                        }
                        isClicked = false;
                    }
                } 
                else if (anAction.mRunCondition == eComponentRunType.USER_DRAG_ACTION) {
                    // Drag actions are started and also have each present drag or line-drawing
                    // attribute unlocked so the user can begin dragging.
                    anAction.StartRun(gameObject, OnActionFinish);

                    if (anAction.mDragAttribute != null) {
                        // set drag attribute flag. Will start drag
                        anAction.mDragAttribute.SetAllowDrag(true);
                    }

                    if (anAction.DragAttribute != null) {
                        // set drag attribute flag. Will start drag
                        anAction.DragAttribute.SetAllowDrag(true);
                    }

                    if (anAction.DrawLineAttribute != null) {
                        anAction.DrawLineAttribute.AllowDrag();
                    }
                }
            }
        }

        // could run when component is start.
        public void OnComponentStart () {
        }

        // could run when animation component is wait for call.
        public void OnComponentWait () {

        }

        /// <summary>
        /// Starts the sequence when the turn equals mGameTurn and mRunType is GAME_TURN.
        /// </summary>
        public void OnRecieveGameTurn(int turn) {
            if (mRunType == eComponentRunType.GAME_TURN && mGameTurn == turn) {
                OnStart (eComponentRunType.GAME_TURN);
            }
        }

        /// <summary>
        /// Maps each of three game states to its run type; OnStart still ignores it unless it
        /// equals mRunType, and other states do nothing.
        /// </summary>
        public void OnRecieveGameState(GameState state) {
            switch(state) {
                case GameState.State_GamePlay:
                    OnStart(eComponentRunType.GAME_STATE_GAMEPLAY);
                    break;

                case GameState.State_Intro:
                    OnStart(eComponentRunType.GAME_STATE_INTRO);
                    break;

                case GameState.State_Result:
                    OnStart(eComponentRunType.GAME_STATE_RESULT);
                    break;
            }
        }

        /// <summary>
        /// Callback when sequence is finished.
        /// </summary>
        public void OnFinish () {
            // Follow-up sequences are started with RUN_FOLLOW_PREVIOUS, so each one runs only if
            // its own mRunType is RUN_FOLLOW_PREVIOUS.
            if (mListFollowSequence != null && mListFollowSequence.Count > 0) {
                foreach (GameObject obj in mListFollowSequence) {
                    if (obj != null) {
                        ActionSequence aSequence = obj.GetComponent<ActionSequence> ();
                        if (aSequence != null) {
                            aSequence.OnStart (eComponentRunType.RUN_FOLLOW_PREVIOUS);
                        }
                    }
                }
            }

            if (mAutoReset) {
                mCurrentAction = 0;
            }

            // Passing mRunType always matches in OnStart, so the action at the current index is
            // started again at once.
            if (mAutoRestartSequence) {
                OnStart (mRunType);
            } else {
                mIsSequenceFinished = true;
            }

            if (mEGameMng == null) {
                mEGameMng = GameObject.Find ("MiniGame").GetComponent<EduMiniGame>();
            }
        }

        public bool IsFinished() {
            return mIsSequenceFinished;
        }

        /// <summary>
        /// Start a Sequence.
        /// </summary>
        /// <param name="runType">Run type.</param>
        public void OnStart (eComponentRunType runType) {
            // Unlike OnActionFinish, a USER_DRAG_ACTION here only unlocks dragging and does not
            // call StartRun; the action then waits for OnUserTouchDown and Update.
            if (runType == mRunType) {
                GameAction anAction = mListAction[mCurrentAction];
                switch (anAction.mRunCondition) {
                    case eComponentRunType.AUTO_RUN:
                    anAction.StartRun (gameObject, OnActionFinish);
                    break;

                    case eComponentRunType.USER_DRAG_ACTION:
                    if (anAction.mDragAttribute != null) {
                        // set drag attribute flag. Will start drag
                        anAction.mDragAttribute.SetAllowDrag(true);
                    }

                    if (anAction.DragAttribute != null) {
                        // set drag attribute flag. Will start drag
                        anAction.DragAttribute.SetAllowDrag(true);
                    }

                    if (anAction.DrawLineAttribute != null) {
                        anAction.DrawLineAttribute.AllowDrag();
                    }

                    break;

                    // Any other run condition, such as USER_CLICK, leaves the action waiting for
                    // input.
                    default:
                    // Do nothing
                    break;
                }
            }
        }

        // Will run when user click objects.
        public void OnUserClick () {
            if (mCurrentAction >= mListAction.Count) {
                return;
            }

            // Input is ignored while the manager's IsBlockInput is set.
            if (mEGameMng != null && !mEGameMng.IsBlockInput) {
                GameAction anAction = mListAction[mCurrentAction];

                // A click can finish the current action and, separately, start it when its run
                // condition is USER_CLICK; both checks use the action fetched before ForceFinish.
                if (anAction.mFinishCondition == eFinishCondition.CONDITION_USER_CLICK) {
                    isClicked = true;
                    anAction.ForceFinish ();
                }

                if (anAction.mRunCondition == eComponentRunType.USER_CLICK) {
                    anAction.StartRun (gameObject, OnActionFinish);
                }

                // Any accepted click sets the manager's input block; nothing in this class clears
                // it.
                mEGameMng.IsBlockInput = true;
            }
        }

        /// <summary>
        /// Stops the current action early; DragInteraction calls this on enter, exit and answer.
        /// </summary>
        public void ForceFinishAction() {
            mListAction[mCurrentAction].ForceFinish();
        }

        public void OnUserTouchDown() {
            if (mCurrentAction >= mListAction.Count) {
                return;
            }

            if (mEGameMng != null && !mEGameMng.IsBlockInput) {
                GameAction anAction = mListAction[mCurrentAction];
                // Only drag, user-drag and draw-line actions respond to touch-down; they receive
                // OnActionFinish as their completion callback and set the input block.
                if (anAction.mComponentType == AnimComponentType.Anim_User_Drag || 
                    anAction.mComponentType == AnimComponentType.DRAG || 
                    anAction.mComponentType == AnimComponentType.DRAW_LINE) {
                    anAction.OnUserTouchDown(gameObject, OnActionFinish);
                    mEGameMng.IsBlockInput = true;
                }
            }
        }

        public void Update() {
            if (mCurrentAction >= mListAction.Count) {
                return;
            }

            GameAction anAction = mListAction[mCurrentAction];
            // The per-frame tick is forwarded only to the same drag-type actions that accept
            // touch-down.
            if (anAction.mComponentType == AnimComponentType.Anim_User_Drag || 
                anAction.mComponentType == AnimComponentType.DRAG || 
                anAction.mComponentType == AnimComponentType.DRAW_LINE) {
                anAction.OnUpdate();
            }
        }

        public bool IsContainCorrectAction() {
            foreach (GameAction anAction in mListAction) {
                // True when any action both sends a player answer and holds a true answer.
                if (anAction.mIsSendPlayerAnswer && anAction.mPlayerAnswer) {
                    return true;
                }
            }
            return false;
        }

        public bool IsHasPairingComponent() {
            // Pairing counts only while this GameObject itself is active.
            if (isPairingComponent && gameObject.activeSelf) {
                return true;
            }
            return false;
        }

        public GameObject GetDragTarget() {
            // Returns the target-bound object of the first action that has one, or null.
            foreach (GameAction action in mListAction) {
                if (action.mDragAttribute != null &&
                    action.mDragAttribute.mTargetBound != null) {
                    return action.mDragAttribute.mTargetBound.gameObject;
                }
            }
            return null;
        }

        public GameObject GetDrawingDragTarget() {
            // Same search for the first line-drawing target.
            foreach (GameAction action in mListAction) {
                if (action.DrawLineAttribute != null &&
                    action.DrawLineAttribute.Target != null) {
                    return action.DrawLineAttribute.Target;
                }
            }
            return null;
        }
        public void OnDisable() {
            // Forwards disabling to the action in progress, if any remains.
            if(mCurrentAction >= mListAction.Count) {
                return;
            }

            mListAction[mCurrentAction].OnDisable();
        }
    }
}
