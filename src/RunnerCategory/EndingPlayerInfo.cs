/*
 * Holds one leaderboard row's coin text and RectTransform, which GameEnding positions and fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RunnerCategory
{
    public class EndingPlayerInfo : MonoBehaviour
    {
        public Text coinText;
        public RectTransform myRect;

        private void Awake()
        {
            myRect = GetComponent<RectTransform>();
        }
    }
}
