/*
 * The config form holds a prefab path from JSON; the runtime form holds the prefab that Delivery
 * loads by that path.
 */
using UnityEngine;

namespace deliveryGame
{
    [System.Serializable]
    public class DeliveryVehicleConfig
    {
        public string m_vehicleName;
        public string m_vehiclePrefabPath;
    }

    [System.Serializable]
    public class DeliveryVehicle
    {
        public string m_vehicleName;
        public GameObject m_vehiclePrefab;
    }

}
