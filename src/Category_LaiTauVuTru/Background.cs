/*
 * Scrolls a UI background downward each frame at a speed chosen by the current move mode, and
 * wraps it back to the origin once it passes endPositionY. Callers switch modes through
 * ChangeBGMoveType. The two collision modes return to normal movement on their own after two
 * seconds, through a coroutine that any later mode change cancels.
 */
using UnityEngine;

namespace Category_LaiTauVuTru
{
    public class Background : MonoBehaviour
    {
        [SerializeField] private float speed;
        [SerializeField] private float endPositionY;

        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private RectTransform itemContainer;

        BackgroundMoveType moveType;
        Coroutine moveTypeRoutine;

        void Update()
        {
            if (moveType == BackgroundMoveType.MOVING)
            {
                // Scaling by frame time makes speed anchored units per second; e.g. speed 300 at
                // 0.02 s per frame moves the background 6 units.
                rectTransform.anchoredPosition -= new Vector2(0, speed * Time.deltaTime);
            }
            else if (moveType == BackgroundMoveType.STONE_COLLISION)
            {
                // Collision and guiding modes move at a third of the speed: 2 units per frame in
                // the same example.
                rectTransform.anchoredPosition -= new Vector2(0, speed / 3 * Time.deltaTime);
            }
            else if(moveType == BackgroundMoveType.GUILDING)
            {
                rectTransform.anchoredPosition -= new Vector2(0, speed / 3 * Time.deltaTime);
            }
            else if(moveType == BackgroundMoveType.SATELITE_COLLISION)
            {
                // Returning here also skips the wrap check below, so the background stays frozen
                // where it is.
                return;
            }

            // On wrap, the background jumps back to zero and itemContainer is shifted by the same
            // endPositionY span the background travelled.
            if (rectTransform.anchoredPosition.y < endPositionY)
            {
                rectTransform.anchoredPosition = Vector2.zero;
                itemContainer.anchoredPosition += new Vector2(0, endPositionY);
            }
        }

        public void ChangeBGMoveType(BackgroundMoveType moveType_)
        {
            moveType = moveType_;

            // Stopping the pending routine first keeps a mode set within the two seconds from
            // being overwritten by MOVING later.
            if (moveTypeRoutine != null)
            {
                StopCoroutine(moveTypeRoutine);
                moveTypeRoutine = null;
            }

            if (moveType == BackgroundMoveType.STONE_COLLISION
                || moveType == BackgroundMoveType.SATELITE_COLLISION)
            {
                // Every collision starts a new coroutine; any earlier pending one was stopped above,
                // so only the latest one restores MOVING.
                moveTypeRoutine = StartCoroutine(ChangeMoveTypeToMoving());
            }
        }

        /// <summary>
        /// Waits two seconds of scaled time, since WaitForSeconds follows Time.timeScale, then
        /// resumes normal speed.
        /// </summary>
        System.Collections.IEnumerator ChangeMoveTypeToMoving()
        {
            yield return new WaitForSeconds(2f);
            moveType = BackgroundMoveType.MOVING;
        }
    }
}
