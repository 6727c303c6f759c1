/*
 * Splits its own RectTransform into two half-width panels and raises SendDirection with -1 for a
 * click on the left panel and 1 for the right.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RacingGame
{
    public class MouseInput : MonoBehaviour
    {
        public Action<float> SendDirection;

        public RectTransform LeftPanel;
        public RectTransform RightPanel;

        private void Start()
        {
            Vector2 panelSize = Vector2.zero;
            // A 1080 by 1920 area gives each panel 540 by 1920; panel positions are not changed.
            panelSize.x = GetComponent<RectTransform>().sizeDelta.x / 2;
            panelSize.y = GetComponent<RectTransform>().sizeDelta.y;

            LeftPanel.sizeDelta = RightPanel.sizeDelta = panelSize;

            LeftPanel.GetComponent<Button>().onClick.AddListener(() => 
            {
                OnTouched(-1f);
            });

            RightPanel.GetComponent<Button>().onClick.AddListener(() => 
            {
                OnTouched(1f);
            });
        }

        public void OnTouched(float direction)
        {
            SendDirection(direction);
        }
    }
}
