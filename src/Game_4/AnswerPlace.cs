/*
 * Acts as a drop slot that accepts a dragged object only when its PrefControl's partLetter has
 * this slot's name. A match makes the slot image opaque, plays feedback through the manager,
 * re-enables Choice on the other active prepared items, hides the dragged object, and calls
 * CalcPoint after raising manager.temp.
 */
using Game_4;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game_4
{
    public class AnswerPlace : MonoBehaviour, IDropHandler
    {
        /// <summary>
        /// vị trí thả icon của part
        /// </summary>
        BindingDatasGame4 manager;
        // Use this for initialization
        void Start()
        {
            manager = GetComponentInParent<BindingDatasGame4>();
        }
        public void OnDrop(PointerEventData eventData)
        {
            // The dragged object must carry a PrefControl; without one GetComponent returns null
            // and the name check throws.
            if (eventData.pointerDrag != null &&
                eventData.pointerDrag.GetComponent<PrefControl>().partLetter.name.Equals(gameObject.name))
            {
                RootResult rootResult = GetComponentInParent<RootResult>();
                
                Debug.Log("<Color=Red>Droped</Color>");

                Image img = gameObject.GetComponent<Image>();
                var tempColor = img.color;
                tempColor.a = 1f;
                img.color = tempColor;

                SoundManager.instance.PlayFxSound("right");
                manager.PlayAnswerVoice(gameObject.name);
                manager.SetAnimTrue();
                foreach (var item in rootResult.prepare.listPre)
                {
                    if (item.activeInHierarchy && !item.name.Equals
                        (eventData.pointerDrag.GetComponent<PrefControl>().partLetter.name))
                    {
                        item.GetComponentInParent<Choice>().enabled = true;
                    }
                }
                eventData.pointerDrag.SetActive(false);
                // Sibling index 0 makes this slot draw before its siblings.
                transform.SetSiblingIndex(0);
                manager.temp++;
                manager.CalcPoint();
            }
        }
    }
}
