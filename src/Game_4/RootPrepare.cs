/*
 * Groups the draggable pieces with their manager and the matching result root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game_4
{
    public class RootPrepare : MonoBehaviour
    {
        public BindingDatasGame4 managerGame;
        public List<GameObject> listPre;
        public RootResult result;
    }
}
