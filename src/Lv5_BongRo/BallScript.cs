/*
 * Reads a mouse press and drag, turns the drag direction into an angle in degrees, and on release
 * jumps the player object to one of three fixed points (right, middle or left) with DOTween's
 * DOJump. Each frame Update rebuilds two reference angles from fixed vertical lines, tilted by a
 * display offset. The drag angle is compared against them to pick the target.
 */
using DG.Tweening;
using UnityEngine;

namespace Lv5_BongRo
{
    public class BallScript : MonoBehaviour
    {
        public GameObject player;
        Vector2 startPos;
        Vector2 endPos;

        public float jumpPower;
        public int numJump;
        Vector2 x_RightPoint, y_RightPoint, x_LeftPoint, y_LeftPoint, ballEndPoint1, ballEndPoint2, ballEndPoint3;

        private bool allowHoldDrag, allowPress;
        private bool isStartPress = false;

        void Start()
        {
            allowPress = true;
            allowHoldDrag = false;
        }

        // Update is called once per frame
        void Update()
        {
            int min = 0;
            int max = 180;
            float displayOffset = 20;


            Vector2 dir = endPos - startPos;

            x_RightPoint = new Vector2(1.5f, -5);
            y_RightPoint = new Vector2(1.5f, 5);

            Vector2 dir_RightPoint = y_RightPoint - x_RightPoint;

            // The line from (1.5, -5) to (1.5, 5) points straight up, so Atan2 gives 90 degrees;
            // minus the 20 offset gives 70.
            float angle_RightPoint = Mathf.Atan2(dir_RightPoint.y, dir_RightPoint.x) * (180 / Mathf.PI) - displayOffset;


            x_LeftPoint = new Vector2(-1.5f, -5);
            y_LeftPoint = new Vector2(-1.5f, 5);

            Vector2 dir_LeftPoint = x_LeftPoint - y_LeftPoint;

            // This direction points straight down, giving -90; minus 20 is -110, and Abs turns it
            // into 110.
            float angle_LeftPoint = Mathf.Abs(Mathf.Atan2(dir_LeftPoint.y, dir_LeftPoint.x) * (180 / Mathf.PI) - displayOffset);

            Debug.Log("around 90 left: " + angle_LeftPoint);

            if (Input.GetMouseButtonDown(0))
            {

                startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                allowPress = false;
                allowHoldDrag = true;
                Debug.Log(startPos);
                isStartPress = true;
            }

            // Nothing here sets isStartPress back to false, so after the first press endPos keeps
            // following the mouse on every later frame.
            if (isStartPress)
            {
                endPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                Vector2 startEndDir = endPos - startPos;


                // The angle is in degrees from -180 to 180; a drag up and to the right gives a
                // value between 0 and 90.
                float startEndAngle = Mathf.Atan2(startEndDir.y, startEndDir.x) * (180 / Mathf.PI);

                Debug.DrawLine(startPos, endPos, Color.red);
                Debug.Log("atan2: " + Mathf.Atan2(startEndDir.y, startEndDir.x));
                Debug.Log("angle: " + startEndAngle);

                allowPress = true;
                allowHoldDrag = false;

                if (Input.GetMouseButtonUp(0))
                {
                    Debug.Log(endPos);
                    // With the angles above, 0 < angle <= 70 goes right, 110 < angle < 180 goes
                    // left, and 70 < angle <= 110 goes middle. A downward drag (angle <= 0) or
                    // exactly 180 starts no jump.
                    if (startEndAngle <= angle_RightPoint && startEndAngle > min)
                    {
                        MoveBallOnRight();
                        Debug.Log("Ball Move Right");
                    }
                    else if (startEndAngle > angle_LeftPoint && startEndAngle < max)
                    {
                        MoveBallOnLeft();
                        Debug.Log("Ball Move Left");
                    }
                    else if (angle_LeftPoint >= startEndAngle && startEndAngle >= angle_RightPoint)
                    {
                        MoveBallOnMid();
                        Debug.Log("Ball Move Mid");
                    }

                }
            }

        }

        private void MoveBallOnRight()
        {
            ballEndPoint1 = new Vector2(6.4f, 1.5f);
            // Jumps to (6.4, 1.5) with jumpPower height and numJump hops over one second; the
            // other two moves differ only in their end point.
            player.transform.DOJump(ballEndPoint1, jumpPower, numJump, 1);

        }

        private void MoveBallOnMid()
        {
            ballEndPoint2 = new Vector2(0, 1.5f);
            player.transform.DOJump(ballEndPoint2, jumpPower, numJump, 1);
        }

        private void MoveBallOnLeft()
        {
            ballEndPoint3 = new Vector2(-6.4f, 1.5f);
            player.transform.DOJump(ballEndPoint3, jumpPower, numJump, 1);
        }
    }
}
