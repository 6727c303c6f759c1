/*
 * Writes mTextChangeTo into the given object's text, covering both TextMeshPro UGUI and legacy UI
 * Text components.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class TextChangeAttribute {
        public string mTextChangeTo;
        private GameObject mGameObject;

        public void DoAction(GameObject obj) {
            // Both checks run, so an object holding both component types gets the text in each.
            if (obj.GetComponent<TextMeshProUGUI>() != null) {
                obj.GetComponent<TextMeshProUGUI>().text = mTextChangeTo;
            }

            if (obj.GetComponent<Text>() != null) {
                obj.GetComponent<Text>().text = mTextChangeTo;
            }
            mGameObject = obj;
        }
    }
}
