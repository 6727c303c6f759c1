using UnityEngine;

namespace Lv5_ChayDua
{
    /// <summary>
    /// Controller of the running race. TimeOutTurn reads stateChoose to skip the timeout of a turn
    /// that has already been answered; a new turn starts at NONE.
    /// </summary>
    public class RacingRunControlller : MonoBehaviour
    {
        public static RacingRunControlller instance;

        public STATE_CHOOSE stateChoose = STATE_CHOOSE.NONE;

        private void Awake()
        {
            instance = this;
        }
    }
}
