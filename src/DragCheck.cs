/*
 * The pen the player drags along a letter. OnMouseDown raises the shared drag flags. While the
 * drag lasts, the pen follows the mouse and leaves DotPrefab copies under word child 0/1. On
 * release, a finished stroke goes to CheckPointDone. An unfinished one costs 3 from Diem, deletes
 * the dots above IndexXoaLine and restores every ball of the current net. Touching a collider
 * tagged VaChamColiderVietChu before the stroke is done runs the same penalty and restore at once.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DragCheck : MonoBehaviour
{

    private Vector3 startPos, screenPoint, offset;
    /// <summary>
    /// Marks a stroke already penalised by a collision, so OnMouseUp does not take points again. It
    /// is cleared on the next press.
    /// </summary>
    private bool strokeReset;

    private void Awake()
    {
        startPos = transform.localPosition;
    }
    void OnMouseDown()
    {
        NumberController.instance.enterCollider = true;
        NumberController.instance.boolDragCheck = true;
        strokeReset = false;
        // The stored depth keeps the pen at its own distance from the camera. Offset keeps the
        // grab point fixed: if the pen is at x 2 and the mouse maps to 1.5, offset is 0.5, and
        // moving the mouse to 3 puts the pen at 3.5.
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        offset = gameObject.transform.position -
                 Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y,
                     screenPoint.z));
    }

    void OnMouseDrag()
    {
        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
        transform.position = curPosition;
        // One dot is spawned per drag frame while enterCollider holds; the collision path clears
        // it, which stops the trail.
        if (NumberController.instance.enterCollider)
        {
            GameObject go = Instantiate(NumberController.instance.DotPrefab,
                NumberController.instance.word.transform.GetChild(0).GetChild(1));
            go.transform.localPosition = transform.localPosition;

        }
    }
    private void OnMouseUp()
    {
        NumberController.instance.boolDragCheck = false;
        NumberController.instance.enterCollider = false;
        // The pen stays where it was released only when the stroke is done.
        if (!NumberController.instance.pointCheckDone)
        {
            transform.localPosition = startPos;
        }
        NumberController.instance.checkEnterPointFist = false;

        if (!NumberController.instance.pointCheckDone && !strokeReset)
        {
            NumberController.instance.Diem -= 3;
            // Dots at indices up to IndexXoaLine are kept. With 10 dots and IndexXoaLine 3,
            // indices 9 down to 4 are destroyed.
            for (int i = NumberController.instance.word.transform.GetChild(0).GetChild(1).childCount - 1;
                 i > NumberController.instance.IndexXoaLine;
                 i--)
            {
                Destroy(NumberController.instance.word.transform.GetChild(0).GetChild(1).GetChild(i).gameObject);
            }
            // Destroy is deferred to the end of the frame, so this count still includes the dots
            // just removed.
            Debug.Log("=== " + NumberController.instance.word.transform.GetChild(0).GetChild(1).childCount);
            for (int i = 0;
                 i < NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                     .childCount;

                 i++)
            {
                // Running tweens are killed first so they cannot overwrite the restored position,
                // scale, rotation and alpha.
                for (int j = 0; j < 6; j++)
                {
                    NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                        .GetChild(i).GetComponent<BallCheck>().arrTween[j].Kill();
                }
                NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                    .GetChild(i).transform.localPosition = NumberController.instance.word.transform.GetChild(1)
                    .GetChild(NumberController.instance.netCurrent).GetChild(i).GetComponent<BallCheck>().StartPos;
                // Zero-length tweens snap the ball to scale 1, rotation 0 and alpha 1 at once.
                NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                    .GetChild(i).transform.DOScale(new Vector3(1, 1, 1), 0f);
                NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                    .GetChild(i).transform.DOLocalRotate(new Vector3(0, 0, 0), 0f);
                NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                    .GetChild(i).GetComponent<Image>().DOFade(1, 0f);
                // Allows the ball to animate again on the next stroke.
                NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                    .GetChild(i).GetComponent<BallCheck>().enterCount = 0;
            }
        }

        else if (NumberController.instance.pointCheckDone)
        {
            NumberController.instance.CheckPointDone();
        }

        // Runs after every release so the next stroke counts from zero.
        NumberController.instance.dem = 0;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "VaChamColiderVietChu")
        {
            // Reaching the guide collider after all balls are counted finishes the stroke.
            if (NumberController.instance.pointCheckDone)
            {
                NumberController.instance.CheckPointDone();
            }
            else
            {
                // Clearing these flags stops BallCheck from reacting and stops dot spawning,
                // though the pen still follows the mouse until release.
                NumberController.instance.boolDragCheck = false;
                NumberController.instance.enterCollider = false;
                NumberController.instance.checkEnterPointFist = false;
                strokeReset = true;
                NumberController.instance.Diem -= 3;
                for (int i = NumberController.instance.word.transform.GetChild(0).GetChild(1).childCount - 1;
                     i > NumberController.instance.IndexXoaLine;
                     i--)
                {
                    Destroy(NumberController.instance.word.transform.GetChild(0).GetChild(1).GetChild(i).gameObject);
                }
                for (int i = 0;
                     i < NumberController.instance.word.transform.GetChild(1)
                         .GetChild(NumberController.instance.netCurrent).childCount;
                     i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                            .GetChild(i).GetComponent<BallCheck>().arrTween[j].Kill();
                    }
                    NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                        .GetChild(i).transform.localPosition = NumberController.instance.word.transform.GetChild(1)
                        .GetChild(NumberController.instance.netCurrent).GetChild(i).GetComponent<BallCheck>().StartPos;
                    NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                        .GetChild(i).transform.DOScale(new Vector3(1, 1, 1), 0f);
                    NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                        .GetChild(i).transform.DOLocalRotate(new Vector3(0, 0, 0), 0f);
                    NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                        .GetChild(i).GetComponent<Image>().DOFade(1, 0f);
                    NumberController.instance.word.transform.GetChild(1).GetChild(NumberController.instance.netCurrent)
                        .GetChild(i).GetComponent<BallCheck>().enterCount = 0;
                }

            }
        }
    }
}
