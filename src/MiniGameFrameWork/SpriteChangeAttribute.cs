/*
 * Sets the sprite of the Image on the given object to mTartgetSprite; the object must have an
 * Image component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class SpriteChangeAttribute {
        public Sprite mTartgetSprite;

        private GameObject mGameObject;
        public void DoAction(GameObject obj) {
            obj.GetComponent<Image>().sprite = mTartgetSprite;
            mGameObject = obj;
        }
    }
}
