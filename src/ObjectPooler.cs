/*
 * Pre-instantiates inactive copies of each configured prefab under this object and hands them out
 * by name. An object counts as free while it is inactive, so a caller must activate what it
 * receives to keep it from being handed out again. GetPooledObject looks for a free match first,
 * then grows the pool for items that allow expansion.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject objectToPool;
    /// <summary>
    /// Number of copies created in Start; zero creates none.
    /// </summary>
    public int amountToPool;
    public bool shouldExpand;
}
public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler SharedInstance;
    public List<ObjectPoolItem> itemsToPool;
    [HideInInspector] public List<GameObject> pooledObjects;

    void Awake()
    {
        // Every instance overwrites the static reference, so the last one to wake wins.
        SharedInstance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Khởi tạo danh sách những object cần pool lên
        pooledObjects = new List<GameObject>();
        foreach (var item in itemsToPool)
        {
            for (int i = 0; i < item.amountToPool; i++)
            {
                GameObject obj = Instantiate(item.objectToPool, transform);
                obj.SetActive(false);
                pooledObjects.Add(obj);
            }
        }
    }

    public GameObject GetPooledObject(string name)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // The first inactive object whose name equals the argument is returned; it is still
            // inactive.
            if (!pooledObjects[i].activeInHierarchy && pooledObjects[i].name == name)
            {
                return pooledObjects[i];
            }
        }
        foreach (var item in itemsToPool)
        {
            if (item.objectToPool.name == name)
            {
                // Only items with shouldExpand get a new copy; it is created inactive and kept in
                // the pool list.
                if (item.shouldExpand)
                {
                    GameObject obj = Instantiate(item.objectToPool);
                    obj.SetActive(false);
                    pooledObjects.Add(obj);
                    return obj;
                }
            }
        }
        // Returns null when nothing is free and no matching item may expand.
        return null;
    }

}
