/*
 * Lets the player draw a dotted line from a pressed object. While the mouse is held, it clones
 * PointPreset images under PointContainer; on release, it raycasts the UI under the pointer to
 * judge the drop. GameAction calls Init from StartRun, OnPressed from OnUserTouchDown, and
 * OnUpdate every frame. A release over Target runs the correct sequences, marks the line correct
 * and calls the finish callback. A release over anything else clears the points, and a listed
 * wrong target also runs its incorrect sequences. Once correct, presses are ignored and the line
 * survives OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MiniGameFrameWork
{
    [Serializable]
    public class DrawLineAttribute
    {
        /// <summary>
        /// Template that Init hides; each clone is enabled. When it is null, OnPressed does
        /// nothing.
        /// </summary>
        public Image PointPreset;
        [Header("Point Appearance")]
        public int PointLimit = 200;
        /// <summary>
        /// Minimum world distance between consecutive points. With 0.3, a pointer that is 0.2 from
        /// the last point adds nothing, while one at 0.35 adds a point.
        /// </summary>
        public float PointDistance = 0.3f;
        public Transform PointContainer;

        [Header("Target Transform")]
        public GameObject Target;

        [Header("Origin actions")]
        public ActionSequence OriginCorrect;
        public ActionSequence OriginIncorrect;

        [Header("Target actions")]
        public ActionSequence TargetCorrect;
        /// <summary>
        /// Matched against the raycast hit by each sequence's gameObject.
        /// </summary>
        public List<ActionSequence> TargetIncorrects;

        bool _isInit;
        bool _allowDrag;
        
        bool _isPressed;
        /// <summary>
        /// Set only on a correct drop and never cleared, which permanently blocks further presses.
        /// </summary>
        bool _isCorrect;

        GameObject _currentObject;
        Action _finishCallback;
        /// <summary>
        /// Number of clones made since the last delete. DeletePoints destroys this many of
        /// PointContainer's first children.
        /// </summary>
        int _pointCount;
        Transform _lastPoint;

        PointerEventData _pointer;
        List<RaycastResult> _raycastResults;

        public bool AllowDrag()
        {
            return _allowDrag = true;
        }

        /// <summary>
        /// Hides the template and creates the reusable pointer and raycast list. OnPressed also
        /// calls it lazily if it has not run yet.
        /// </summary>
        public void Init(GameObject gameObject)
        {
            Debug.Log("Init");
            PointPreset.enabled = false;
            _isInit = true;
            _pointer = new PointerEventData(EventSystem.current);
            _raycastResults = new List<RaycastResult>();
        }

        public void OnPressed(GameObject gameObject, Action finishCallback)
        {
            Debug.Log("Pressed");
            if (PointPreset == null || _isCorrect)
            {
                return;
            }
            
            if (!_isInit)
            {
                Init(gameObject);
            }

            _isPressed = true;

            _currentObject = gameObject;
            _finishCallback = finishCallback;
        }

        public void OnUpdate()
        {
            if (!_isPressed)
            {
                return;
            }

            if (Input.GetMouseButton(0))
            {
                OnPressing();
            }

            if (Input.GetMouseButtonUp(0))
            {
                OnReleased();
            }
        }

        /// <summary>
        /// A correct line is kept; any other line is removed.
        /// </summary>
        public void OnDisable()
        {
            if (!_isCorrect)
            {
                DeletePoints();
            }
        }

        void OnPressing()
        {
            Debug.Log("Pressing");
            if (_pointCount >= PointLimit)
            {
                return;
            }

            var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Flattened to z = 0 so the spacing check measures in the drawing plane.
            worldPoint.z = 0.0f;
            // The first point of a stroke is placed immediately, without a distance check.
            if (_lastPoint == null)
            {
                GeneratePoint(worldPoint);
            }
            else if (Vector2.Distance(worldPoint, _lastPoint.position) >= PointDistance)
            {
                GeneratePoint(worldPoint);
            }
        }

        void OnReleased()
        {
            Debug.Log("Released");
            if (!_isPressed)
            {
                return;
            }

            _isPressed = false;

            // Releasing over no UI element discards the line.
            if (!IsValidTarget())
            {
                DeletePoints();
                return;
            }

            if (!IsMatched())
            {
                DeletePoints();
            }
        }

        void GeneratePoint(Vector2 pointPosition)
        {
            var point = UnityEngine.Object.Instantiate(PointPreset, PointContainer);
            point.transform.position = pointPosition;
            point.enabled = true;
            _lastPoint = point.transform;
            _pointCount++;
        }

        void DeletePoints()
        {
            if (PointContainer == null)
            {
                return;
            }

            for (int i = 0; i < _pointCount; i++)
            {
                // Unity's Destroy is deferred to the end of the frame, so child indexes stay valid
                // throughout this loop.
                UnityEngine.Object.Destroy(PointContainer.GetChild(i).gameObject);
            }

            _pointCount = 0;
            _lastPoint = null;
        }

        bool IsValidTarget()
        {
            _pointer.position = Input.mousePosition;
            _raycastResults.Clear();
            EventSystem.current.RaycastAll(_pointer, _raycastResults);
            if (_raycastResults.Count > 0)
            {
                return true;
            }

            return false;
        }

        bool IsMatched()
        {
            // Relies on IsValidTarget having just filled the list with at least one hit, and uses
            // only the first result.
            var raycastResult = _raycastResults[0];
            var target = raycastResult.gameObject;
            // Releasing back on the starting object counts as a miss.
            if (target == null || target == _currentObject)
            {
                return false;
            }
            
            if (target == Target)
            {
                SetAnswer(TargetCorrect);
                SetAnswer(OriginCorrect);
                _isCorrect = true;
                // This is GameAction.OnFinish when started through OnUserTouchDown.
                _finishCallback();
                return true;
            }

            var targetIncorrect = TargetIncorrects.Where(x => x.gameObject == target).FirstOrDefault();
            if (targetIncorrect != null)
            {
                SetAnswer(targetIncorrect);
                SetAnswer(OriginIncorrect);
            }

            return false;
        }

        void SetAnswer(ActionSequence action)
        {
            // Every answer sequence is started in RUN_FOLLOW_PREVIOUS mode.
            action.OnStart(eComponentRunType.RUN_FOLLOW_PREVIOUS);
        }
    }
}
