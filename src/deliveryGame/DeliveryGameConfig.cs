/*
 * Root of the JSON that Delivery parses with JsonUtility. The category lists feed the store,
 * barrier, blocker, character and vehicle lists, and _levelConfig supplies each level's required
 * delivery count.
 */
using System;
using System.Collections.Generic;

namespace deliveryGame
{
    [Serializable]
    public class DeliveryGameConfig
    {
        public string _bundlePath;

        public string _prefabPath;

        public string _spritePath;

        public List<DeliveryComponentConfig> _listStore;

        public List<DeliveryComponentConfig> _listBarrier;
        
        public List<DeliveryComponentConfig> _listBlocker;
        
        public List<DeliveryCharacterConfig> _listCharacterTop;
        
        public List<DeliveryCharacterConfig> _listCharacterBottom;

        public List<DeliveryVehicleConfig> _listVehicle;
        
        public List<DeliveryLevelConfig> _levelConfig;
    }

}
