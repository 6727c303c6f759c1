/*
 * Reacts to a dragged object entering or leaving this interaction area, and to the drop being
 * judged correct or incorrect, by starting other ActionSequences with RUN_FOLLOW_PREVIOUS and
 * force-finishing their current actions. DoEnter and DoExit toggle isInteracting so the enter and
 * exit sequences alternate, and only objects listed in CorrectObjects count. DoCorrect and
 * DoIncorrect first stop both the enter and exit sequences. With HasSingleCorrect, the first
 * correct answer turns DoEnter, DoExit, DoCorrect and DoIncorrect into no-ops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameFrameWork {
    public class DragInteraction : MonoBehaviour {
        public ActionSequence OnInteractionEnter;
        public ActionSequence OnInteractionExit;
        public float InteractDistance = 2.5f;
        public ActionSequence CorrectAction;
        public ActionSequence IncorrectAction;
        public List<GameObject> CorrectObjects;
        public bool HasSingleCorrect;

        private bool isInteracting;
        private bool isCompleted;
        
        public void DoEnter(GameObject obj, DragAttribute drag) {
            if (isCompleted) {
                return;
            }

            // Sets the drag's valid or invalid status for every object, even while already
            // interacting, before deciding whether to play the enter sequence.
            bool isValidObject = IsInteractable(obj);
            if (isValidObject == true) {
                drag.SetStatus(true);
            } else {
                drag.SetStatus(false);
            }

            // A second valid enter without an exit in between is ignored.
            if (isInteracting || isValidObject == false) {
                return;
            }

            if (OnInteractionExit != null) {
                OnInteractionExit.ForceFinishAction();
            }
            if (!isInteracting && OnInteractionEnter != null) {
                OnInteractionEnter.OnStart(eComponentRunType.RUN_FOLLOW_PREVIOUS);
            }

            isInteracting = true;
        }

        public void DoExit(GameObject obj) {
            if (isCompleted) {
                return;
            }

            // Only a listed object that ends an active interaction stops the enter sequence and
            // starts the exit sequence.
            if (isInteracting == false) {
                return;
            }

            if (IsInteractable(obj) == false) {
                return;
            }
            
            if (OnInteractionEnter != null) {
                OnInteractionEnter.ForceFinishAction();
            }

            if (OnInteractionExit != null) {
                OnInteractionExit.OnStart(eComponentRunType.RUN_FOLLOW_PREVIOUS);
            }

            isInteracting = false;
        }

        void ForceQuit() {
            if (OnInteractionEnter != null) {
                OnInteractionEnter.ForceFinishAction();
            }

            if (OnInteractionExit != null) {
                OnInteractionExit.ForceFinishAction();
            }
        }

        public void DoCorrect() {
            if (isCompleted) {
                return;
            }

            ForceQuit();
            if (CorrectAction != null) {
                CorrectAction.OnStart(eComponentRunType.RUN_FOLLOW_PREVIOUS);
            }

            // Without HasSingleCorrect, each correct drop can start CorrectAction again.
            if (HasSingleCorrect) {
                isCompleted = true;
            }            
        }

        public void DoIncorrect() {
            if (isCompleted) {
                return;
            }

            // An incorrect drop never locks the interaction.
            ForceQuit();
            if (IncorrectAction != null) {
                IncorrectAction.OnStart(eComponentRunType.RUN_FOLLOW_PREVIOUS);
            }
        }

        bool IsInteractable(GameObject interactObject) {
            // Matches by reference against the CorrectObjects list.
            foreach (GameObject obj in CorrectObjects) {
                if (interactObject == obj) {
                    return true;
                }
            }
            return false;
        }
    }
}
