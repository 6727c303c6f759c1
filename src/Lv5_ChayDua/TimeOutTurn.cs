/*
 * Counts down a turn each time the object is enabled and, unless the player has already answered
 * correctly or wrongly, posts a turn-timeout event if the object is still active when the
 * countdown ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Lv5_ChayDua
{
    public class TimeOutTurn : MonoBehaviour
    {
        
        [SerializeField] private float timeAlive;
        
        private void OnEnable()
        {
            SetTimeOut();
        }

        /// <summary>
        /// Only affects a countdown scheduled after this call, because the delay is read when
        /// SetTimeOut schedules it on enable.
        /// </summary>
        public void SetAliveTime(float time)
        {
            timeAlive = time;
        }


        private void SetTimeOut()
        {
            TaskUtil.Delay(this, () =>
            {
                if (RacingRunControlller.instance.stateChoose == STATE_CHOOSE.CORRECT ||
                    RacingRunControlller.instance.stateChoose == STATE_CHOOSE.WRONG)
                    return;
                if (gameObject.activeSelf)
                {
                    Debug.Log("Post Time Out");
                    this.PostEvent(EventID.OnTurnTimeOut);
                }

                return;
            }, timeAlive);
        }
    }
}
