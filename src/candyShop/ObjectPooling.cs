/*
 * Keeps deactivated objects in queues keyed by their tag and reuses them before instantiating new
 * ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace candyShop
{
    public class ObjectPooling : MonoBehaviour
    {
        public static ObjectPooling Instance { get; private set; }

        /// <summary>
        /// Keyed by tag, not by prefab, so prefabs that share a tag share one queue.
        /// </summary>
        private Dictionary<string, Queue<GameObject>> objectPool = new Dictionary<string, Queue<GameObject>>();

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        public GameObject getObjectFromPool(GameObject gameObjectPrefabs, Transform parentTransform)
        {
            // A reused object keeps its old parent and position, since parentTransform is used
            // only when instantiating; callers set the position themselves.
            if (objectPool.TryGetValue(gameObjectPrefabs.tag, out Queue<GameObject> objectList))
            {
                if (objectList.Count == 0)
                {
                    return CreateNewObject(gameObjectPrefabs, parentTransform);
                }
                else
                {
                    GameObject item = objectList.Dequeue();
                    item.SetActive(true);
                    return item;
                }
            }
            else
            {
                // New objects are not tracked until they are first returned to the pool.
                return CreateNewObject(gameObjectPrefabs, parentTransform);
            }
        }

        private GameObject CreateNewObject(GameObject gameObjectPrefabs, Transform parentTransform)
        {
            GameObject newObject = Instantiate(gameObjectPrefabs, parentTransform);
            return newObject;
        }

        public void returnGameObjectToPool(GameObject gameObject)
        {
            if (objectPool.TryGetValue(gameObject.tag, out Queue<GameObject> objectList))
            {
                objectList.Enqueue(gameObject);
            }
            else
            {
                Queue<GameObject> newObjectList = new Queue<GameObject>();
                newObjectList.Enqueue(gameObject);
                objectPool.Add(gameObject.tag, newObjectList);
            }
            // Deactivates the object after queuing it, and getObjectFromPool reactivates it on
            // reuse.
            gameObject.SetActive(false);
        }
    }
}
