/*
 * Spawns vehicles and blockers under this object and holds the movement state that every Vehicle
 * reads. FixedUpdate tries to spawn until Delivery reports the game done. A spawn needs the delay
 * to have elapsed, spawning enabled, no Player-tagged collider in the base area and fewer than
 * four vehicle children. Player events switch m_bCanSpawnNewItem and m_bShouldMoveback.
 * m_iMoveStateVersion lets a stop or a delivery cancel the delayed restore started by
 * OnPlayerHitOtherVehicle.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace deliveryGame
{
    public class Vehiclemanager : MonoBehaviour
    {

        private float m_fSpawnDelay;
        private float m_fSpawnTime;
        [SerializeField]
        private GameObject vehiclePrefabs;
        [SerializeField]
        private GameObject blockerPrefabs;
        [SerializeField]
        private GameObject topRight;
        [SerializeField]
        private GameObject bottomLeft;

        /// <summary>
        /// Read in every Vehicle's Update: true pushes vehicles backward, false pushes them
        /// forward.
        /// </summary>
        [HideInInspector]
        public bool m_bShouldMoveback;

        public static Vehiclemanager Instance { get; private set; }
        private bool m_bCanSpawnNewItem;

        private float m_fDelayTime;
        /// <summary>
        /// Raised by OnPlayerStop and OnPlayerDelivering; a pending hit restore re-enables moving
        /// back only if it still sees the value it saved.
        /// </summary>
        private int m_iMoveStateVersion;

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this);
                return;
            }
            Instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            SetSpawnDelay(Delivery.Instance.m_fVehicleSpawnDelay);
            // Setting the time to minus the delay lets the first spawn happen as soon as spawning
            // is enabled: a delay of 3 gives -3, and any time past 0 passes.
            m_fSpawnTime = -m_fSpawnDelay;
            m_bShouldMoveback = true;
            // Nothing spawns until StartSpawnVehicle, OnPlayerMove or OnPlayerDeliveringFinished
            // enables it.
            m_bCanSpawnNewItem = false;
        }
        private void SetSpawnDelay(float spawnDelay) { m_fSpawnDelay = spawnDelay; }

        // Update is called once per frame
        void Update()
        {

        }

        private void FixedUpdate()
        {
            if(!Delivery.Instance.m_bIsGameDone)
                SpawnItem();
        }

        private void SpawnItem()
        {
            if (Time.time > m_fSpawnTime + m_fSpawnDelay && m_bCanSpawnNewItem)
            {
                if (IsThereVehicleOnBase())
                    return;

                if (ThereAre4Vehicles())
                    return;

                m_bCanSpawnNewItem = false;
                // 0 means vehicle and 1 means blocker; with a Respawn-tagged collider in the base
                // area only vehicles spawn, otherwise each has an equal chance.
                int itemType = 0;
                if (!IsThereStoreOnBase())
                {
                    itemType = Random.Range(0,2);
                }

                if (itemType == 0)
                {
                    var item_object = Instantiate(vehiclePrefabs, transform);
                    // SetRandomAnimation goes first because SetRandomLane sets the sorting order
                    // on the character's MeshRenderer.
                    item_object.GetComponent<Vehicle>().SetRandomAnimation();
                    item_object.GetComponent<Vehicle>().SetRandomLane();
                }
                else
                {
                    var item_object = Instantiate(blockerPrefabs, transform);
                    item_object.GetComponent<Blocker>().SetRandomSprite();
                    item_object.GetComponent<Blocker>().SetRandomLane();
                }

                m_fSpawnTime = Time.time;

                m_bCanSpawnNewItem = true;
            }
        }

        private bool ThereAre4Vehicles()
        {
            int vehicleCounter = 0;
            foreach(Transform tf in transform)
            {
                // Counts only direct children whose name contains Vehicle; Instantiate names
                // clones after their prefab.
                if (tf.name.Contains("Vehicle"))
                    vehicleCounter ++;
            }
           
            return vehicleCounter >= 4;
        }

        private bool IsThereVehicleOnBase()
        {
            bool isHaveVehicle = false;
            // The two corner objects span the base rectangle that is checked for colliders.
            var objectsInRect = Physics2D.OverlapAreaAll(topRight.transform.position, bottomLeft.transform.position);
            if (objectsInRect != null && objectsInRect.Length > 0)
            {
                foreach (var item in objectsInRect)
                {
                    if(item.CompareTag("Player"))
                    {
                        isHaveVehicle = true;
                        return isHaveVehicle;
                    }
                }
            }
            return isHaveVehicle;
        }

        private bool IsThereStoreOnBase()
        {
            var objectsInRect = Physics2D.OverlapAreaAll(topRight.transform.position, bottomLeft.transform.position);
            if (objectsInRect != null && objectsInRect.Length > 0)
            {
                foreach (var item in objectsInRect)
                {
                    if (item.CompareTag("Respawn"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public async UniTask OnPlayerHitOtherVehicle(float duration)
        {
            // Pushes the next spawn back to a full delay after the hit.
            Instance.ResetSpawnTime();
            if (m_bShouldMoveback)
            {
                m_bShouldMoveback = false;
                int version = m_iMoveStateVersion;
                // Suspends moving back for duration seconds, so 1.5 waits 1500 ms; a second hit
                // during the wait is ignored because the flag is already false.
                await UniTask.Delay((int)(1000 * duration));
                // If the player stopped or began delivering in the meantime, the version has
                // changed and the flag stays as that call left it.
                if (version == m_iMoveStateVersion)
                    m_bShouldMoveback = true;

            }

        }

        public void ResetSpawnTime()
        {
            m_fSpawnTime = Time.time;
        }
        public void OnPlayerDelivering()
        {
            m_iMoveStateVersion++;
            m_bCanSpawnNewItem = false;
            m_bShouldMoveback = false;
        }

        public void OnPlayerDeliveringFinished()
        {
            m_bCanSpawnNewItem = true;
            m_bShouldMoveback = true;
        }

        public void StartSpawnVehicle()
        {
            m_bCanSpawnNewItem = true;
        }
        public void OnPlayerStop()
        {
            m_iMoveStateVersion++;
            m_bCanSpawnNewItem = false;
            m_bShouldMoveback = false;
            // Restarts the spawn interval, so the next spawn comes no sooner than a full delay
            // after the stop.
            ResetSpawnTime();
        }
        public void OnPlayerMove()
        {
            m_bCanSpawnNewItem = true;
            m_bShouldMoveback = true;
        }
    }

}
