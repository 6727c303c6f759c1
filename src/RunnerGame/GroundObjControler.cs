/*
 * Moves one spawned ground piece or enemy container left with the background and prepares it each
 * time it is reused. SetupReady puts the container at its local origin and then either resets the
 * child enemy or sets the child GroundObj to a start offset. When the player enters the trigger,
 * StartMoveObj tweens the piece from that offset. Once the container passes outActivePos, its
 * tweens are killed and it disables itself.
 */
using UnityEngine;
using DG.Tweening;

namespace RunnerGame
{
    public class GroundObjControler : MonoBehaviour
    {
        public GroundObj myObj;
        [SerializeField] RectTransform objRect;

         public BackgroundManager backgroundManager;

        [SerializeField] Vector2 originPos;
        [Header("For wooden bribge")]
        [SerializeField] float underUpRange;
        [Header("For Platform")]
        [SerializeField] float upDownRange;
        public Tween tween;
        RectTransform myRect;

        /// <summary>
        /// Enemy containers have no child GroundObj, so myObj and objRect stay unset and the
        /// ground-specific branches are skipped for them.
        /// </summary>
        public bool isEnemyContainer;

        [SerializeField]
        float outActivePos;

        [SerializeField] float moveDuration = 1f, timeAlive = 10f;
        private void Awake()
        {
            backgroundManager = GetComponentInParent<BackgroundManager>();
            myRect = GetComponent<RectTransform>();
            if (!isEnemyContainer)
            {
                myObj = GetComponentInChildren<GroundObj>();
                objRect = myObj.gameObject.GetComponent<RectTransform>();
                // The piece's designed position. It is the reference for both the start offset and
                // the tween target.
                originPos = objRect.anchoredPosition;
            }
        }

        void Start()
        {
            SetupReady();
        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("Player") && !isEnemyContainer)
                if (myObj.movingEffect)
                    StartMoveObj();
        }

        public void StartMoveObj()
        {
            if (!myObj.movingEffect)
                return;
            switch (myObj.groundType)
            {
                case GroundObj.GroundType.Hill:
                    break;
                case GroundObj.GroundType.Platform:
                    // The platform starts upDownRange / 2 below its origin, moves to upDownRange /
                    // 2 above it and back, and loops forever. With upDownRange 100 and origin y 0
                    // it swings between -50 and 50.
                    tween = objRect.DOLocalMoveY(originPos.y + upDownRange / 2, moveDuration).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                    break;
                case GroundObj.GroundType.WoodenBridge:
                    // The bridge is parked underUpRange below its origin and rises back to its
                    // designed height once.
                    tween = objRect.DOAnchorPosY(originPos.y, moveDuration);
                    break;
                case GroundObj.GroundType.Bridge:
                    break;
                case GroundObj.GroundType.Swamp:
                    break;
                default:
                    break;
            }
        }

        public void SetupReady()
        {
            // Runs from Start and from BackgroundManager each time a reused container is
            // activated, so all per-run state has to be restored here.
            transform.localPosition = Vector3.zero;
            if (isEnemyContainer)
            {
                GetComponentInChildren<EnemyController>().ResetStatus();
            }
            else
            {
                if (!myObj.movingEffect)
                    return;
                switch (myObj.groundType)
                {
                    case GroundObj.GroundType.Hill:
                        break;
                    case GroundObj.GroundType.Platform:
                        objRect.anchoredPosition = new Vector2(originPos.x, originPos.y - upDownRange / 2);
                        // A platform's child coin group needs its own reset on reuse.
                        GetComponentInChildren<CoinController>().ResetStatus();
                        break;
                    case GroundObj.GroundType.WoodenBridge:
                        objRect.anchoredPosition = new Vector2(originPos.x, originPos.y - underUpRange);
                        break;
                    case GroundObj.GroundType.Bridge:
                        break;
                    case GroundObj.GroundType.Swamp:
                        break;
                    default:
                        break;
                }
            }

        }
        private void Update()
        {
            if (gameObject.active)
                if (myRect.anchoredPosition.x < outActivePos)
                {
                    if (tween != null)
                    {
                        // Kills the tweens on objRect, including the endless platform loop, before
                        // the piece is disabled.
                        DOTween.Kill(objRect);
                    }
                    gameObject.SetActive(false);
                }   
            
            if(enabled)
            if (backgroundManager.cloudMove)
            {
                // Moves at cloudSpeed like the coin groups, with y fixed to 0. It stops whenever
                // the background is paused.
                myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - backgroundManager.cloudSpeed * Time.deltaTime, 0, 0);
            }
        }

        private void FixedUpdate()
        {
            
        }

       
    }
}
