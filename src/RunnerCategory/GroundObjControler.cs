/*
 * Scrolls a pooled ground piece along with the clouds and runs its movement effect. Awake finds
 * the GroundObj child and records its anchored position. SetupReady returns the container to its
 * local origin. It lowers a WoodenBridge child by underUpRange, or a Platform child by half of
 * upDownRange. When the player enters, StartMoveObj tweens the child: a bridge rises back to its
 * origin and a platform bobs. Enemy containers skip all of this and reset their EnemyController
 * instead.
 */
using DG.Tweening;
using UnityEngine;

namespace RunnerCategory
{
    public class GroundObjControler : MonoBehaviour
    {
        public GroundObj myObj;
        [SerializeField] private RectTransform objRect;

        public BackgroundManager backgroundManager;
        [SerializeField] private float moveDuration = 1;
        [SerializeField] Vector2 originPos;

        [Header("For wooden bribge")]
        [SerializeField] float underUpRange = 0;

        [Header("For Platform")]
        [SerializeField] float upDownRange = 0f;

        /// <summary>
        /// Only checked for null before the tweens on objRect are killed when the container leaves
        /// the screen.
        /// </summary>
        public Tween tween;

        private RectTransform myRect;
        [SerializeField] float timeAlive = 10;
        public bool isEnemyContainer = false;
        [SerializeField] float outActivePos;

        private void Awake()
        {
            backgroundManager = GetComponentInParent<BackgroundManager>();
            
            myRect = GetComponent<RectTransform>();
            // isEnemyContainer must already be set when Awake runs. Otherwise a GroundObj child is
            // required.
            if (!isEnemyContainer)
            {
                myObj = GetComponentInChildren<GroundObj>();
                objRect = myObj.gameObject.GetComponent<RectTransform>();

                originPos = objRect.anchoredPosition;
            }
        }
        // Start is called before the first frame update
        void Start()
        {
            SetupReady();
        }
        void OnTriggerEnter2D(Collider2D collision)
        {

            if (collision.gameObject.CompareTag("Player") && !isEnemyContainer)
            {
                if (myObj.movingEffect)
                    StartMoveObj();
            }
        }

        public void StartMoveObj()
        {
            if (!myObj.movingEffect)
            {
                return;
            }

            switch (myObj.groundType)
            {
                case GroundObj.GroundType.WoodenBridge:
                    // Raises the bridge from originPos.y - underUpRange back to originPos.y.
                    tween = objRect.DOAnchorPosY(originPos.y, moveDuration);
                    break;
                case GroundObj.GroundType.Platform:
                    // With originPos.y = 0 and upDownRange = 40, the platform starts at -20 from
                    // SetupReady and moves to +20 and back. Yoyo with -1 loops repeats until the
                    // tween is killed.
                    tween = objRect.DOLocalMoveY(originPos.y + upDownRange / 2, moveDuration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                    break;
                default:
                    break;
            }
        }

        public void SetupReady()
        {
            transform.localPosition = Vector3.zero;
            if (isEnemyContainer)
            {
                GetComponentInChildren<EnemyController>().ResetStatus();
                return;
            }

            if (!myObj.movingEffect)
            {
                return;
            }
            switch (myObj.groundType)
            {
                case GroundObj.GroundType.WoodenBridge:
                    objRect.anchoredPosition = new Vector2(originPos.x, originPos.y - underUpRange);
                    
                    break;
                case GroundObj.GroundType.Platform:
                    objRect.anchoredPosition = new Vector2(originPos.x, originPos.y - upDownRange / 2);
                    // A platform also resets its child coin group, so it needs a CoinController
                    // child.
                    GetComponentInChildren<CoinController>().ResetStatus();
                    break;
                default:
                    break;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (gameObject.activeInHierarchy && myRect.anchoredPosition.x < outActivePos)
            {
                if(tween != null)
                {
                    // Kills every tween targeting objRect, so a looping platform tween does not
                    // keep running on a pooled, inactive object.
                    DOTween.Kill(objRect);
                }
                gameObject.SetActive(false);
            }
            if (enabled && backgroundManager.cloudMove)
            {
                // Uses the same step as the cloud strip, so ground and clouds stay in step. Y is
                // pinned to 0.
                myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - backgroundManager.cloudSpeed * Time.deltaTime, 0f, 0f);
            }


        }
        private void FixedUpdate()
        {
        }
    }
}
