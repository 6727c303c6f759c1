/*
 * Spawns pooled cups at its own position at most once per spawn delay, each given a random item
 * from the current level, which sets its holder sprite and its name.
 */
using UnityEngine;
using UnityEngine.Device;
using static candyShop.ObjectPooling;

namespace candyShop
{
    public class CupsController : MonoBehaviour
    {
        [SerializeField] private GameObject cupPrefab;

        private float spawnDelay = 5f;
        /// <summary>
        /// Starting at -6 with a 5 s delay makes the first check true from time 0 (0 &gt; -1), so a
        /// cup appears as soon as spawning starts.
        /// </summary>
        private float spawnTime = -6f;

        private Sprite greenImage;
        private Sprite redImage;
        private Sprite yellowImage;
        private Sprite orangeImage;
        private Sprite purpleImage;
        private Sprite blueImage;

        // Start is called before the first frame update
        void Start()
        {
            SetSpawnDelay(CandyShop.Instance.cupSpawnDelay);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetSpawnDelay(float delay)
        {
            this.spawnDelay = delay;
        }

        public void SpawnCup()
        {
            // Rate limit: with spawnTime 10 and spawnDelay 5, the next cup spawns on the first
            // call after Time.time passes 15.
            if (Time.time > (spawnTime + spawnDelay) && ObjectPooling.Instance != null)
            {
                GameObject cup = ObjectPooling.Instance.getObjectFromPool(cupPrefab, transform);
                cup.transform.position = transform.position;

                // Chọn ngẫu nhiên một màu từ mảng
                int randomColorIndex = Random.Range(0, CandyShop.Instance.m_candyItemList.Count);

                cup.GetComponent<Cup>().SetColor(CandyShop.Instance.m_candyItemList[randomColorIndex].m_itemHolderSripte);
                // The name is used for matching in Cup.OnTriggerEnter2D; a reused cup is renamed
                // on every spawn.
                cup.name = CandyShop.Instance.m_candyItemList[randomColorIndex].m_itemName;

                spawnTime = Time.time;
            }
        }
    }
}
