/*
 * Fills the end-of-round checklist. It moves each buy-list toy under the ChecklistItem child,
 * turns on the toy, its background and its name label, and resets the rotation of its item image.
 * Nothing happens when ChecklistItem is missing, and each toy needs background, txt_name and item
 * children.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;

namespace buyToy
{
    public class ChecklistPopup : MonoBehaviour
    {
        public void LoadChecklistPopup(List<GameObject> listToy)
        {
            Transform childTrans = gameObject.transform.Find("ChecklistItem");

            if (childTrans != null)
            {
                for (int i = 0; i < listToy.Count; i++)
                {
                    listToy[i].transform.SetParent(childTrans);
                    listToy[i].SetActive(true);

                    listToy[i].transform.Find("background").gameObject.SetActive(true);
                    listToy[i].transform.Find("txt_name").gameObject.SetActive(true);
                    listToy[i].transform.Find("item").GetComponent<RectTransform>().rotation = Quaternion.identity;
                }
            }
        }
       
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
