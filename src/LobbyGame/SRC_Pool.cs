/*
 * Keeps a static pool of instances for each prefab, finding a prefab's entry by a linear search on
 * reference equality. An inactive instance counts as free: GetFreeObject reuses one or makes a new
 * one and always returns it active, and callers release an object by deactivating it. The lists
 * are static and outlive a scene, so Flush must be called to forget objects from an earlier scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LobbyGame
{

    public class SRC_Pool : MonoBehaviour
    {

        private static List<PoolEntry> entries = new List<PoolEntry>();

        /// <summary>
        /// Returns the first inactive instance, moved under parent if one is given, or else
        /// instantiates a new one and records it. Activation makes it unavailable to later calls
        /// until it is deactivated.
        /// </summary>
        private static GameObject GetFreeObjectFromEntry(PoolEntry entry, GameObject prefab, GameObject parent = null)
        {
            GameObject ret = null;

            //find vacant object
            foreach (GameObject go in entry.list)
            {
                if (!go.activeSelf)
                {
                    ret = go;
                    // A reused object keeps its old parent when no parent is passed.
                    if (parent)
                    {
                        ret.transform.SetParent(parent.transform);
                    }
                    break;
                }
            }

            //if no existing object free, make a new one
            if (ret == null)
            {
                ret = parent ? Instantiate(prefab, parent.transform) : Instantiate(prefab);
                if (parent)
                {
                    ret.transform.SetParent(parent.transform);
                }
                entry.list.Add(ret);
            }

            ret.SetActive(true);

            return ret;
        }

        public static GameObject GetFreeObject(GameObject prefab, GameObject parent = null)
        {
            PoolEntry entry = null;

            //find the entry
            foreach (PoolEntry e in entries)
            {
                if (e.prefab == prefab)
                {
                    entry = e;
                    break;
                }
            }

            //make a new entry if doesn't exist
            if (entry == null)
            {
                entry = new PoolEntry(prefab);
                entries.Add(entry);
            }

            return GetFreeObjectFromEntry(entry, prefab, parent);
        }
        /// <summary>
        /// Returns the entry's live list rather than a copy, creating an empty entry when the
        /// prefab is new.
        /// </summary>
        public static List<GameObject> GetObjectList(GameObject prefab)
        {
            PoolEntry entry = null;
            //find the entry
            foreach (PoolEntry e in entries)
            {
                if (e.prefab == prefab)
                {
                    entry = e;
                    break;
                }
            }
            //make a new entry if doesn't exist
            if (entry == null)
            {
                entry = new PoolEntry(prefab);
                entries.Add(entry);
            }
            return entry.list;
        }
        public static void DeactivateAllObject()
        {
            foreach (var entry in entries)
            {
                foreach (var obj in entry.list)
                {
                    // Objects are moved to the scene root as they are freed, so they no longer
                    // count as children of their old parent.
                    obj.transform.SetParent(null);
                    obj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Forgets every entry without destroying the instances, which stay in the scene but are no
        /// longer reused.
        /// </summary>
        public static void Flush()
        {
            foreach (var entry in entries)
            {
                entry.list.Clear();
            }
            entries.Clear();
        }

    }
}
