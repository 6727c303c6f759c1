/*
 * Moves one traffic vehicle along three lanes with 2D physics and steers it around vehicles ahead.
 * Each frame, unless m_bShouldMove is off, Update pushes it right, or pushes it left with
 * scaled-up mass while Vehiclemanager's m_bShouldMoveback is set. AvoidingVehicleBefore reads
 * three child Scanner objects and switches lane with a DOTween move awaited by a UniTask delay,
 * shaking in place when the target lane is taken. m_bIsDoingAnimation blocks overlapping moves.
 * The spawner calls SetRandomAnimation and then SetRandomLane right after Instantiate, before
 * Start runs, because the lane's sorting order needs the instantiated character's MeshRenderer.
 */
using deliveryGame;
using UnityEngine;
using DG.Tweening;
using System.Threading.Tasks;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;

namespace deliveryGame
{
    public class Vehicle : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so the lane checks and switches work only once Start has run.
        /// </summary>
        private Scanner m_scannertBefore;
        private Scanner m_scannerUp;
        private Scanner m_scannerDown;
        private float m_fSpeed;
        /// <summary>
        /// True while a lane switch or shake runs; both switch methods do nothing while it is set.
        /// </summary>
        public bool m_bIsDoingAnimation;
        private Rigidbody2D rigidbody2D;
        private Image vehicleImage;
        /// <summary>
        /// Stops AvoidingVehicleBefore from starting again while an earlier call is still awaiting.
        /// </summary>
        private bool m_isAvoidingOtherVehicle;

        [HideInInspector]
        public bool m_bShouldMove;
        private Transform m_characterHolder;
        public enum LANE_ID
        {
            BOTTOM_LANE,
            MID_LANE,
            TOP_LANE,
        }

        /// <summary>
        /// Vertical distance between lane centres in local units, used at spawn and by both lane
        /// switches.
        /// </summary>
        private float m_fPosyDistance = 170.0f;
        private float m_fSwitchLaneDuration = 0.5f;
        private float m_fShakeDuration = 0.2f;
        private float m_fShakeStrength = 20.0f;
        public float m_fForce = 10.0f;
        public float m_fDefaultMass = 1;
        /// <summary>
        /// Spawn mass, set by SetRandomLane; forward uses it as is and backward multiplies it by
        /// m_fFactor, so force 10, mass 1 and factor 2 give acceleration 10 forward and 5 backward.
        /// </summary>
        public float m_fMass = 1;
        public float m_fFactor = 2;
        public LANE_ID m_laneID;
        /// <summary>
        /// These references are taken in Awake because the spawner calls SetRandomLane and
        /// SetRandomAnimation before Start.
        /// </summary>
        private void Awake()
        {
            vehicleImage = GetComponent<Image>();
            rigidbody2D = GetComponent<Rigidbody2D>();
            m_characterHolder = transform.Find("Character");
        }

        private void Start()
        {

            m_scannertBefore = transform.Find("ScannerBefore").GetComponent<Scanner>();
            m_scannerUp = transform.Find("ScannerUp").GetComponent<Scanner>();
            m_scannerDown = transform.Find("ScannerDown").GetComponent<Scanner>();
            m_bIsDoingAnimation = false;

            // Keeps the mass SetRandomLane already put on the body, since Start runs after the
            // spawner's calls.
            m_fMass = rigidbody2D.mass;
            m_bShouldMove = true;
            m_isAvoidingOtherVehicle = false;
            var meshrenderer = m_characterHolder.GetComponentInChildren<MeshRenderer>();
            // Shader.Find loads the material's shader again by its name, and a Spine/Skeleton
            // shader is replaced by Sprites/Default; sharedMaterial is shared, so every renderer
            // using that material changes too.
            Shader shader = Shader.Find(meshrenderer.sharedMaterial.shader.name);
            if (shader != null)
            {
                meshrenderer.sharedMaterial.shader = shader;
            }
            if(shader != null && shader.name.Equals("Spine/Skeleton"))
            {
                meshrenderer.sharedMaterial.shader = Shader.Find("Sprites/Default"); ;
            }
        }

        private void Update()
        {
            if (!m_bShouldMove)
                return;

            // The direction is chosen again each frame from the manager's shared flag.
            if(Vehiclemanager.Instance.m_bShouldMoveback)
            {
                MoveBackward();
            }
            else
            {
                MoveForward() ;
            }

        }

        public async Task AvoidingVehicleBefore()
        {
            if (ThereIsVehicleBefore() && !m_isAvoidingOtherVehicle)
            {
                m_isAvoidingOtherVehicle = true;
                // Forward force stops during the attempt and resumes at the end whether or not a
                // lane was found.
                m_bShouldMove = false;
                // Mid lane always takes this branch; it tries up first, then down if the lane above
                // is taken.
                if (m_laneID == LANE_ID.MID_LANE || m_laneID == LANE_ID.BOTTOM_LANE)
                {
                    // If no free lane is found, nothing waits here and movement resumes at once.
                    if (!ThereIsVehicleUp())
                        await SwitchLaneUpAsync();
                    else if (m_laneID == LANE_ID.MID_LANE && !ThereIsVehicleDown())
                        await SwitchLaneDownAsync();
                }
                else if (m_laneID == LANE_ID.MID_LANE || m_laneID == LANE_ID.TOP_LANE)
                {
                    // The top lane can only move down.
                    if (!ThereIsVehicleDown())
                        await SwitchLaneDownAsync();
                }
                else
                {
                    await UniTask.Delay(500);
                }
                m_bShouldMove = true;
                m_isAvoidingOtherVehicle = false;
            }
        }

        public void MoveForward()
        {
            rigidbody2D.mass = m_fMass;
            // Scales the per-frame force by frame time over physics step: at 60 fps with a 0.02 s
            // step the factor is about 0.83, so the force gathered per physics step stays near
            // m_fForce at any frame rate.
            rigidbody2D.AddForce(Vector2.right * m_fForce * (Time.deltaTime / Time.fixedDeltaTime));
        }

        public void MoveBackward()
        {
            rigidbody2D.mass = m_fMass * m_fFactor;
            rigidbody2D.AddForce(-Vector2.right * m_fForce * (Time.deltaTime / Time.fixedDeltaTime));
        }

        public bool ThereIsVehicleBefore()
        {
            return m_scannertBefore.IsDetectedVehicle();
        }

        public bool ThereIsVehicleUp()
        {
            return m_scannerUp.IsDetectedVehicle();
        }

        public bool ThereIsVehicleDown()
        {
            return m_scannerDown.IsDetectedVehicle();
        }

        public void SetImage(Sprite value)
        {
            vehicleImage.sprite = value;
        }

        public LANE_ID GetLaneID() { return m_laneID; }

        ///  AVOIDE VEHICLES

        public async UniTask SwitchLaneUpAsync()
        {
            // The top lane cannot go up; the delay matches the tween time, so m_laneID changes
            // only after the move ends.
            if (m_laneID != LANE_ID.TOP_LANE && !ThereIsVehicleUp() && !m_bIsDoingAnimation)
            {
                m_bIsDoingAnimation = true;
                transform.DOLocalMoveY(transform.localPosition.y + m_fPosyDistance, m_fSwitchLaneDuration);
                await UniTask.Delay((int)(m_fSwitchLaneDuration * 1000));
                if (m_laneID == LANE_ID.MID_LANE)
                {
                    SetLane(LANE_ID.TOP_LANE);
                }
                else if (m_laneID == LANE_ID.BOTTOM_LANE)
                {
                    SetLane(LANE_ID.MID_LANE);
                }
                m_bIsDoingAnimation = false;
            }
            else if(!m_bIsDoingAnimation)
            {
                // When the lane above is taken, the vehicle shakes in place for m_fShakeDuration
                // seconds instead of moving.
                m_bIsDoingAnimation = true;
                await PlayShakeAnimationAsync();
                m_bIsDoingAnimation = false;
            }
            

        }

        public async Task PlayShakeAnimationAsync()
        {
            transform.DOShakePosition(m_fShakeDuration, m_fShakeStrength);
            await UniTask.Delay((int)(m_fShakeDuration * 1000));
        }

        public async UniTask SwitchLaneDownAsync()
        {
            // Mirror of SwitchLaneUpAsync: the bottom lane cannot go down.
            if (m_laneID != LANE_ID.BOTTOM_LANE && !ThereIsVehicleDown() && !m_bIsDoingAnimation)
            {
                m_bIsDoingAnimation = true;
                transform.DOLocalMoveY(transform.localPosition.y - m_fPosyDistance, m_fSwitchLaneDuration);
                await UniTask.Delay((int)(m_fSwitchLaneDuration * 1000));
                if (m_laneID == LANE_ID.MID_LANE)
                {
                    SetLane(LANE_ID.BOTTOM_LANE);
                }
                else if (m_laneID == LANE_ID.TOP_LANE)
                {
                    SetLane(LANE_ID.MID_LANE);
                }
                m_bIsDoingAnimation = false;
            }
            else if(!m_bIsDoingAnimation)
            {
                m_bIsDoingAnimation = true;
                await PlayShakeAnimationAsync();
                m_bIsDoingAnimation = false;
            }
        }

        /// Other

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Entering a Conveyor trigger removes the whole vehicle object.
            if (collision.gameObject.CompareTag("Conveyor"))
            {
                Destroy(gameObject);
            }
        }

        public void SetRandomLane()
        {
            // Mass is spread ±30% around the default: with a default of 1 it lies between 0.7 and
            // 1.3.
            m_fMass = Random.Range(m_fDefaultMass * 0.7f, m_fDefaultMass * 1.3f) ;
            rigidbody2D.mass = m_fMass;
            // Gives 0, 1 or 2 with equal chance, because the int upper bound is excluded.
            int index = Random.Range(0, 3);
            switch (index)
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
                default:

                    break;
            }

            // The spawn point counts as the mid lane, so top and bottom vehicles are offset from
            // it by one lane distance.
            if (m_laneID == LANE_ID.TOP_LANE)
            {
                transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + m_fPosyDistance);
                SetLane(LANE_ID.TOP_LANE);
            }
            else if (m_laneID == LANE_ID.BOTTOM_LANE)
            {
                transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y - m_fPosyDistance);
                SetLane(LANE_ID.BOTTOM_LANE);
            }
        }

        public void SetRandomAnimation()
        {
            int index = UnityEngine.Random.Range(0, Delivery.Instance.m_vehicleList.Count);
            // Puts a random character prefab under the Character holder; SetLane later reads a
            // MeshRenderer from the children.
            Instantiate(Delivery.Instance.m_vehicleList[index].m_vehiclePrefab, m_characterHolder);
            
        }

        private void SetLane(LANE_ID laneID)
        {
            m_laneID = laneID;
            // Lower lanes draw on top: bottom 6, mid 5, top 4.
            int index = 4;
            switch (laneID)
            {
                case LANE_ID.BOTTOM_LANE:
                    index = 6;
                    break;
                case LANE_ID.MID_LANE:
                    index = 5;
                    break;
                case LANE_ID.TOP_LANE:
                    index = 4;
                    break;

                default:
                    break;
            }
            transform.GetComponentInChildren<MeshRenderer>().sortingOrder = index;
        }
    }

}
