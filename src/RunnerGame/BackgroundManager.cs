/*
 * Scrolls the cloud, answer and wave UI strips to the left each frame. While the clouds move and
 * spawning is allowed, it takes ground pieces from the shared ObjectPooler on a fixed timer. Spawn
 * names are drawn without repeats from a bag that refills from listObjWillSpawn, and a spawn may
 * be followed by a delayed coin group. CoinController and GroundObjControler read cloudMove and
 * cloudSpeed, so spawned pieces scroll in step with the cloud strip and stop when it stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace RunnerGame
{
    public class BackgroundManager : MonoBehaviour
    {
        public float cloudSpeed = 1f, waveSpeed = 1f;
        public float coinSpawnDelay = 1f;

        /// <summary>
        /// Left-edge x for the cloud and wave strips. Once a strip's x is at or below this value it
        /// snaps back to 0, so the value must be below 0 for the strips to scroll.
        /// </summary>
        public float tagetMoveLoop;
        public float tagetAnswearLoop;
        public RectTransform cloudRect;
        public bool cloudMove;
        public RectTransform waveRect;

        /// <summary>
        /// Seconds between spawns. The timer only advances while canSpawn is true.
        /// </summary>
        public float timeBettwenPooling;
        [SerializeField] float poolingTimer;
        public bool canSpawn;

        /// <summary>
        /// A coin group is skipped when Random.Range(0, rateNoCoin) returns 0. With 5, about one
        /// spawn in five gets no coins.
        /// </summary>
        [SerializeField] int rateNoCoin = 5;

        RunnerGameManager manager;
        [Header("List name of obj will spawn")]
        public string[] listObjWillSpawn;
 
        public string coinSpawn,objCantSpawnCoin;

        /// <summary>
        /// Names not yet used in the current round. SpawnObj removes each pick and refills the list
        /// once it is empty.
        /// </summary>
        [SerializeField]
        List<string> listNameObj = new List<string>();
        string LastObjSpawn;
        public RectTransform answearRect;
        private void Awake()
        {
            manager = GetComponentInParent<RunnerGameManager>();
        }

        public void SpawnObj()
        {
       
            if (listNameObj.Count == 0)
            {
                listNameObj = listObjWillSpawn.ToList();
            }

            // Integer Random.Range excludes the upper bound. With 3 names left, the index is 0, 1
            // or 2.
            var ranIndex = Random.Range(0, listNameObj.Count);
            // Pooled instances are looked up by the prefab name plus the "(Clone)" suffix that
            // Unity gives instantiated copies.
            var obj = ObjectPooler.SharedInstance.GetPooledObject(listNameObj[ranIndex] + "(Clone)");
            LastObjSpawn = listNameObj[ranIndex];
            listNameObj.RemoveAt(ranIndex);
         
            obj.SetActive(true);
            obj.GetComponent<GroundObjControler>().SetupReady();

            StartCoroutine(DeLaySpawnCoin());
        }

        IEnumerator DeLaySpawnCoin()
        {
            // The last spawned name is checked so that objCantSpawnCoin never gets a coin group
            // after it.
            if (Random.Range(0, rateNoCoin) != 0 && LastObjSpawn != objCantSpawnCoin)
            {
                yield return new WaitForSeconds(coinSpawnDelay);
                var coin = ObjectPooler.SharedInstance.GetPooledObject(coinSpawn + "(Clone)");
                coin.SetActive(true);
                coin.GetComponent<CoinController>().ResetStatus();
            }
        }

        private void FixedUpdate()
        {
           
        }

        private void Update()
        {

            if (cloudMove)
            {
                if (cloudRect.anchoredPosition3D.x > tagetMoveLoop)
                {
                    cloudRect.anchoredPosition3D = new Vector3(cloudRect.anchoredPosition.x - cloudSpeed * Time.deltaTime, cloudRect.anchoredPosition.y, 0);
                }
                else
                {
                    cloudRect.anchoredPosition3D = new Vector3(0, cloudRect.anchoredPosition.y, 0);
                }

                if(answearRect != null && answearRect.gameObject.active)
                {
                    if (answearRect.anchoredPosition3D.x > tagetAnswearLoop)
                    {
                        answearRect.anchoredPosition3D = new Vector3(answearRect.anchoredPosition.x - cloudSpeed * Time.deltaTime, answearRect.anchoredPosition.y, 0);
                    }
                    else
                    {
                        answearRect.anchoredPosition3D = new Vector3(0, answearRect.anchoredPosition.y, 0);
                    }
                }

                // The frame that reaches the interval does not spawn. On the next frame the timer
                // resets to 0, and a piece spawns only if canSpawn still holds.
                if (poolingTimer < timeBettwenPooling)
                {
                    if (canSpawn)
                    {
                        poolingTimer += Time.deltaTime;
                    }
                }
                else
                {
                    poolingTimer = 0;

                    if (canSpawn)
                    {
                        SpawnObj();
                    }
                }
            }

            // The wave strip keeps scrolling while the clouds are paused. While they move it runs
            // at waveSpeed plus cloudSpeed, so 1 + 1 gives 2 units per second.
            if (waveRect.anchoredPosition3D.x > tagetMoveLoop)
            {
                if (cloudMove)
                {
                    waveRect.anchoredPosition3D = new Vector3(waveRect.anchoredPosition.x - (waveSpeed + cloudSpeed) * Time.deltaTime, waveRect.anchoredPosition.y, 0);
                }
                else
                {
                    waveRect.anchoredPosition3D = new Vector3(waveRect.anchoredPosition.x - waveSpeed * Time.deltaTime, waveRect.anchoredPosition.y, 0);
                }
            }
            else
            {
                waveRect.anchoredPosition3D = new Vector3(0, waveRect.anchoredPosition.y, 0);
            }
        }
    }
}
