/*
 * Scrolls its parent RectTransform left at the manager's groundMovespeed while backgroundMove is
 * on, and plays the Crack animator state when CrackLine is called. myManager is not looked up
 * here, so it must be assigned in the inspector.
 */
using UnityEngine;

namespace DuaNguaCategory
{
    public class DuaNguaCategoryFinishObj : MonoBehaviour
    {
        [SerializeField] private Animator myAnimator;
        [SerializeField] private RectTransform myParent;
        public DuaNguaCategoryManager myManager;
        private void Awake()
        {
            myAnimator = GetComponent<Animator>();
        }
        public void CrackLine()
        {
            myAnimator.Play("Crack");
            Debug.Log("crack line finish");
        }    
        private void Update()
        {
            if (enabled && myManager.backgroundMove)
            {
                myParent.anchoredPosition3D = new Vector3(myParent.anchoredPosition.x - myManager.groundMovespeed * Time.deltaTime, 0, 0);
            }
        }
    }
}
