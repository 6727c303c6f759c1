/*
 * Bundles a name, sprite and voice clip into one Unity-serializable value.
 */
using UnityEngine;

namespace Category_LaiTauVuTru
{
    [System.Serializable]
    public struct DapAn
    {
        public string name;
        public Sprite sprite;
        public AudioClip voice;
    }
}
