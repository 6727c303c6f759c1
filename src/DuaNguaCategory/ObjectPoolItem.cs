/*
 * Serializable settings for one pooled prefab: the prefab, its count and expand flag.
 */
using UnityEngine;

namespace DuaNguaCategory
{
    [System.Serializable]
    public class ObjectPoolItem
    {
        public GameObject objectToPool;
        public int amountToPool;
        public bool shouldExpand;
    }
}
