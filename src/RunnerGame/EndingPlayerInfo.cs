/*
 * Holds one leaderboard row's coin label and its RectTransform, which GameEnding moves between
 * slots.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RunnerGame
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
