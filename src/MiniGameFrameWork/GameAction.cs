/*
 * Represents one configurable step of an action sequence, in which mComponentType selects which of
 * the many attribute fields does the work. StartRun stores the object and callback and dispatches
 * on the type. Most types call OnFinish immediately; tweens, visibility, delays, SFX and iSpeak
 * finish later through a callback; drag and draw-line types wait for OnUserTouchDown and per-frame
 * OnUpdate. OnFinish reports id 0 and mDirection to the callback, then can send an answer to the
 * EduMiniGame on "MiniGame", change the game state, or score an iSpeak result. ForceFinish ends a
 * step early.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace MiniGameFrameWork
{
    [Serializable]
    public class GameAction
    {
        /// <summary>
        /// The id argument is always 0 as passed from this class.
        /// </summary>
        public delegate void FinishCallback(int id, eDirection direction);

        /// <summary>
        /// Returned through the finish callback so the caller can choose what runs next.
        /// </summary>
        public eDirection          mDirection;
        public eComponentRunType   mRunCondition;
        public eFinishCondition    mFinishCondition;
        public AnimComponentType   mComponentType;
        public AnimTransformAttribute mTransformAttribute;
        public VisibleAttribute    mVisibleAttribute;
        public AnimVFXPlayAttribute       mVFXAttribute;
        public AnimtorAttribute    mAnimatorAttribute;
        public SpriteChangeAttribute mSpriteChangeAttribute;
        public SoundAttribute       mSoundAttribute;
        public TextChangeAttribute       mTextChangeAttribute;
        public DelayActionAttribute       mDelayAttribute;
        public SpawnObjAttribute       mSpawnAttribute;
        public  UserDragAttribute mDragAttribute;
        public ProcessAttribute ProcessAttribute;
        public LookAtAttribute LookAtAttribute;
        public MoveToAttribute MoveToAttribute;
        public SFXAttribute SFXAttribute;
        public IMGAttribute IMGAttribute;
        public DragAttribute DragAttribute;
        public DisableInteractionAttribute DisableInteractionAttribute;
        public IspeakAttribute mIspeakAttribute;
        public DrawLineAttribute DrawLineAttribute;

        /// <summary>
        /// When set, OnFinish and ForceFinish send mPlayerAnswer to EduMiniGame.
        /// </summary>
        public bool mIsSendPlayerAnswer;
        public bool mPlayerAnswer;
        public bool mReturnRaycast;
        /// <summary>
        /// When set, OnFinish and ForceFinish switch EduMiniGame to mStateChangeTo.
        /// </summary>
        public bool mIsChangeGameState;
        public GameState   mStateChangeTo;

        private GameObject mGameObj;
        private GameObject _minigame;

        private FinishCallback mFinishCallback;
        /// <summary>
        /// Set by StartRun, and cleared only when a finish callback is present.
        /// </summary>
        private bool           mIsRunning;
        /// <summary>
        /// Kept so that SetupTransformAnim can resume a paused tween and ForceFinish can pause it.
        /// </summary>
        private Tween          mTweenObj;

        public GameAction() { }

        ~GameAction() { }

        public Tween GetTween() { return mTweenObj; }

        public bool IsRuning() { return mIsRunning; }

        /// <summary>
        /// Forwards the frame only to the three interactive types; every other type needs no
        /// per-frame work.
        /// </summary>
        public void OnUpdate()
        {
            if (mComponentType == AnimComponentType.Anim_User_Drag)
            {
                mDragAttribute.OnUpdate();
            }

            if (mComponentType == AnimComponentType.DRAG)
            {
                DragAttribute.OnUpdate();
            }

            if (mComponentType == AnimComponentType.DRAW_LINE)
            {
                DrawLineAttribute.OnUpdate();
            }
        }

        /// <summary>
        /// Callers must pass the object the step acts on. The callback fires through OnFinish at a
        /// time that depends on the type.
        /// </summary>
        public void StartRun(GameObject obj, FinishCallback cb)
        {
            mGameObj = obj;
            mFinishCallback = cb;
            mIsRunning = true;
            switch (mComponentType)
            {
                case AnimComponentType.Anim_Transform_Type:
                    SetupTransformAnim();
                    break;

                case AnimComponentType.Anim_Type_Visible:
                    SetupVisibleAnim();
                    break;

                case AnimComponentType.Anim_VFX_Type:
                    ControllVFXPlayAction();
                    break;

                case AnimComponentType.Anim_Animator_Type:
                    ControllAnimator();
                    break;

                // Handled exactly like the animator type: a trigger is set and the step finishes
                // at once.
                case AnimComponentType.GameLogic_Type:
                    ControllAnimator();
                    break;

                case AnimComponentType.Anim_SpriteChange_Type:
                    mSpriteChangeAttribute.DoAction(mGameObj);
                    OnFinish();
                    break;

                case AnimComponentType.Anim_SoundPlay_Type:
                    mSoundAttribute.DoAction();
                    OnFinish();
                    break;

                case AnimComponentType.Anim_TextChange_Type:
                    // This case finishes right away.
                    mTextChangeAttribute.DoAction(mGameObj);
                    OnFinish();
                    break;

                case AnimComponentType.Anim_DelayTime_type:
                    ControllDelayAction();
                    break;

                case AnimComponentType.Game_SpawnObj_Type:
                    mSpawnAttribute.DoAction();
                    OnFinish();
                    break;
                
                case AnimComponentType.Process_Type:
                    ProcessAttribute.ChangeValue(obj);
                    OnFinish();
                    break;

                case AnimComponentType.Look_At_Type:
                    LookAtAttribute.DoLookAt(obj);
                    OnFinish();
                    break;
                
                case AnimComponentType.Move_To_Type:
                    MoveToAttribute.DoMove(obj);
                    OnFinish();
                    break;
                
                // The SFX attribute is given OnFinish, so the step ends when it reports back.
                case AnimComponentType.SFX:
                    SFXAttribute.DoAction(OnFinish);
                    break;
                
                // Both drag types only prepare here. They finish when the user drops the object
                // correctly, through the OnFinish callback passed in OnUserTouchDown.
                case AnimComponentType.Anim_User_Drag:
                    mDragAttribute.OnStart(obj);
                    break;

                case AnimComponentType.DRAG:
                    DragAttribute.OnStart(obj);
                    break;
                
                case AnimComponentType.IMG:
                    IMGAttribute.DoAction();
                    OnFinish();
                    break;

                case AnimComponentType.DISABLE_INPUT:
                    DisableInteractionAttribute.DoAction();
                    OnFinish();
                    break;
                
                case AnimComponentType.ISPEAK_TYPE:
                    mIspeakAttribute.Start(OnFinish);
                    break;

                // Only prepares the line; finishing comes through OnPressed's callback on a
                // correct drop.
                case AnimComponentType.DRAW_LINE:
                    DrawLineAttribute.Init(obj);
                    break;
            }
        }

        void ControllDelayAction()
        {
            mDelayAttribute.DoAction(OnFinish);
        }

        /// <summary>
        /// A tween that exists, is unfinished and is paused (for example by ForceFinish) is resumed
        /// rather than rebuilt.
        /// </summary>
        void SetupTransformAnim()
        {
            if (mTweenObj != null && !mTweenObj.IsComplete() && !mTweenObj.IsPlaying())
            {
                mTweenObj.Play();
                return;
            }

            var loopType = LoopType.Restart;
            if (mTransformAttribute.mLoopType == eAnimTransformLoopType.eLOOP_RESTART)
                loopType = LoopType.Restart;
            else if (mTransformAttribute.mLoopType == eAnimTransformLoopType.eLOOP_YOLO)
                loopType = LoopType.Yoyo;

            // In DOTween, -1 loops means repeat forever; otherwise mNumOfLoop sets the count.
            int loop = 1;
            if (mTransformAttribute.mIsInfinityLoop)
                loop = -1;
            else
                loop = mTransformAttribute.mNumOfLoop;

            switch (mTransformAttribute.mType)
            {
                case eTrasformType.eTRANS_TRANSLATION:
                    // Infinite tweens get no OnComplete because they never complete; such a step
                    // ends only through ForceFinish.
                    if (mTransformAttribute.mIsInfinityLoop == true)
                        mTweenObj = mGameObj
                                    .GetComponent<RectTransform>()
                                    .DOLocalMove(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                    .SetLoops(loop, loopType)
                                    .SetEase(Ease.Linear);
                    else
                        mTweenObj = mGameObj
                                    .GetComponent<RectTransform>()
                                    .DOLocalMove(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                    .SetLoops(loop, loopType)
                                    .SetEase(Ease.Linear)
                                    .OnComplete(OnFinish);

                    break;

                // mTarget is used as the end scale on all three axes.
                case eTrasformType.eTRANS_SCALE:
                    if (mTransformAttribute.mIsInfinityLoop == true)
                        mTweenObj = mGameObj
                                    .GetComponent<RectTransform>()
                                    .DOScale(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                    .SetLoops(loop, loopType)
                                    .SetEase(Ease.Linear);
                    else
                        mTweenObj = mGameObj
                                    .GetComponent<RectTransform>()
                                    .DOScale(mTransformAttribute.mTarget, mTransformAttribute.mDuration)
                                    .SetLoops(loop, loopType)
                                    .SetEase(Ease.Linear)
                                    .OnComplete(OnFinish);

                    break;

                // mTarget gives Euler angles, and RotateMode.Fast takes the shortest path.
                case eTrasformType.eTRANS_ROTATION:
                    if (mTransformAttribute.mIsInfinityLoop == true)
                        mTweenObj = mGameObj
                                    .GetComponent<RectTransform>()
                                    .DOLocalRotate(mTransformAttribute.mTarget, mTransformAttribute.mDuration, RotateMode.Fast)
                                    .SetLoops(loop, loopType)
                                    .SetEase(Ease.Linear);
                    else
                        mTweenObj = mGameObj
                                    .GetComponent<RectTransform>()
                                    .DOLocalRotate(mTransformAttribute.mTarget, mTransformAttribute.mDuration, RotateMode.Fast)
                                    .SetLoops(loop, loopType)
                                    .SetEase(Ease.Linear)
                                    .OnComplete(OnFinish);

                    break;
            }
        }

        void ControllVFXPlayAction()
        {
            mVFXAttribute.DoAction(mGameObj);

            OnFinish();
        }

        void ControllVFXGamePlay()
        {
            GameObject vfxGo = GetMinigame().transform.Find("VFX_List").gameObject;
            OnFinish();
        }

        void SetupVisibleAnim()
        {
            mVisibleAttribute.DoVisibleAction(mGameObj, OnFinish);
        }

        /// <summary>
        /// Sets the trigger and finishes without waiting for the animation to play.
        /// </summary>
        void ControllAnimator()
        {
            string triggerName = mAnimatorAttribute.GetTriggerName();
            if (mGameObj.GetComponent<Animator>() != null)
                mGameObj.GetComponent<Animator>().SetTrigger(triggerName);

            OnFinish();
        }
        
        /// <summary>
        /// Refreshes the choices and then passes the answer, the object's local position and the
        /// iSpeak flag to EduMiniGame. It does nothing if no object was set.
        /// </summary>
        void ControllGameLogicAction(bool answer, bool isiSpeak = false)
        {
            if (mGameObj == null)
                return;

            var anchoredPosition = mGameObj.GetComponent<RectTransform>().localPosition;
            GetMinigame().GetComponent<EduMiniGame>().UpdateChoices();
            GetMinigame().GetComponent<EduMiniGame>().OnRecievePlayerAnswer(answer, anchoredPosition, isiSpeak);
        }

        /// <summary>
        /// Clearing the tween first means the next StartRun builds a new tween instead of resuming
        /// this one.
        /// </summary>
        public void OnFinish()
        {
            mTweenObj = null;

            if (mFinishCallback != null)
            {
                int id = 0;
                mIsRunning = false;
                mFinishCallback(id, mDirection);
            }

            if (mIsSendPlayerAnswer)
            {
                ControllGameLogicAction(mPlayerAnswer);
            }

            if (mIsChangeGameState)
            {
                GetMinigame().GetComponent<EduMiniGame>().SetState(mStateChangeTo);
            }
            
            // Scores below 30 send a wrong answer flagged as iSpeak, and 30 or more send a correct
            // one. For example, 29 gives (false, true) and 30 gives (true). This happens in
            // addition to any answer sent above.
            if (mComponentType == AnimComponentType.ISPEAK_TYPE)
            {
                if (mIspeakAttribute.GetScore() < 30)
                {
                    ControllGameLogicAction(false, true);
                }
                else
                {
                    ControllGameLogicAction(true);
                }
            }
        }

        /// <summary>
        /// Only transform tweens are stopped here, and they are paused rather than killed, so a
        /// later StartRun resumes them. Other types get no callback but still send the answer and
        /// state change.
        /// </summary>
        public void ForceFinish()
        {
            if(mGameObj != null)
            {
                switch (mComponentType)
                {
                    case AnimComponentType.Anim_Transform_Type:
                        if (mTweenObj != null)
                            mTweenObj.Pause();
                        if (mFinishCallback != null)
                        {
                            mIsRunning = false;
                            int id = 0;
                            mFinishCallback(id, mDirection);
                        }
                        break;
                }
            }

            if (mIsSendPlayerAnswer)
            {
                ControllGameLogicAction(mPlayerAnswer);
            }

            if (mIsChangeGameState)
            {
                GetMinigame().GetComponent<EduMiniGame>().SetState(mStateChangeTo);
            }
        }
        
        /// <summary>
        /// Takes over the callback and object, then passes the touch to each attribute that is
        /// non-null, each with OnFinish as its completion.
        /// </summary>
        public void OnUserTouchDown(GameObject obj, FinishCallback cb)
        {
            mFinishCallback = cb;
            mGameObj = obj;

            if (mDragAttribute != null)
            {
                mDragAttribute.OnUserChoosed(mGameObj, OnFinish);
            }

            if (DragAttribute != null)
            {
                DragAttribute.OnUserChoosed(mGameObj, OnFinish);
            }

            if (DrawLineAttribute != null)
            {
                DrawLineAttribute.OnPressed(mGameObj, OnFinish);
            }
        }
        
        /// <summary>
        /// _minigame is not assigned in this class, so each call searches the scene for "MiniGame".
        /// </summary>
        GameObject GetMinigame()
        {
            if (_minigame == null)
            {
                return GameObject.Find("MiniGame");
            }

            return _minigame;
        }

        /// <summary>
        /// Lets an unfinished drawn line remove its points when the owner is disabled.
        /// </summary>
        public void OnDisable()
        {
            if (DrawLineAttribute != null)
            {
                DrawLineAttribute.OnDisable();
            }
        }
    }
}
