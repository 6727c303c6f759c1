/*
 * After mDelayTime seconds, shows or hides an object and then calls the callback. It enables or
 * disables its TextMeshPro text if there is one, else its Image, else sets the whole GameObject
 * active or inactive. The delay runs in a coroutine on the MiniGame object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class VisibleAttribute {
        public delegate void FinishCallback();
        public bool mVisible;
        public float mDelayTime;
        private GameObject mGameObject;
        public FinishCallback mFinishCallback;

        public void DoVisibleAction(GameObject obj, FinishCallback cb) {
            // The object and callback are kept in fields, so a second call before the delay ends
            // replaces them for the pending coroutine too.
            mGameObject = obj;
            mFinishCallback = cb;
            GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(Visible());
        }

        IEnumerator Visible() {
            yield return new WaitForSeconds(mDelayTime);
            // Unity's null check is false for a destroyed object, so if it was destroyed during
            // the delay nothing changes and the callback is skipped.
            if (mGameObject) {
                TMPro.TextMeshProUGUI text = mGameObject.GetComponent<TMPro.TextMeshProUGUI>();
                if (text != null) {
                    text.enabled = mVisible;
                }
                else {
                    Image i = mGameObject.GetComponent<Image>();
                    if(i !=null) i.enabled = mVisible;
                    else mGameObject.SetActive(mVisible);
                }

                if (mFinishCallback != null) {
                    mFinishCallback();
                }
            }
        }
    }
}
