/*
 * Reveals the child paths of a tracing figure one at a time as turns pass. Init shows the first
 * path and notifies GameManager. Each NextPath call advances a turn counter and shows the next
 * path when the counter equals that path's entry in ActiveTurn. Unlock clears IsLocked on every
 * NodeBehaviour under the listed paths.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TracingGame
{
    public class PathManager : MonoBehaviour
    {
        public List<Transform> PathList;
        /// <summary>
        /// ActiveTurn[i] is the turn on which PathList[i] appears; entry 0 is not read after Init,
        /// because Init shows the first path itself.
        /// </summary>
        public int[] ActiveTurn;

        private int currentPath;
        private int currentTurn;

        private Canvas Canvas;

        public void Init() 
        {
            Canvas = GetComponent<Canvas>();
            if (Canvas != null)
            {
                Canvas.sortingLayerName = "frontground_1";
            }
            
            currentPath = 0;
            // PathList must hold at least one entry.
            PathList[currentPath].gameObject.SetActive(true);
            currentTurn = 1; // first turn already happened from init
            currentPath++;

            GameManager gameManager = GetComponentInParent<GameManager>();
            if(gameManager != null && gameManager.OnFinishInitializing != null)
                gameManager.OnFinishInitializing(gameObject);
        }

        public void Unlock() 
        {
            foreach (var item in PathList)
            {
                var nodeBehaviors = item.GetComponentsInChildren<NodeBehaviour>();
                foreach (var init in nodeBehaviors)
                {
                    init.IsLocked = false;
                }
            }
        }

        public void NextPath()
        {
            if (currentPath >= ActiveTurn.Length)
                return;

            // With ActiveTurn {0,1,3}, Init shows path 0 and sets turn 1; the first call matches 1
            // and shows path 1, the second only moves the turn to 3, and the third shows path 2.
            // After that currentPath equals Length and calls do nothing.
            if (currentTurn == ActiveTurn[currentPath]) 
            {
                // PathList needs at least ActiveTurn.Length entries.
                PathList[currentPath++].gameObject.SetActive(true);
            }
            
            currentTurn++;
        }
    }
}
