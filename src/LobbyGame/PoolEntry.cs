/*
 * Pairs one prefab with every instance made from it, so SRC_Pool can find an inactive copy to
 * reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LobbyGame
{
    public class PoolEntry 
    {
        public GameObject prefab;
        public List<GameObject> list = new List<GameObject>();
        public PoolEntry(GameObject pfb)
        {
            prefab = pfb;
        }
    }
}
