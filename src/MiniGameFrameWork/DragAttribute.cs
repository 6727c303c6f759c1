/*
 * Drives dragging of a UI object across the canvas named "MiniGame" toward drop targets.
 * OnUserChoosed starts a drag: it stores the start anchored position and the pointer-to-object
 * offset, collects objects tagged "MGame_GP_Object" that carry a DragInteraction, starts sound,
 * animation and VFX, and notifies EduMiniGame. OnUpdate runs each frame: it keeps the object under
 * the pointer, lets SelectObject track the nearest target in reach, and calls OnUserReleased on
 * mouse-up. On release, the status last set through SetStatus decides the outcome: either the
 * finish callback runs along with the target's DoCorrect, or the object slides back to its start
 * and OnReturnFinish then allows dragging again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace MiniGameFrameWork
{
    [Serializable]
    public class DragAttribute
    {
        /// <summary>
        /// Invoked at most once per drag, only when the object is released while the status is
        /// true.
        /// </summary>
        public delegate void FinishCallback();

        [Header("Target")]
        public float  ReturnSpeed;

        [Header("Draging Anim FX")]
        public string TriggerAnim;
        
        [Header("Idle Anim FX")]
        public string TriggerIdleAnim;
        
        [Header("Release Wrong target Anim FX")]
        public string TriggerReleaseWrongAnim;

        [Header("Sound FX")]
        public AudioClip SoundTrigger;
        /// <summary>
        /// Also decides the release behaviour: only a looping clip is stopped and cleared from the
        /// voice player, while a one-shot clip is left to finish.
        /// </summary>
        public bool      IsSoundLoop;

        [Header("Visual FX")]
        public ParticleSystem VFX;
        /// <summary>
        /// This flag only switches looping on when the drag starts, and release switches it off
        /// again.
        /// </summary>
        public bool           IsVFXLoop;
        /// <summary>
        /// While dragging, the particle system is moved to the object's position each frame.
        /// </summary>
        public bool           IsFollowing;

        
        private FinishCallback       finishCallback;
        /// <summary>
        /// Starts true. Every release clears it. OnReturnFinish restores it after a wrong drop;
        /// after a correct drop only SetAllowDrag can restore it.
        /// </summary>
        private bool                 allowDrag = true;
        private bool                 isChoosed;
        /// <summary>
        /// Written from outside through SetStatus. SelectObject resets it to false whenever the
        /// object leaves the target it was over.
        /// </summary>
        private bool                 currentStatus;
        /// <summary>
        /// Looked up once, on the first grab, and then cached, so objects tagged later are not
        /// considered.
        /// </summary>
        private List<GameObject>     targets;
        private GameObject           gameObj;
        private EduMiniGame          gameManager;
        private Animator             currentAnimator;
        private Vector2 defaultPos;
        /// <summary>
        /// World-space gap between the pointer and the object at grab time. For example, a pointer
        /// at (5,3) over an object at (4,2) gives (1,1), so a later pointer at (7,3) places the
        /// object at (6,2).
        /// </summary>
        private Vector3 offsetPosition;
        private Canvas  mainCanvas;
        /// <summary>
        /// The DragInteraction the object is currently within reach of, or null.
        /// </summary>
        private DragInteraction previousTarget;
        /// <summary>
        /// Scratch list that SelectObject refills and clears on each call. Its indexes match those
        /// of targets.
        /// </summary>
        private List<float> targetsDistance;

        public void SetAllowDrag(bool allow)
        {
            allowDrag = allow;
        }
        
        /// <summary>
        /// Only sets the idle trigger. Dragging itself begins when OnUserChoosed is called.
        /// </summary>
        public void OnStart(GameObject obj)
        {
            gameObj = obj;
            
            currentAnimator = gameObj.GetComponent<Animator>();
            if (currentAnimator != null && !string.IsNullOrEmpty(TriggerIdleAnim))
            {
                currentAnimator.SetTrigger(TriggerIdleAnim);
            }
        }

        public void OnUserChoosed(GameObject obj, FinishCallback cb)
        {
            // Ignores grabs between a release and the end of the return slide.
            if (!allowDrag) return;
            
            targetsDistance ??= new List<float>();
            
            isChoosed = true;
            
            // The anchored position is stored here, and the wrong-drop return slides back to it
            // by tweening the anchored position.
            defaultPos = obj.GetComponent<RectTransform>().anchoredPosition;
            
            gameObj = obj;
            finishCallback = cb;
            targets ??= GameObject.FindGameObjectsWithTag("MGame_GP_Object").Where(x => x.GetComponent<DragInteraction>() != null).ToList();
            if (mainCanvas == null)
            {
                mainCanvas = GameObject.Find("MiniGame").GetComponent<Canvas>();
            }

            // Converts the screen pointer into the canvas's local space and then into world space,
            // so that offsetPosition can be compared with transform.position.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvas.transform as RectTransform,
                Input.mousePosition, mainCanvas.worldCamera, out var localPoint);
            offsetPosition = mainCanvas.transform.TransformPoint(localPoint) - gameObj.transform.position;
            
            gameManager = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            if (gameManager != null)
            {
                if (SoundTrigger != null && gameManager.mVoicePlayer != null)
                {
                    gameManager.mVoicePlayer.loop = IsSoundLoop;
                    gameManager.mVoicePlayer.clip = SoundTrigger;
                    gameManager.mVoicePlayer.Play();
                }

                currentAnimator = gameObj.GetComponent<Animator>();
                if (currentAnimator != null)
                {
                    currentAnimator.SetTrigger(TriggerAnim);
                }

                if (VFX != null)
                {
                    if (IsVFXLoop)
                    {
                        var vfxMain = VFX.main;
                        vfxMain.loop = IsVFXLoop;
                    }

                    VFX.Play();
                }

                // These notifications are sent only when an EduMiniGame was found on "MiniGame".
                gameManager.OnUserDoAction();
                gameManager.OnRecieveUserDragAction(eDragAction.DRAG_BEGIN);
                gameManager.DisableTutorialHandGameDrag();
            }
        }

        public void OnUserReleased()
        {
            isChoosed = false;
            allowDrag = false;

            // The status is read once, and this value picks the branch below.
            var cStatus = currentStatus;
            
            if (currentAnimator != null)
            {
                // Rebind returns the animator to its default state, ending the drag animation.
                currentAnimator.Rebind();
            }

            if (IsSoundLoop && gameManager != null && gameManager.mVoicePlayer != null)
            {
                gameManager.mVoicePlayer.Stop();
                gameManager.mVoicePlayer.loop = false;
                gameManager.mVoicePlayer.clip = null;
            }

            if (VFX != null)
            {
                if (IsVFXLoop)
                {
                    var vfxMain = VFX.main;
                    vfxMain.loop = false;
                }

                VFX.Stop();
            }
            
            // On a correct drop the object stays where it was released, and DoCorrect is called
            // only if a finish callback exists.
            if (cStatus)
            {
                if (finishCallback != null)
                {
                    finishCallback();

                    if (previousTarget != null)
                        previousTarget.DoCorrect();
                }
            }
            else
            {
                currentAnimator = gameObj.GetComponent<Animator>();
                if (currentAnimator != null && !string.IsNullOrEmpty(TriggerReleaseWrongAnim))
                {
                    currentAnimator.SetTrigger(TriggerReleaseWrongAnim);
                }
                
                var time = ReturnSpeed;
                gameObj.GetComponent<RectTransform>().DOAnchorPos(defaultPos, time).SetEase(Ease.Linear).OnComplete(OnReturnFinish);
                // Called with false, so a target still in reach receives DoIncorrect instead of
                // DoEnter.
                SelectObject(false);
            }
            
            if (gameManager != null)
                gameManager.OnRecieveUserDragAction(eDragAction.DRAG_END);
        }

        public void OnReturnFinish()
        {
            allowDrag = true;

            currentAnimator = gameObj.GetComponent<Animator>();
            if (currentAnimator != null && !string.IsNullOrEmpty(TriggerIdleAnim))
            {
                currentAnimator.SetTrigger(TriggerIdleAnim);
            }
        }

        /// <summary>
        /// Called each frame by GameAction.OnUpdate for the DRAG component type.
        /// </summary>
        public void OnUpdate()
        {
            if (isChoosed)
            {
                if (IsFollowing && VFX != null)
                {
                    // Runs before the object is moved, so the effect uses the previous frame's
                    // position.
                    VFX.transform.position = gameObj.GetComponent<RectTransform>().position;
                }
                
                RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvas.transform as RectTransform,
                    Input.mousePosition, mainCanvas.worldCamera, out var localPoint);
                gameObj.transform.position = mainCanvas.transform.TransformPoint(localPoint) - offsetPosition;
                
                // Runs every frame while dragging, so DoEnter is repeated for as long as a target
                // stays in reach.
                SelectObject(true);

                if (Input.GetMouseButtonUp(0))
                {
                    OnUserReleased();
                }
            }
        }

        /// <summary>
        /// Picks the nearest target and compares it with that target's InteractDistance. For
        /// example, distances [120, 40, 300] with an InteractDistance of 50 on target 1 select
        /// target 1, because 40 ≤ 50. If the previous target was target 0, it gets DoExit first.
        /// When targets is empty, Min() throws InvalidOperationException.
        /// </summary>
        private void SelectObject(bool isEntering)
        {
            foreach (var t in targets)
            {
                targetsDistance.Add(Vector2.Distance(gameObj.transform.position, t.transform.position));
            }

            // When two distances tie, IndexOf returns the one that comes first in the list.
            var min = targetsDistance.IndexOf(targetsDistance.Min());

            var closestTarget = targets[min];
            
            if (targetsDistance[min] <= closestTarget.GetComponent<DragInteraction>().InteractDistance)
            {
                // Moving straight from one target to another exits the old one and resets the
                // status before the new target is entered.
                if (previousTarget != closestTarget.GetComponent<DragInteraction>() && previousTarget != null)
                {
                    previousTarget.DoExit(gameObj);
                    previousTarget = null;

                    currentStatus = false;
                }
                
                if (isEntering) closestTarget.GetComponent<DragInteraction>().DoEnter(gameObj, this);
                else closestTarget.GetComponent<DragInteraction>().DoIncorrect();
                
                previousTarget = closestTarget.GetComponent<DragInteraction>();
            }
            else
            { 
                if (previousTarget != null)
                {
                    previousTarget.DoExit(gameObj);
                    previousTarget = null;

                    currentStatus = false;
                }
            }
            
            // Emptied so that the next call's indexes line up with targets again.
            targetsDistance.Clear();
        }

        public void SetStatus(bool status)
        {
            currentStatus = status;
        }
    }
}
