/*
 * Drives dragging a UI element with the mouse and dropping it on a target rect. OnUserChoosed
 * starts a drag: it records the start anchored position and the pointer offset, and starts sound,
 * animation and particle effects. OnUpdate, called every frame, moves the element with the pointer
 * and calls OnUserReleased on mouse button up. A drop inside mTargetBound calls the finish
 * callback, while any other drop tweens the element back, and OnReturnFinish then allows dragging
 * again. The EduMiniGame on the MiniGame object is told when a drag begins and ends.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    [Serializable]
    public class UserDragAttribute {
        public delegate void FinishCallback();

        public bool mIsCorrectAnswer;
        /// <summary>
        /// Used as the DOTween duration in seconds of the return move, so a larger value returns
        /// more slowly.
        /// </summary>
        public float mReturnSpeed;
        public GameObject mTargetBound;

        [Header("Target")]
        public bool IsInteractable;

        [Header("Draging Anim FX")]
        public string TriggerAnim;

        [Header("Idle Anim FX")]
        public string TriggerIdleAnim;

        [Header("Release Wrong target Anim FX")]
        public string TriggerReleaseWrongAnim;

        [Header("Sound FX")]
        public AudioClip mSoundTrigger;

        public bool IsSoundLoop;

        [Header("Visual FX")]
        public ParticleSystem VFX;
        public bool IsVFXLoop;

        public bool IsFollowing;

        private FinishCallback mFinishCallback;

        private bool mIsChoosed;

        private bool _isInteractable;

        /// <summary>
        /// Cleared on every release and set again only when the return tween finishes. After a drop
        /// on the target, the element stays locked until SetAllowDrag(true) is called.
        /// </summary>
        private bool mAllowDrag = true;

        private Vector3 mPreviosMousePos = Vector3.zero;

        private Vector3 mStartTouchPos = Vector3.zero;
        // Gắn with object drag
        private GameObject mGameObj;

        private EduMiniGame _gameManager;

        private Animator _currentAnimator;
        private AudioSource _currentAudio;

        private Vector2 mDefaultPos;
        private Vector3 _offsetPosition;
        private Canvas _mainCanvas;

        public void SetAllowDrag(bool allowDrag) {
            mAllowDrag = allowDrag;
        }

        public void OnStart(GameObject obj) {
            mGameObj = obj;

            _currentAnimator = mGameObj.GetComponent<Animator>();
            if (_currentAnimator != null && !string.IsNullOrEmpty(TriggerIdleAnim)) {
                _currentAnimator.SetTrigger(TriggerIdleAnim);
            }
        }

        public void OnUserChoosed(GameObject obj, FinishCallback cb) {
            if (!mAllowDrag) return;

            mIsChoosed = true;

            // The start position is read on every pick-up, so a wrong drop returns the element to
            // where that drag began.
            mDefaultPos = obj.GetComponent<RectTransform>().anchoredPosition;

            mGameObj = obj;
            mFinishCallback = cb;

            mPreviosMousePos = Input.mousePosition;
            mStartTouchPos = Input.mousePosition;

            // IsInteractable is saved here and written back on release, so changes made to it
            // during the drag do not outlast the drag.
            _isInteractable = IsInteractable;

            if (_mainCanvas == null) {
                _mainCanvas = GameObject.Find("MiniGame").GetComponent<Canvas>();
            }
            Vector2 pos;
            // Converts the pointer to a world point on the canvas. Storing its distance from the
            // element keeps the grab point under the pointer instead of snapping the element's
            // pivot to it.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.mousePosition, _mainCanvas.worldCamera, out pos);
            _offsetPosition = _mainCanvas.transform.TransformPoint(pos) - mGameObj.transform.position;

            _gameManager = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            if (_gameManager != null) {
                if (mSoundTrigger != null) {
                    if (_currentAudio == null) {
                        _currentAudio = _gameManager.transform.Find("SoundPlayer").GetComponent<AudioSource>();
                    }
                    // Loop is set on each drag. On release, only a looping clip is stopped and
                    // cleared; a one-shot clip plays to its end.
                    _currentAudio.loop = IsSoundLoop;
                    _currentAudio.clip = mSoundTrigger;
                    _currentAudio.Play();
                }

                _currentAnimator = mGameObj.GetComponent<Animator>();
                if (_currentAnimator != null) {
                    _currentAnimator.SetTrigger(TriggerAnim);
                }

                if (VFX != null) {
                    if (IsVFXLoop) {
                        var currentVFX = VFX.main;
                        currentVFX.loop = IsVFXLoop;
                    }
                    VFX.Play();
                }

                _gameManager.OnUserDoAction();
                _gameManager.OnRecieveUserDragAction(eDragAction.DRAG_BEGIN);
                _gameManager.DisableTutorialHandGameDrag();
            }
        }

        public void OnUserReleased() {
            mIsChoosed = false;

            bool isTargetted = CheckTarget();

            mAllowDrag = false;
            if (_currentAnimator != null) {
                // Rebind resets the animator to its default state before the wrong-drop or idle
                // trigger is set.
                _currentAnimator.Rebind();
            }

            if (IsSoundLoop && _currentAudio) {
                _currentAudio.Stop();
                _currentAudio.loop = false;
                _currentAudio.clip = null;
            }

            if (VFX != null) {
                if (IsVFXLoop) {
                    var currentVFX = VFX.main;
                    currentVFX.loop = false;
                }
                VFX.Stop();
            }


            if (isTargetted) {
                if (mFinishCallback != null) {
                    mFinishCallback();
                }
            }
            else {
                _currentAnimator = mGameObj.GetComponent<Animator>();
                if (_currentAnimator != null && !string.IsNullOrEmpty(TriggerReleaseWrongAnim)) {
                    _currentAnimator.SetTrigger(TriggerReleaseWrongAnim);
                }
                // The tween's OnComplete calls OnReturnFinish, which re-enables dragging.
                mGameObj.GetComponent<RectTransform>().DOAnchorPos(mDefaultPos, mReturnSpeed).SetEase(Ease.Linear).OnComplete(OnReturnFinish);
            }

            // When no manager was cached, a fresh lookup still reports DRAG_END.
            if (_gameManager != null) {
                _gameManager.OnRecieveUserDragAction(eDragAction.DRAG_END);
            }
            else {
                GameObject.Find("MiniGame").GetComponent<EduMiniGame>().OnRecieveUserDragAction(eDragAction.DRAG_END);
            }

            IsInteractable = _isInteractable;
        }

        private bool CheckTarget() {
            if (mTargetBound == null) {
                return false;
            }

            // The target rect is in its own local space, and shifting it by the target's
            // anchoredPosition lets it be compared with the dragged element's anchoredPosition,
            // which assumes both share a parent and anchors. For example, a 200 by 100 rect with a
            // centered pivot at anchoredPosition (300, 0) spans x 200 to 400 and y -50 to 50, so
            // an element at (250, 20) counts as on target.
            Rect bound = mTargetBound.GetComponent<RectTransform>().rect;
            bound.position += mTargetBound.GetComponent<RectTransform>().anchoredPosition;

            return bound.Contains(mGameObj.GetComponent<RectTransform>().anchoredPosition);
        }

        public void OnReturnFinish() {
            mAllowDrag = true;

            _currentAnimator = mGameObj.GetComponent<Animator>();
            if (_currentAnimator != null && !string.IsNullOrEmpty(TriggerIdleAnim)) {
                _currentAnimator.SetTrigger(TriggerIdleAnim);
            }
        }

        public void OnUpdate() {
            if (mIsChoosed) {
                if (IsFollowing && VFX != null) {
                    // The particle system is moved to the element's world position every frame
                    // while IsFollowing is set.
                    VFX.transform.position = mGameObj.GetComponent<RectTransform>().position;
                }

                Vector2 pos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainCanvas.transform as RectTransform, Input.mousePosition, _mainCanvas.worldCamera, out pos);
                mGameObj.transform.position = _mainCanvas.transform.TransformPoint(pos) - _offsetPosition;

                // The release is detected here by polling, so OnUpdate must be called every frame
                // for a drop to register.
                if (Input.GetMouseButtonUp(0)) {
                    OnUserReleased();
                }
            }
        }
    }
}
