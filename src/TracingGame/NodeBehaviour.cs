/*
 * Marks a tracing checkpoint as reached by playing its Animation, or hiding the object when it has
 * none, plus a star sound, at most once. At Start it reads its mode from the parent
 * TraceCharacterComponent. In progress mode it subscribes to the parent TraceInput and fires when
 * reported progress reaches ProgressNode. In distance mode Update polls the brush position from
 * GameManager and, on firing, also triggers earlier sibling nodes. _hasActivated is the shared
 * latch, and GetCurrentVersion must run before the subscription step because it sets
 * _isNewVersion.
 */
using System;
using System.Linq;
using TracingGame;
using TraceCurve;
using UnityEngine;
using DG.Tweening;

namespace TracingGame
{
    public class NodeBehaviour : MonoBehaviour
    {
        /// <summary>
        /// In distance mode this makes Deactive clear IsLocked first, so the node fires on its
        /// first call.
        /// </summary>
        [HideInInspector]
        public bool IsSpecialCase = false;
        /// <summary>
        /// Fraction of drawing progress at which OnProgress fires; with 0.5, a reported progress of
        /// 0.5 or more triggers it.
        /// </summary>
        [Range(0f, 1f)]
        public float ProgressNode = 0;
        /// <summary>
        /// Only a node with this set also listens to OnGeometryProgressFinish.
        /// </summary>
        public bool IsTheLastNode;

        /// <summary>
        /// In distance mode a locked node spends one Deactive call unlocking itself instead of
        /// firing; PathManager.Unlock clears it on every node under its paths.
        /// </summary>
        public bool IsLocked { get; set; }

        private GameManager _gameManager;
        private SoundManager _soundManager;

        private Animation _animation;
        private bool _hasActivated = false;
        private bool _isNewVersion = false;
        private float _distance;

        /// <summary>
        /// Static, so each distance-mode node overwrites it in Start, leaving it bound to the
        /// Deactive of whichever node started last.
        /// </summary>
        public static Action SetDot;
        
        void Start()
        {
            GetCurrentVersion();
            GameObject[] g = GameObject.FindGameObjectsWithTag("Game Manager");
            // With no tagged objects Start returns before the managers, the animation and the
            // listeners are set up.
            if (g == null || !(g.Count() > 0))
            {
                return;
            }

            // Takes the first tagged object that carries each manager; both lookups may land on
            // the same object.
            _gameManager = g.Where(x => x.GetComponent<GameManager>() != null).FirstOrDefault().GetComponent<GameManager>();
            _soundManager = g.Where(x => x.GetComponent<SoundManager>() != null).FirstOrDefault().GetComponent<SoundManager>();

            _animation = GetComponent<Animation>();

            //listener progress
            if (_isNewVersion) // new version
            {
                TraceInput traceInput = gameObject.GetComponentInParent<TraceInput>();
                if(IsTheLastNode)
                    traceInput.OnGeometryProgressFinish += OnGeometryFinish;
                traceInput.OnProgress += OnProgress;
            }
            else // deprecated version
            {
                // Starting locked means the first Deactive call only unlocks the node.
                IsLocked = true;
                SetDot = Deactive;
            }
        }

        private void Update()
        {
            if (_isNewVersion)
                return;

            _distance = Vector2.Distance(transform.position, _gameManager.GetBrushPosition());
            // The distance is in world units; because a locked node only unlocks on its first
            // in-range frame, it fires on the second.
            if (_distance <= 0.3f && !_hasActivated)
            {
                Deactive();
                // _hasActivated is true only if Deactive actually fired, so only a fired node is
                // relocked.
                if (_hasActivated)
                    IsLocked = true;
            }
        }

        public bool IsActived()
        {
            return _hasActivated;
        }

        [Obsolete("Deactiving by mouse position is deprecated, please checking the drawing progress \"OnProgress(float)\" instead.")]
        void Deactive()
        {
            if (IsSpecialCase)
                IsLocked = false;

            if (IsLocked)
            {
                IsLocked = false;
                return;
            }

            Animation anim = gameObject.GetComponent<Animation>();

            // Without an Animation the node is only hidden: no sound, no earlier siblings, and
            // _hasActivated stays false.
            if (anim == null)
            {
                gameObject.SetActive(false);
                return;
            }

            if (_hasActivated)
                return;

            _soundManager.Star();

            anim.Play();
            // Earlier siblings run their own Deactive, which for a locked sibling only unlocks it.
            TryDeactivePreNode();
            _hasActivated = true;
        }

        void TryDeactivePreNode()
        {
            // Sibling order sets node order: every child before this one in the parent gets a
            // Deactive call, and children without a NodeBehaviour are skipped.
            var thisIndex = gameObject.transform.GetSiblingIndex();

            for (int i = 0; i < thisIndex; i++)
            {
                GameObject go = gameObject.transform.parent.GetChild(i).gameObject;
                if (!go)
                    continue;

                if (!go.GetComponent<NodeBehaviour>())
                    continue;

                go.GetComponent<NodeBehaviour>().Deactive();
            }
        }

        /// <summary>
        /// Progress-mode counterpart of Deactive, without the locking or the sibling handling.
        /// </summary>
        private void OnProgress(float progress)
        {
            if (!_isNewVersion)
                return;

            if (_hasActivated)
                return;

            if (progress >= ProgressNode)
            {
                if (_animation == null)
                {
                    gameObject.SetActive(false);
                }
                else 
                {
                    _animation.Play();
                }

                if (_soundManager != null)
                {
                    _soundManager.Star();
                }
                _hasActivated = true;
            }
        }

        private void OnGeometryFinish(float progress) 
        {
            // The extra 0.1 lets a last node whose ProgressNode is at most 0.1 above the final
            // progress still fire; for example, a finish at 0.95 becomes 1.05, which passes a
            // ProgressNode of 1.
            float finishingPath = progress + 0.1f;
            OnProgress(finishingPath);
        }

        private void GetCurrentVersion()
        {
            // Without a TraceCharacterComponent in the parents, _isNewVersion stays false and
            // distance mode is used.
            var component = GetComponentInParent<TraceCharacterComponent>();
            if (component != null)
            {
                _isNewVersion = component.IsNewVersion;
            }
        }
    }
}
