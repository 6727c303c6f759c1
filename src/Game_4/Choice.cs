/*
 * Lets a letter part be dragged across a canvas with the pointer. Start caches the part's resting
 * position and scale, plus the parent Canvas and the manager found through the parent RootPrepare.
 * OnBeginDrag locks the other active pieces, enlarges the part and shows its matching result
 * slots, and OnDrag moves it. OnEndDrag hides those slots and unlocks the other pieces; at the end
 * of the frame a coroutine plays a sound and snaps the part back while exactly is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game_4
{
    public class Choice : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private PrefControl control;

        /// <summary>
        /// Read from partLetter once in Start and written back when a drag ends with exactly false.
        /// </summary>
        private Vector2 defaultLoc;
        private Vector2 defaultScale;

        private RectTransform rect;
        private CanvasGroup group;

        private BindingDatasGame4 managerGame;

        private Canvas canvas;
        
        /// <summary>
        /// Cleared at each drag start; while it stays false, the end-of-drag check restores the
        /// part.
        /// </summary>
        private bool exactly;

        /// <summary>
        /// Needs a PrefControl and a CanvasGroup on this object, and a Canvas and a RootPrepare
        /// above it.
        /// </summary>
        void Start()
        {
            control = GetComponent<PrefControl>();
            rect = control.partLetter.GetComponent<RectTransform>();
            defaultLoc = rect.localPosition;
            defaultScale = rect.localScale;   
            
            group=GetComponent<CanvasGroup>();
            canvas=GetComponentInParent<Canvas>();
            managerGame=GetComponentInParent<RootPrepare>().managerGame;
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            RootPrepare root = GetComponentInParent<RootPrepare>();
            foreach (var pre in root.listPre)
            {
                if (pre.activeInHierarchy)
                {
                    // Pieces are matched by GameObject name, so only pieces named differently from
                    // this partLetter are switched off. The Choice switched off is the one found
                    // on or above each such piece.
                    if (!pre.name.Equals(control.partLetter.name))
                        pre.GetComponentInParent<Choice>().enabled = false;
                }
            }

            // Hides this object's own image during the drag; the coroutine sets alpha back to 1
            // when it restores the part.
            Image image=gameObject.GetComponent<Image>();
            Color color = image.color;
            color.a = 0f;
            image.color = color;
            
            exactly = false;
            
            group.alpha = 1f;
            // Stops this object from catching raycasts during the drag so the pointer can reach
            // what lies beneath it.
            group.blocksRaycasts = false;
            
            control.animator.enabled=false;
            
            // Doubles the current scale, so 1 becomes 2; the restore writes defaultScale back
            // rather than halving.
            rect.localScale = rect.localScale * 2f;

            List<GameObject> result = root.result.listRes;
            for (int i = 0; i < result.Count; i++)
            {
                // Result slots are found by the same name match as the pieces.
                if (result[i].name.Equals(control.partLetter.name))
                    result[i].SetActive(true);
            }
            
            managerGame.CancelCreateHelper();
            managerGame.HideHelper();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The pointer delta is in screen pixels, so dividing by the canvas scale factor gives
            // canvas units: a 10 pixel move at scale factor 2 shifts the part by 5.
            rect.anchoredPosition += eventData.delta / canvas.scaleFactor;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            RootPrepare root=GetComponentInParent<RootPrepare>();
            group.alpha = 1f;
            group.blocksRaycasts = true;

            List<GameObject> result = root.result.listRes;
            for (int i = 0; i < result.Count; i++)
            {
                if(result[i].name.Equals(control.partLetter.name))
                    result[i].SetActive(false);
            }


            foreach (var pre in root.listPre)
            {
                if (pre.activeInHierarchy)
                {
                    // Re-enables the same name-matched set that OnBeginDrag disabled.
                    if (!pre.name.Equals(control.partLetter.name))
                        pre.GetComponentInParent<Choice>().enabled = true;
                }
            }


            StartCoroutine(WaitToCheckCondition());

        }

        private IEnumerator WaitToCheckCondition()
        {
            yield return new WaitForEndOfFrame();
            
            // The sound and SetAnimFalse run after every drag, before exactly is checked.
            SoundManager.instance.PlayFxSound("wrong");
            managerGame.SetAnimFalse();
            
            if (!exactly)
            {
                Image image=gameObject.GetComponent<Image>();
                Color color = image.color;
                color.a = 1f;
                image.color = color;
                
                control.animator.enabled = true;
                
                // Position and scale are restored on partLetter, which may be a different object
                // from this one.
                control.partLetter.GetComponent<RectTransform>().localPosition = defaultLoc;
                control.partLetter.GetComponent<RectTransform>().localScale = defaultScale;
            }
        }
    }
}
