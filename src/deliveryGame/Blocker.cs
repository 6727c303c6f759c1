/*
 * Drives one obstacle image in the delivery game: each frame it slides left at a speed scaled by
 * the store's game speed, and it is destroyed when it touches an object tagged Conveyor.
 * SetRandomLane puts it in one of three lanes, moving it up or down from where it stands and
 * setting its canvas order so lower lanes draw in front.
 */
using UnityEngine;
using UnityEngine.UI;

namespace deliveryGame
{

    public class Blocker : MonoBehaviour
    {

        public enum LANE_ID
        {
            BOTTOM_LANE = 0,
            MID_LANE = 1,
            TOP_LANE = 2
        }
        private Image m_image;

        /// <summary>
        /// Base horizontal speed in world units per second, multiplied by
        /// StoreController.Instance.m_gameSpeed.
        /// </summary>
        private float m_fFactorSpeed = 4.4f;
        /// <summary>
        /// Vertical gap in local units between neighbouring lanes.
        /// </summary>
        private float m_fPosyDistance = 170.0f;
        public LANE_ID m_laneID;

        void Awake()
        {
            m_image = GetComponent<Image>();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Moves left by deltaTime × 4.4 × game speed each frame; the two-argument Vector3 sets
            // z to 0. Example: at game speed 1 and 60 fps, it moves about 0.073 units a frame.
            transform.position = new Vector3(transform.position.x - Time.deltaTime * m_fFactorSpeed * StoreController.Instance.m_gameSpeed, transform.position.y);
        }

        void FixedUpdate()
        {
        }

        internal void SetRandomSprite()
        {
            // Uses the sprite of a random entry from Delivery.Instance.m_blockerList.
            int num = UnityEngine.Random.Range(0, Delivery.Instance.m_blockerList.Count);
            m_image.sprite = Delivery.Instance.m_blockerList[num].m_componentSprite;
        }


        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Both the trigger and the collision callbacks handle Conveyor, so the blocker is
            // removed whether its collider is a trigger or not.
            if (collision.CompareTag("Conveyor"))
            {
                Destroy(gameObject);
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag("Conveyor"))
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// The offset is added to the current local position, so the blocker is expected to start
        /// on the middle lane and this should run once. Example: from y 0, TOP_LANE moves to 170
        /// and BOTTOM_LANE to -170.
        /// </summary>
        public void SetRandomLane()
        {
            int num = UnityEngine.Random.Range(0, 3);//random from 0 to 2
            switch (num)
            {
                case 2:
                    SetLane(LANE_ID.TOP_LANE);

                    break;
                case 1:
                    SetLane(LANE_ID.MID_LANE);

                    break;
                case 0:
                    SetLane(LANE_ID.BOTTOM_LANE);

                    break;
            }

            if (m_laneID == LANE_ID.TOP_LANE)
            {
                transform.localPosition = new Vector3(
                    transform.localPosition.x,
                    transform.localPosition.y + m_fPosyDistance,
                    transform.localPosition.z);
                SetLane(LANE_ID.TOP_LANE);


            }
            else
            {
                if (m_laneID == LANE_ID.BOTTOM_LANE)
                {
                    transform.localPosition = new Vector3(
                        transform.localPosition.x,
                        transform.localPosition.y - m_fPosyDistance,
                        transform.localPosition.z);
                    SetLane(LANE_ID.BOTTOM_LANE);

                }
            }
        }

        /// <summary>
        /// Records the lane and sets the sortingOrder of the Canvas on this object: bottom 6,
        /// middle 5, top 4, so nearer lanes draw over farther ones.
        /// </summary>
        private void SetLane(LANE_ID laneID)
        {

            m_laneID = laneID;
            int orderInLayer = 4;
            switch (laneID)
            {
                case LANE_ID.BOTTOM_LANE:
                    orderInLayer = 6;
                    break;
                case LANE_ID.MID_LANE:
                    orderInLayer = 5;
                    break;
                case LANE_ID.TOP_LANE:
                    orderInLayer = 4;
                    break;
                default:
                    break;
            }
            transform.GetComponent<Canvas>().sortingOrder = orderInLayer;
        }
    }
}
