/*
 * Spawns stores at random and owns the shared game speed that Store and StartingLine multiply into
 * their movement. Delivery drives it: OnPlayerMove sets the speed to 1 and allows spawning, and
 * OnPlayerStop sets it to 0 and blocks spawning. Spawning is checked every physics step until the
 * game is done; a store appears once 15 s have passed since the last spawn or ResetSpawnTime call
 * and spawning is allowed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace deliveryGame
{
    /// <summary>
    /// 控制The controller of store spawn
    /// </summary>
    public class StoreController : MonoBehaviour
    {
        [HideInInspector]
        public static StoreController Instance { get; private set; }

        [HideInInspector]
        public float m_gameSpeed;

        private GameObject m_storeTopSpawnBase;

        private GameObject m_storeBottomSpawnBase;

        [SerializeField]
        private GameObject m_storePrefabTop;

        [SerializeField]
        private GameObject m_storePrefabBottom;

        private float m_fSpawnTime;

        private float m_fSpawnDelay;

        private float m_fDelayTime;

        private bool m_bCanSpawnNewStore;

        private void Awake()
        {
            // A second controller removes only its own component, not its GameObject, and keeps
            // the first instance as Instance.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }

            m_gameSpeed = 0.0f;
            m_storeTopSpawnBase = transform.Find("StoreTopController").gameObject;
            m_storeBottomSpawnBase = transform.Find("StoreBottomController").gameObject;
        }

        void Start()
        {
            // Spawning stays blocked after Start until the first OnPlayerMove.
            m_bCanSpawnNewStore = false;
            m_fSpawnTime = Time.time;
            m_fSpawnDelay = 15.0f;
            m_gameSpeed = 0.0f;
        }

        private void FixedUpdate()
        {
            if(!Delivery.Instance.m_bIsGameDone)
            {
                SpawnStore();
            }
        }

        private void Update()
        {
        }


        public void SpawnStore()
        {
            // Stopping does not pause the timer. For example, after a spawn at t=10, a stop from
            // t=20 to t=30 lets a store spawn on the first step after moving resumes at t=30,
            // because 30 > 25.
            if (Time.time > m_fSpawnTime + m_fSpawnDelay &&
                m_bCanSpawnNewStore)
            {
                m_bCanSpawnNewStore = false;

                // Random.Range(0, 2) returns 0 or 1, so top and bottom stores are equally likely.
                if (Random.Range(0, 2) == 0)
                {
                    GameObject store = Instantiate(m_storePrefabTop, m_storeTopSpawnBase.transform);
                    // m_bIsTopStore must be set before SetRandomComponent, which branches on it.
                    store.GetComponent<Store>().m_bIsTopStore = true;
                    store.GetComponent<Store>().SetRandomComponent();
                }
                else
                {
                    GameObject store = Instantiate(m_storePrefabBottom, m_storeBottomSpawnBase.transform);
                    store.GetComponent<Store>().m_bIsTopStore = false;
                    store.GetComponent<Store>().SetRandomComponent();
                }

                // The timer restarts from the spawn time, so the next store comes at least 15 s
                // later.
                m_fSpawnTime = Time.time;
                m_bCanSpawnNewStore = true;
            }
        }


        /// <summary>
        /// 輪班條的平移
        /// 
        /// ScrollBg.cs 設定輪班條平移
        /// StoreController.cs 設定對話泡泡與商店移動
        /// Vehicle.cs 設定障礙物車移動
        /// Customer.cs 禁用待機動畫
        /// </summary>
        public void OnPlayerStop()
        {
            m_gameSpeed = 0.0f;
            m_bCanSpawnNewStore = false;
        }


        /// <summary>
        /// 輪班條的平移
        /// 
        /// ScrollBg.cs 設定輪班條平移
        /// StoreController.cs 設定對話泡泡與商店移動
        /// Vehicle.cs 設定障礙物車移動
        /// Customer.cs 禁用待機動畫
        /// </summary>
        public void OnPlayerMove()
        {
            m_bCanSpawnNewStore = true;
            m_gameSpeed = 1.0f;
        }

        public void ResetSpawnTime()
        {
            // Restarts the 15 s wait from now, delaying the next spawn without changing whether
            // spawning is allowed.
            m_fSpawnTime = Time.time;
        }
    }
}
