/*
 * Holds a manager reference and a serialized integer, idLance, for inspector setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DuaNguaCategory
{
    public class ChangeLaneButton : MonoBehaviour
    {
        public DuaNguaCategoryManager myManager;
        [SerializeField] private int idLance;
    }
}
