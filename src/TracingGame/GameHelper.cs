/*
 * Shows a guiding-hand image that demonstrates the tracing route before the player starts. When
 * IsNewVersion is set, it subscribes to GameManager.OnFinishInitializing. When that fires, it
 * reparents itself under the sender and collects every NodeBehaviour in the scene. It then loops
 * the hand from the last node back to the first. Otherwise, Update counts up to StartingTime and
 * runs DoEffect, which repeats a straight or Bezier-sampled path. In both modes a left click calls
 * Disable, which hides the object and clears _isAvailable so a later initialization does not
 * restart the hand.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TracingGame
{
    public class GameHelper : MonoBehaviour
    {
        /// <summary>
        /// Cleared by Disable; OnFinishInitializing checks it so a click made before initialization
        /// keeps the hand from appearing.
        /// </summary>
        private bool _isAvailable = true;

        [Header("Version")]
        public GameManager GameManager;
             /// <summary>
             /// True selects the event-driven route, which also needs GameManager assigned; false
             /// selects the Update timer route.
             /// </summary>
             public bool IsNewVersion;

        #region "old version"
               /// <summary>
               /// Chooses DoEffect's branch: LINE tweens FromPosition to ToPosition, CURVE follows
               /// samples built from Points in groups of four.
               /// </summary>
               [HideInInspector] public ePathTypes PathType;
               [HideInInspector] public Vector3 FromPosition;
               [HideInInspector] public Vector3 ToPosition;
               [HideInInspector] public List<GameObject> Points;
        #endregion
        [Header("Settings")]
        public float DisplayTime;
        /// <summary>
        /// Passed to DOLocalMove as the tween duration in seconds, so a larger value makes each
        /// segment slower.
        /// </summary>
        public float MovingSpeed;
        public Image HelpingHand;

        #region "old version"
               /// <summary>
               /// Seconds that Update accumulates in currentTime before the old effect starts.
               /// </summary>
               [HideInInspector] public float StartingTime;
               public enum ePathTypes
               {
                   LINE, CURVE
               }
        #endregion

        #region "old version"
               /// <summary>
               /// Set once the old effect starts, so Update launches DoEffect just once; DoEffect
               /// loops while it stays true.
               /// </summary>
               private bool isDisplaying = false;
               private float currentTime = 0;
        #endregion
        private Tween _mTweenObj;
        #region "old version"
               /// <summary>
               /// Sampled curve positions filled by SetupPoints and read by DoEffect's CURVE
               /// branch.
               /// </summary>
               private List<Vector2> movingPoints;
        #endregion
        private List<NodeBehaviour> _nodeList;

        // Start is called before the first frame update
        void Start()
        {
            // Falls back to an Image on this same object when none is assigned.
            if (HelpingHand == null) HelpingHand = GetComponent<Image>();
            #region "old version"
                        // Curve samples are built here, before Update can start DoEffect, which
                        // reads movingPoints.
                        if (PathType == ePathTypes.CURVE) SetupPoints();
            #endregion
            if (IsNewVersion == true && GameManager != null)
            {
                // Uses += so other subscribers on the GameManager field are kept.
                GameManager.OnFinishInitializing += OnFinishInitializing;
            }
        }

        /// <summary>
        /// sender's transform becomes the new parent so the hand shares the coordinate space of the
        /// node objects it follows.
        /// </summary>
        private void OnFinishInitializing(GameObject sender)
        {
            //check available
            if (_isAvailable == false) return;
            //change root transform
            ChangeRootTransform(sender.transform);
            //generate node list
            GenerateNodeList();
            //translating game object
            StartCoroutine(TranslateGuidingHand());
        }
        private void ChangeRootTransform(Transform newRootTransform)
        {
            // Assigning transform.parent keeps the current world position; only the local
            // coordinates change.
            transform.parent = newRootTransform;
        }
        private void GenerateNodeList()
        {
            // The hand walks this list from the last entry to the first, so the list order decides
            // the route.
            _nodeList = FindObjectsOfType<NodeBehaviour>().ToList();
        }
        private void DisplayGuidingHand()
        {
            HelpingHand.enabled = true;
        }
        private IEnumerator TranslateGuidingHand()
        {
            // Each pass waits DisplayTime before showing and moving the hand, which also creates
            // the pause between repeats.
            yield return new WaitForSeconds(DisplayTime);

            DisplayGuidingHand();

            // With no nodes the hand is shown but never moves, and no further pass is started.
            if (_nodeList.Count > 0)
            {
                // Arrival tolerance in local units for the polling loop below.
                float offsetDistance = 0.1f;

                //reset position
                int startingPoint = _nodeList.Count - 1;
                // Snaps the hand onto the last node so every pass starts from the same place.
                HelpingHand.GetComponent<RectTransform>().localPosition = _nodeList[startingPoint].GetComponent<RectTransform>().localPosition;

                //start moving
                for (int i = _nodeList.Count - 2; i >= 0; i--)
                {
                    Vector3 destination;
                    destination = _nodeList[i].GetComponent<RectTransform>().localPosition;
                    // Each segment takes MovingSpeed seconds whatever its length, because the
                    // value is a duration.
                    _mTweenObj = HelpingHand.GetComponent<RectTransform>().DOLocalMove(destination, MovingSpeed).SetEase(Ease.Linear);

                    // Polls once per frame until the hand is within 0.1 units of the node, so the
                    // next segment starts only after this one lands.
                    while (Vector2.Distance(HelpingHand.GetComponent<RectTransform>().localPosition, destination) > offsetDistance)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }

                //repeat
                StopCoroutine(TranslateGuidingHand());
                // A fresh coroutine runs the whole pass again, including the DisplayTime wait,
                // which makes the demonstration loop.
                StartCoroutine(TranslateGuidingHand());
            }
        }
        private void Disable()
        {
            // Deactivating the object stops its Update and the coroutines running on it, which
            // ends both routes.
            this.gameObject.SetActive(false);
            _isAvailable = false;
        }
        // Update is called once per frame
        void Update()
        {
            if (IsNewVersion == false)
            {
                #region "old version"
                #region "count timing"
                               currentTime += Time.deltaTime;
                               // Fires when the timer first passes StartingTime; isDisplaying then
                               // blocks any further start.
                               if (currentTime >= StartingTime && isDisplaying == false)
                               {
                                   HelpingHand.enabled = true;
                                   isDisplaying = true;
                                   StartCoroutine(DoEffect());
                               }
                #endregion
                               if (Input.GetMouseButtonDown(0) && _isAvailable)
                               {
                                   Disable();
                               }
                #endregion
            }
            else
            {
                // In the new route any left click hides the hand, whether or not it has appeared
                // yet.
                if (Input.GetMouseButtonDown(0))
                {
                    Disable();
                }
            }
        }
        #region "old version"
               [System.Obsolete("\"DoEffect\" and its workflow are obsoleted. Use \"OnFinishInitializing\" workflow instead.")]
               private IEnumerator DoEffect()
               {
                   while (isDisplaying == true)
                   {
                       // Resets this object's own RectTransform, not HelpingHand's, at the start
                       // of every repetition.
                       GetComponent<RectTransform>().localPosition = FromPosition;
                       if (PathType == ePathTypes.LINE)
                       {
                           _mTweenObj = HelpingHand.GetComponent<RectTransform>().DOLocalMove(ToPosition, MovingSpeed).SetEase(Ease.Linear);
                       }
                       else
                       {
                           // Jumps to the first sample, then starts a tween toward each sample 0.1
                           // s apart, so each new tween begins while the previous one may still be
                           // running.
                           HelpingHand.GetComponent<RectTransform>().anchoredPosition = movingPoints[0];

                           for (int i = 0; i < movingPoints.Count; i++)
                           {
                               _mTweenObj = HelpingHand.GetComponent<RectTransform>().DOLocalMove(movingPoints[i], MovingSpeed).SetEase(Ease.Linear);
                               yield return new WaitForSeconds(0.1f);
                           }
                       }

                       yield return new WaitForSeconds(DisplayTime);
                   }
               }

               [System.Obsolete("\"DoEffect\" and its workflow are obsoleted. Use \"OnFinishInitializing\" workflow instead.")]
               private void SetupPoints()
               {
                   movingPoints = new List<Vector2>();

                   // Pads Points with empty objects at the parent's local origin until the count
                   // is a multiple of four, e.g. 6 entries become 8.
                   while (Points.Count % 4 != 0)
                   {
                       GameObject point = new GameObject();
                       point.transform.SetParent(transform.parent);
                       point.transform.localPosition = Vector2.zero;
                       Points.Add(point);
                   }


                   for (int i = 0; i < Points.Count; i++)
                   {
                       // Null slots are filled the same way so the sampling loop can index all
                       // four points of every group.
                       if (Points[i] == null)
                       {
                           GameObject point = new GameObject();
                           point.transform.SetParent(transform.parent);
                           point.transform.localPosition = Vector2.zero;
                           Points[i] = point;
                       }
                   }

                   // Each group of four entries is handed in order to CalculateCubicBezierPoint as
                   // one curve segment.
                   for (int i = 0; i < Points.Count; i += 4)
                   {
                       float t = 0;
                       do
                       {
                           Vector3 points = TraceCurve.MathHelper.CalculateCubicBezierPoint(t, Points[i].GetComponent<RectTransform>().anchoredPosition, Points[i + 1].GetComponent<RectTransform>().anchoredPosition, Points[i + 2].GetComponent<RectTransform>().anchoredPosition, Points[i + 3].GetComponent<RectTransform>().anchoredPosition);
                           movingPoints.Add(points);
                           // t runs 0, 0.1, 0.2 and so on while below 1.1, giving about eleven
                           // samples per group, appended after the previous group's samples.
                           t += 0.1f;
                       } while (t < 1.1f);
                   }
               }
        #endregion
    }
}
