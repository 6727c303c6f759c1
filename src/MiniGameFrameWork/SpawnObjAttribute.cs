/*
 * Instantiates the next prefab of a list under the MiniGame object on each call, cycling the same
 * way as SoundAttribute, then reassigns the spawned renderer's shaders by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class SpawnObjAttribute {
        public List<GameObject> mListSpawnedObjPref;
        private int mTriggerIndex = 0;
        public void DoAction() {
            mTriggerIndex = Mathf.Clamp(mTriggerIndex, 0, mListSpawnedObjPref.Count - 1);
            //Circulator Index
            mTriggerIndex++;
            if (mTriggerIndex >= mListSpawnedObjPref.Count) {
                mTriggerIndex = 0;
            }
            var obj = mListSpawnedObjPref[mTriggerIndex];
            var min = GameObject.Find("MiniGame").gameObject;

            GameObject spawnedObj = GameObject.Instantiate(obj, min.transform);
            if (spawnedObj.TryGetComponent<Renderer>(out Renderer renderer)) {
                // sharedMaterials are the material assets, so these shader changes apply to every
                // object using them. Spine/Skeleton is replaced with Sprites/Default, and every
                // other shader is looked up again by its own name.
                foreach (var material in renderer.sharedMaterials) {
                    if (material.shader.name.Equals("Spine/Skeleton")) {
                        material.shader = Shader.Find("Sprites/Default");
                    }
                    else {
                        material.shader = Shader.Find(material.shader.name);
                    }
                }
            }
        }
    }
}
