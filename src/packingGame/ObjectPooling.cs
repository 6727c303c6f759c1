/*
 * Singleton pool of inactive GameObjects, keyed by tag. getObjectFromPool reactivates a queued
 * object whose tag matches the prefab's, or instantiates the prefab under the given parent when
 * none is queued. returnGameObjectToPool enqueues the object under its own tag and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace packingGame{
    public class ObjectPooling : MonoBehaviour
    {
        public static ObjectPooling Instance { get; private set;}
        /// <summary>
        /// One FIFO queue per tag, so prefabs that share a tag also share a queue.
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

        void Awake(){
            if(Instance != null && Instance != this){
                Destroy(this);
            }else
                Instance = this;
        }

        public GameObject getObjectFromPool(GameObject gameObjectPrefabs, Transform parentTransform){

            // The parent argument is used only for new instances; a reused object keeps its
            // current parent and position.
            if(objectPool.TryGetValue(gameObjectPrefabs.tag, out Queue<GameObject> objectOut)){

                if(objectOut.Count == 0){
                    return CreateNewObject(gameObjectPrefabs, parentTransform);
                }

                GameObject gameObject = objectOut.Dequeue();
                gameObject.SetActive(true);
                return gameObject;
            }

            return CreateNewObject(gameObjectPrefabs, parentTransform);
        }

        private GameObject CreateNewObject(GameObject gameObjectPrefabs, Transform parentTransform){
            return Instantiate(gameObjectPrefabs, parentTransform);
        }

        public void returnGameObjectToPool(GameObject gameObject){

            if(objectPool.TryGetValue(gameObject.tag, out Queue<GameObject> objectOut)){
                // Returning the same object twice would enqueue it twice; callers such as Box
                // check that it is active first.
                objectOut.Enqueue(gameObject);
            }
            else{
                Queue<GameObject> newQueue = new Queue<GameObject>();
                newQueue.Enqueue(gameObject);
                objectPool.Add(gameObject.tag, newQueue);
            }

            // The object is deactivated here, and getObjectFromPool reactivates it on reuse.
            gameObject.SetActive(false);
        }
    }
}
