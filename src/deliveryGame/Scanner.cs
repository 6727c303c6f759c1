/*
 * Marks an area where objects tagged "Player" or "Ball" count as vehicles. Trigger events keep a
 * detected flag and, when the parent is a Vehicle, ask it to avoid what is ahead.
 * IsDetectedVehicle ignores that flag and runs a fresh physics query over the rectangle between
 * the "TopRight" and "BottomLeft" child objects, so its answer reflects the current frame.
 */
using UnityEngine;

namespace deliveryGame
{
    public class Scanner : MonoBehaviour
    {
        private bool m_bIsDetected;

        private bool m_Started;

        public LayerMask m_LayerMask;

        private GameObject topRight;

        private GameObject bottomLeft;

        private void Awake()
        {
            // Both corner children must exist under these exact names; their world positions are
            // read again on every query, so the area moves with the scanner.
            topRight = transform.Find("TopRight").gameObject;
            bottomLeft = transform.Find("BottomLeft").gameObject;
        }


        private void Start()
        {
            m_bIsDetected = false;
            m_Started = true;
        }


        private void Update()
        {
        }


        /// <summary>
        /// 偵測到碰撞時將m_bIsDetected設為true 間接達到偵測障礙物的效果
        /// </summary>
        /// <param name="collision">被偵測到碰撞的collider</param>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("Ball"))
            {
                m_bIsDetected = true;
                if (transform.parent != null && transform.parent.GetComponent<Vehicle>() != null)
                {
                    // The parent Vehicle is notified each time a matching collider enters, not
                    // just the first time.
                    transform.parent.GetComponent<Vehicle>().AvoidingVehicleBefore();
                }
            }
        }


        /// <summary>
        /// 當回到原先的位置時把值設為false
        /// </summary>
        /// <param name="collision">原先偵測到的collider</param>
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (m_bIsDetected)
            {
                if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("Ball"))
                {
                    // The flag is cleared by the first matching exit, even if another matching
                    // collider is still inside.
                    m_bIsDetected = false;
                }
            }
        }

        /// <summary>
        /// 站在外方看偵測區是否有車輛
        /// </summary>
        /// <returns>有車輛時回傳true</returns>
        public bool IsDetectedVehicle()
        {
            bool bIsDetectedPlayer = false;

            // The query returns every collider overlapping the corner rectangle, whatever its
            // layer.
            Collider2D[] hitTagets = Physics2D.OverlapAreaAll(topRight.transform.position, bottomLeft.transform.position);

            if (hitTagets != null &&
                hitTagets.Length > 0)
            {
                foreach (var target in hitTagets)
                {
                    // The check stops at the first match; with no colliders or no matching tags
                    // the result is false.
                    if (target.CompareTag("Player") || target.CompareTag("Ball"))
                    {
                        bIsDetectedPlayer = true;
                        return bIsDetectedPlayer;
                    }
                }
            }

            return bIsDetectedPlayer;
        }
    }
}
