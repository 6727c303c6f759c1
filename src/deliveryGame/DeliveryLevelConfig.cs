/*
 * One level's entry: Delivery matches _level and uses _amountRequired as the win target.
 */
using System;

namespace deliveryGame
{
    [Serializable]
    public class DeliveryLevelConfig
    {
        public int _level;

        public int _amountRequired;
    }

}
