/*
 * Scrolls a cloud strip, an optional answer strip and a wave strip to the left each frame, and
 * snaps each one back to x = 0 once it passes its loop threshold. While cloudMove is set, it also
 * runs a timer that spawns pooled ground objects. SpawnObj draws names without replacement from a
 * working copy of listObjWillSpawn and refills the copy once it is empty, so each listed object
 * comes up once per cycle before any repeats. After each spawn, DeLaySpawnCoin may bring out a
 * pooled coin group after a delay. Other components read cloudMove and cloudSpeed so they move in
 * step with the clouds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RunnerCategory
{
    public class BackgroundManager : MonoBehaviour
    {
        public float cloudSpeed = 1;
        public float waveSpeed = 1;
        /// <summary>
        /// X threshold shared by the cloud and wave strips: once a strip's x is at or below it, the
        /// strip jumps back to 0.
        /// </summary>
        public float tagetMoveLoop = 0;
        public float tagetAnswearLoop = 0;
        public RectTransform cloudRect;
        public bool cloudMove = false;
        public RectTransform waveRect;

        //Spawn obj variale
        public float timeBettwenPooling;
        /// <summary>
        /// Grows only while canSpawn is set, so spawning pauses along with it.
        /// </summary>
        [SerializeField] private float poolingTimer = 0f;
        public bool canSpawn = false;

        /// <summary>
        /// The coin step is skipped with odds of one in rateNoCoin.
        /// </summary>
        [SerializeField] private int rateNoCoin = 5;
        /// <summary>
        /// Working list that SpawnObj drains; it is refilled from listObjWillSpawn once it is
        /// empty.
        /// </summary>
        [SerializeField] private List<string> listNameObj = new List<string>();
        private RunnerCategoryManager manager;
        [Header("List name of obj will spawn")]
        public string[] listObjWillSpawn;
        public float coinSpawnDelay = 1;
        public string coinSpawn;
        public string objCantSpawnCoin;
        private string LastObjSpawn;
        public RectTransform answearRect;
        private void Awake()
        {
            manager = GetComponentInParent<RunnerCategoryManager>();
        }
        public void SpawnObj()
        {
            if (listNameObj.Count == 0)
            {
                listNameObj = listObjWillSpawn.ToList();
            }
            // Integer Random.Range excludes the upper bound, so rand is always a valid index. With
            // names A, B and C, successive calls pick from 3, then 2, then 1 names before the list
            // refills.
            int rand = Random.Range(0, listNameObj.Count);
            // The pool is keyed by the prefab name plus "(Clone)", which is the name Unity gives
            // to instantiated copies.
            GameObject temp = ObjectPooler.SharedInstance.GetPooledObject(listNameObj[rand] + "(Clone)");
            LastObjSpawn = listNameObj[rand];
            listNameObj.RemoveAt(rand);
            temp.SetActive(true);
            // Resets the object's position and child offsets before it starts scrolling.
            temp.GetComponent<GroundObjControler>().SetupReady();
            StartCoroutine(DeLaySpawnCoin());
        }

        IEnumerator DeLaySpawnCoin()
        {
            // With rateNoCoin = 5, the roll is 0 to 4, and only 0 skips the coin, so a coin
            // follows about four spawns in five.
            if (Random.Range(0, rateNoCoin) != 0)
            {
                // LastObjSpawn holds the listed name without the "(Clone)" suffix, as
                // objCantSpawnCoin is given.
                if (!LastObjSpawn.Equals(objCantSpawnCoin))
                {
                    // The delay makes the coin group appear after the ground object rather than on
                    // top of it.
                    yield return new WaitForSeconds(coinSpawnDelay);


                    GameObject temp = ObjectPooler.SharedInstance.GetPooledObject(coinSpawn + "(Clone)");
                    temp.SetActive(true);
                    temp.GetComponent<CoinController>().ResetStatus();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (cloudMove)
            {
                if (cloudRect.anchoredPosition3D.x > tagetMoveLoop)
                {
                    // Moves left by cloudSpeed * deltaTime. For example, cloudSpeed 100 at 50 fps
                    // moves the strip 2 units per frame.
                    cloudRect.anchoredPosition3D = new Vector3(cloudRect.anchoredPosition.x - cloudSpeed * Time.deltaTime, cloudRect.anchoredPosition.y, 0f);

                }
                else
                {
                    cloudRect.anchoredPosition3D = new Vector3(0f, cloudRect.anchoredPosition.y, 0f);
                }

                // The answer strip uses its own loop threshold but shares the cloud speed.
                if(answearRect != null && answearRect.gameObject.active)
                {
                    if (answearRect.anchoredPosition3D.x > tagetAnswearLoop)
                    {
                        answearRect.anchoredPosition3D = new Vector3(answearRect.anchoredPosition.x - cloudSpeed * Time.deltaTime, answearRect.anchoredPosition.y, 0f);
                    }
                    else
                    {
                        answearRect.anchoredPosition3D = new Vector3(0f, answearRect.anchoredPosition.y, 0f);
                    }
                }



                // The reset branch runs whether or not canSpawn is set, but the timer only grows
                // while canSpawn is set.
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

            // The waves keep drifting even when the clouds stop. While cloudMove is set, their
            // speed is waveSpeed plus cloudSpeed.
            if (waveRect.anchoredPosition3D.x > tagetMoveLoop)
            {
                if (cloudMove)
                {
                    waveRect.anchoredPosition3D = new Vector3(waveRect.anchoredPosition.x - (waveSpeed + cloudSpeed) * Time.deltaTime, waveRect.anchoredPosition.y, 0f);
                }
                else
                {
                    waveRect.anchoredPosition3D = new Vector3(waveRect.anchoredPosition.x - waveSpeed * Time.deltaTime, waveRect.anchoredPosition.y, 0f);
                }
            }
            else
            {
                waveRect.anchoredPosition3D = new Vector3(0f, waveRect.anchoredPosition.y, 0f);
            }
        }
    }
}
