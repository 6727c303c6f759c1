/*
 * Connects a character to a mini game's answer and drag events by running the matching
 * ActionSequence. Start finds the object named MiniGame, takes its EduMiniGame and registers
 * OnAnswerRecieve as an answer callback. PairRegistration adds SelectComponent, which forwards its
 * result with a zero position. Answers start the correct or wrong sequence, and drag begin and end
 * start the drag sequences. Game states are passed to every ActionSequence on this object.
 */
using UnityEngine;

namespace MiniGameFrameWork {
    public class GameCharacterComponent : MonoBehaviour {
        [Header("Question Interaction")]
        public ActionSequence mCorrectAnswerSequence;
        public ActionSequence mWrongAnswerSequence;

        [Header("Dragging Attributes")]
        public ActionSequence mUserStarDrag;
        public ActionSequence mUserEndDrag;

        private EduMiniGame mEduMinigame;

        void Start()
        {
            // Start must run before PairRegistration, because mEduMinigame is only set here.
            mEduMinigame = GameObject.Find("MiniGame").GetComponent<EduMiniGame>();
            mEduMinigame.RegisterAnswerCallback(OnAnswerRecieve);
        }

        public void PairRegistration()
        {
            mEduMinigame.RegisterPairingCallback(SelectComponent);
        }

        void SelectComponent(bool result)
        {
            OnAnswerRecieve(result, Vector3.zero);
        }

        public void OnUserDragAction(eDragAction action)
        {
            switch(action){
                case (eDragAction.DRAG_BEGIN):{
                    if (mUserStarDrag != null)
                    {
                        mUserStarDrag.OnStart(eComponentRunType.USER_DRAG_ACTION);
                    }
                }   break;
                case (eDragAction.DRAG_END):{
                    if (mUserEndDrag != null)
                    {
                        mUserEndDrag.OnStart(eComponentRunType.USER_DRAG_ACTION);
                    }
                    
                }   break;
            }
        }

        public void OnRecieveGameState(GameState state)
		{
			// This covers every ActionSequence component on this object, not only the four
			// referenced fields.
			ActionSequence[] components = gameObject.GetComponents<ActionSequence>();
			foreach (ActionSequence component in components){
				component.OnRecieveGameState(state);
            }
		}

        public void OnAnswerRecieve(bool correct, Vector3 pos)
        {
            // Inactive characters ignore answers, so a hidden character plays no reaction.
            if (!gameObject.activeInHierarchy) return;

            if (correct)
            {
                if (mCorrectAnswerSequence != null)
                {
                    mCorrectAnswerSequence.OnStart(eComponentRunType.GAMEPLAY_RECIEVE_ANSWER);
                }
            }
            else
            {
                if (mWrongAnswerSequence != null)
                {
                    mWrongAnswerSequence.OnStart(eComponentRunType.GAMEPLAY_RECIEVE_ANSWER);
                }
            }
        }
        
    }
}
