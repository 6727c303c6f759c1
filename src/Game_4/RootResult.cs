/*
 * Holds the result slots that dragged pieces match by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game_4
{
    public class RootResult : MonoBehaviour
    {
        public List<GameObject> listRes;
        public RootPrepare prepare;
    }
}
