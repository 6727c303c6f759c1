/*
 * Pools inactive GameObjects in per-tag queues behind a singleton Instance. getObjectFromPool
 * reactivates a queued object with the prefab's tag, or instantiates a new one under the given
 * parent when none is queued. returnGameObjectToPool queues an object under its own tag and
 * deactivates it. Objects that share a tag share one queue, so a request can get back any object
 * with that tag, not only copies of the given prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace deliveryGame
{
    public class ObjectPooling : MonoBehaviour
    {
        public static ObjectPooling Instance { get; private set; }
        private Dictionary<string, Queue<GameObject>> objectPool = new Dictionary<string, Queue<GameObject>>();
    
        void Start()
        {
            
        }

        void Update()
        {
            
        }

        /// <summary>
        /// On a duplicate, only this component is destroyed; its game object stays alive.
        /// </summary>
        private void Awake()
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
            if (objectPool.TryGetValue(gameObjectPrefabs.tag, out Queue<GameObject> queue))
            {
                if (queue.Count == 0)
                {
                    return CreateNewObject(gameObjectPrefabs, parentTransform);
                }
                else
                {
                    // A reused object keeps its previous parent and transform; parentTransform
                    // applies only to new instances.
                    GameObject gameObject = queue.Dequeue();
                    gameObject.SetActive(true);
                    return gameObject;
                }
            }
            else
            {
                return CreateNewObject(gameObjectPrefabs, parentTransform);
            }
        }

        private GameObject CreateNewObject(GameObject gameObjectPrefabs, Transform parentTransform)
        {
            return Instantiate(gameObjectPrefabs, parentTransform);
        }

        public void returnGameObjectToPool(GameObject gameObject)
        {
            if (objectPool.TryGetValue(gameObject.tag, out Queue<GameObject> queue))
            {
                queue.Enqueue(gameObject);
            }
            else
            {
                // The first return for a tag creates that tag's queue, so later requests for the
                // tag can reuse it.
                Queue<GameObject> newQueue = new Queue<GameObject>();
                newQueue.Enqueue(gameObject);
                objectPool.Add(gameObject.tag, newQueue);
            }
            gameObject.SetActive(false);
        }
    }
}
