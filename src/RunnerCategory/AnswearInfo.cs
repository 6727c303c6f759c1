/*
 * Scrolls an answer element leftward at the parent BackgroundManager's cloud speed while clouds
 * move, holding it at a fixed y, and deactivates it once its anchored x falls below a threshold.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RunnerCategory
{
    public class AnswearInfo : MonoBehaviour
    {
        public string content;
        public GameObject contentImg;
        public BackgroundManager bgManager;
        public bool iscorect = true;
        private RectTransform myRect;
        [SerializeField] private float outActivePos;
        [SerializeField] private float yPos;
        private void Awake()
        {
            bgManager = GetComponentInParent<BackgroundManager>();
            myRect = GetComponent<RectTransform>();
        }

        private void Update()
        {
            if (gameObject.active && myRect.anchoredPosition.x < outActivePos)
            {
                gameObject.SetActive(false);
                gameObject.transform.position = Vector3.zero;
            }

            if (enabled&&bgManager.cloudMove)
            {
                // Example: cloudSpeed 200 at 60 fps moves x left by about 3.33 units per frame,
                // while y is reset to yPos and z to 0 every frame.
                myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - bgManager.cloudSpeed * Time.deltaTime, yPos, 0);
            }
        }
    }
}
