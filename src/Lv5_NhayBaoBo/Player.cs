/*
 * Moves a UI player hop by hop across a list of slots and drives its animations, sounds and the
 * game flow after each hop. PrepareMove stores the list and starts at index 0; StartMove picks the
 * animation for the slot and tweens the player onto it, and MoveComplete either schedules the next
 * hop or, after the last one, handles the reward, the happy or bravo reaction and the next
 * question. numMoveSuccess and typeSlotsMove are shared between these steps and reset at the end
 * of a sequence.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace Lv5_NhayBaoBo
{
    public class Player : MonoBehaviour
    {
        [SerializeField] private RectTransform rectPlayer;
        [SerializeField] private Animator animator;
        [SerializeField] private SoundController soundController;
        private int numMoveSuccess;
        public bool isGetReward;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so the Clear at the end of a non-reward
        /// sequence empties that list too.
        /// </summary>
        public List<TypeSlot> typeSlotsMove;
        private TypeSlot typeSlotMud;
        private TypeSlot typeSlotReward;

        private void Awake()
        {
            typeSlotsMove = new List<TypeSlot>();
        }

        public void PlayBravo()
        {
            animator.Play("bravo");
            soundController.PlayVictory();
        }

        public void PlayIdle()
        {
            animator.Play("idle");
        }

        public void PlayJumping()
        {
            animator.Play("jumping");
            soundController.PlayJump();
        }

        public void PlayFallDown()
        {
            soundController.PlayJump();
            animator.Play("fall down");
            soundController.PlayFall();
        }

        public void PlayFallDownMud()
        {
            animator.Play("fall down in mud");
            soundController.PlayFall();
        }

        public void PlayJumpingMud()
        {
            animator.Play("jumping in mud");
            soundController.PlayJumpMud();
        }

        public void PlayHappy()
        {
            animator.Play("happy");
            soundController.PlayHappy();
        }

        public void PrepareMove(List<TypeSlot> typeSlots)
        {
            numMoveSuccess = 0;
            typeSlotsMove = typeSlots;
            // The list must not be empty, since index 0 is read at once.
            StartMove(typeSlotsMove[numMoveSuccess], typeSlots.Count == 1);
        }

        public void StartMove(TypeSlot typeSlot, bool isSingle)
        {
            // A mud slot overrides the FALL result: the last slot falls into mud, earlier ones
            // jump through it.
            if (typeSlot.isMud())
            {
                if (numMoveSuccess == typeSlotsMove.Count - 1)
                {
                    PlayFallDownMud();
                }
                else
                {
                    Debug.Log("is SIngle: " + isSingle);
                    PlayJumpingMud();
                }
            }
            else if (GameController.instance.typeResult.Equals(TYPE_RESULT.FALL))
            {
                PlayFallDown();
            }
            else PlayJumping();

            // The 0.75 s tween delay equals the delay SoundController uses for the jump sounds, so
            // sound and motion start together.
            rectPlayer.DOAnchorPos(typeSlot.GetComponent<RectTransform>().anchoredPosition, 0.5f)
                .SetDelay(0.75f).SetEase(Ease.Linear)
                .SetAutoKill(true)
                .OnComplete(MoveComplete);
        }

        private void MoveComplete()
        {
            numMoveSuccess++;
            GameController.instance.UpdateCurrentSlot();
            // numMoveSuccess was just incremented, so index numMoveSuccess - 1 is the slot just
            // reached.
            if (typeSlotsMove[numMoveSuccess - 1].isMud())
            {
                typeSlotMud = typeSlotsMove[numMoveSuccess - 1];
                TaskUtil.Delay(this, () => { typeSlotMud.DisableMud(); }, 0.5f);
            }

            if (numMoveSuccess == typeSlotsMove.Count)
            {
                if (typeSlotsMove[numMoveSuccess - 1].isReward)
                {
                    Debug.Log("Move ended with reward");
                    typeSlotReward = typeSlotsMove[numMoveSuccess - 1];
                    // On a reward slot the star and effect appear after 0.15 s and the reward is
                    // reported after 1.5 s; this branch neither clears the list nor asks for the
                    // next question.
                    TaskUtil.Delay(this, () =>
                    {
                        isGetReward = true;
                        GameController.instance.PlayerMoveReward();
                    }, 1.5f);
                    TaskUtil.Delay(this, () =>
                    {
                        Debug.Log("numMove: " + numMoveSuccess);
                        typeSlotReward.ShowStar();
                        typeSlotReward.ShowEffect();
                        soundController.PlayStar();
                        numMoveSuccess = 0;
                    }, 0.15f);
                }
                else
                {
                    // Only sequences of two or more hops ending off mud get a reaction here; a
                    // single hop gets one only through isGetReward.
                    if (typeSlotsMove.Count >= 2 &&
                        !typeSlotsMove[numMoveSuccess - 1].isMud())
                    {
                        if (GameController.instance.isEndGame()) PlayBravo();
                        else StartHappy();
                    }

                    if (isGetReward)
                    {
                        isGetReward = false;
                        if (!GameController.instance.isEndGame())
                        {
                            StartHappy();
                        }
                    }

                    numMoveSuccess = 0;
                    typeSlotsMove.Clear();

                    if (!GameController.instance.isEndGame())
                        GameController.instance.NextQuestion();
                }

                if (GameController.instance.isEndGame())
                {
                    TaskUtil.Delay(this, () =>
                    {
                        PlayBravo();
                        GameController.instance.ShowEffectEnd();
                    }, 1.5f);
                }
            }
            else
            {
                // The next hop follows after 1 s, unless the game has ended meanwhile, in which
                // case only the end effect plays.
                TaskUtil.Delay(this, () =>
                {
                    if (GameController.instance.isEndGame())
                    {
                        GameController.instance.ShowEffectEnd();
                    }
                    else
                        StartMove(typeSlotsMove[numMoveSuccess], typeSlotsMove.Count == 1);
                }, 1f);
            }
        }

        private void StartHappy()
        {
            TaskUtil.Delay(this, () => { PlayHappy(); }, 0.5f);
        }
    }
}
