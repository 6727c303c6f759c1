/*
 * Holds Inspector-set references to the game's scene objects, prefabs, timer bar and helper; it
 * has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game_4
{
    public class Game4Form : MonoBehaviour
    {
        public GameObject bg;
        public GameObject videoRoot;
        public GameObject main;
        public GameObject selectionRoot;
        public GameObject characterRoot;
        public GameObject itemRoot;
        public GameObject maxIndexRoot;
        public GameObject prefabSelection;
        public FillBar_4 fillbar;
        public GameHelper helper;


        /// <summary>
        /// Each of these roots keeps a field that points back to the other.
        /// </summary>
        public RootPrepare rootPre;
        public RootResult rootRes;

        public GameObject prefabPre;
        public GameObject prefabRes;

    }
}
