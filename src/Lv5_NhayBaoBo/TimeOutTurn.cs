/*
 * After timeAlive seconds posts OnTimeOut, but only if this object is still active then;
 * SetAliveTime affects only timeouts started after it.
 */
using UnityEngine;
namespace Lv5_NhayBaoBo
{
    public class TimeOutTurn : MonoBehaviour
    {
        [SerializeField] private float timeAlive;

        public void StartTimeOut()
        {
            TaskUtil.Delay(this, () =>
            {
                if (gameObject.activeSelf)
                    this.PostEvent(EventISpeakID.OnTimeOut);
            }, timeAlive);
        }

        public void SetAliveTime(float time)
        {
            timeAlive = time;
        }
    }
}
