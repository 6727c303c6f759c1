/*
 * Describes one ground piece by its GroundType. When enabled, a Platform with a BoxCollider2D
 * routes that collider through a PlatformEffector2D. If the effector is missing, one is added as
 * one-way with a 180° surface arc, so the player can pass up through the platform and land on top.
 * A WoodenBridge dips down with a DOTween punch when a Player-tagged collider enters its trigger.
 */
using DG.Tweening;
using UnityEngine;

namespace RunnerCategory
{
    public class GroundObj : MonoBehaviour
    {
        public enum GroundType
        {
            Hill, Platform, WoodenBridge, Bridge, Swamp, None
        }
        public float speedMoveBack = 0f;
        public GroundType groundType = GroundType.None;
        public bool movingEffect = true;

        [SerializeField] private float durationPunchDown = 1f;

        [Header("For WoodenBridge!")]
        [SerializeField] int punchDownValue;
        private PlatformEffector2D platformEffector2;
        private void OnEnable()
        {
            if (groundType == GroundType.Platform)
            {
                BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
                if (boxCollider2D != null)
                {
                    // The collider only defers to the effector while usedByEffector is set.
                    boxCollider2D.usedByEffector = true;

                    platformEffector2 = GetComponent<PlatformEffector2D>();
                    if (platformEffector2)
                    {
                        if (!platformEffector2.enabled)
                        {
                            platformEffector2.enabled = true;
                        }
                    }
                    else
                    {
                        Debug.Log("effector nu8lll");

                        platformEffector2 = gameObject.AddComponent<PlatformEffector2D>();
                        platformEffector2.useOneWay = true;
                        // A 180° arc centred on up makes the top half of the collider act as solid
                        // surface.
                        platformEffector2.surfaceArc = 180f;

                    }
                }
            }
        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("Player"))
            {
                if (groundType == GroundType.WoodenBridge)
                    PunchDown();
            }
        }

        public void PunchDown()
        {
            // Pushes the piece down by punchDownValue and springs it back over durationPunchDown.
            transform.DOPunchPosition(Vector3.down * punchDownValue, durationPunchDown).SetEase(Ease.Linear);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
