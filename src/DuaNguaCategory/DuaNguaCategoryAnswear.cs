/*
 * Scrolls an answer UI item left at the parent manager's groundMovespeed while backgroundMove is
 * on, holding y at yPos, and hides it once its anchored x falls below outActivePos.
 */
using UnityEngine;

namespace DuaNguaCategory
{
    public class DuaNguaCategoryAnswear : MonoBehaviour
    {
        public bool isCorrectAnswear = true;
        public DuaNguaCategoryManager myManager;
        public string content;
        public GameObject contentImg;
        private RectTransform myRect;
        [SerializeField] private float outActivePos;
        public float yPos;
        private void Awake()
        {
            myRect = GetComponent<RectTransform>();
            myManager = GetComponentInParent<DuaNguaCategoryManager>();
        }
        // Update is called once per frame
        void Update()
        {
            if (gameObject.active && myRect.anchoredPosition.x < outActivePos)
            {

                gameObject.SetActive(false);
                // Moving it to the world origin after hiding means a later reactivation starts
                // there unless it is repositioned.
                gameObject.transform.position = Vector3.zero;
            }
            if (enabled && myManager.backgroundMove)
            {
                myRect.anchoredPosition3D = new Vector3(myRect.anchoredPosition.x - myManager.groundMovespeed * Time.deltaTime, yPos, 0);
            }
        }
    }
}
