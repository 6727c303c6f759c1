/*
 * Describes one ground piece by its GroundType. On enable, Platform pieces make sure their box
 * collider works through a one-way PlatformEffector2D. WoodenBridge pieces dip with a DOTween
 * punch when the player enters their trigger. GroundObjControler and PlayerController read
 * groundType and movingEffect to pick the movement and footstep sounds.
 */
using UnityEngine;
using DG.Tweening;
namespace RunnerGame
{
    public class GroundObj : MonoBehaviour
    {
        public float speedMoveBack;
        public enum GroundType
        {
            Hill, Platform, WoodenBridge, Bridge, Swamp,None
        }
        public GroundType groundType = GroundType.None;
        public bool movingEffect = true;

        [Header("For WoodenBridge!")]
        [SerializeField] int punchDownValue;
        [SerializeField] float durationPunchDown = 1f;

        private PlatformEffector2D platformEffector2;


        private void OnEnable()
        {
            if (groundType == GroundType.Platform)
            {
                var myBoxCol = GetComponent<BoxCollider2D>();
                if (myBoxCol != null)
                {
                    myBoxCol.usedByEffector = true;
                    platformEffector2 = GetComponent<PlatformEffector2D>();
                    if (platformEffector2)
                    {
                        if (!platformEffector2.enabled)
                            platformEffector2.enabled = true;
                    }
                    else
                    {
                        Debug.Log("effector nu8lll");
                        // A missing effector is added with one-way collision over a 180 degree
                        // arc. This lets the player pass up through the platform and land on its
                        // top.
                        platformEffector2 = gameObject.AddComponent<PlatformEffector2D>();
                        platformEffector2.useOneWay = true;
                        platformEffector2.surfaceArc = 180;
                    }
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.gameObject.CompareTag("Player"))
                if (groundType == GroundType.WoodenBridge)
                {
                    PunchDown();
                }
        }

        public void PunchDown()
        {
            // The punch moves the piece down by punchDownValue and settles it back where it
            // started within durationPunchDown seconds.
            transform.DOPunchPosition(Vector3.down * punchDownValue, durationPunchDown).SetEase(Ease.Linear);
        }
        void Update()
        {

        }
    }
}
