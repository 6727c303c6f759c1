/*
 * A button that starts the robot's downward grab. A press plays a click, moves the button to
 * (5000, 0), shows the off image, sets the robot to MOVEDOWN and plays the robot sound; release
 * shows the on image again. The button returns to the on image's position only through
 * MoveOnClickToOriginalPosition, which runs after delayTime at start and whenever the robot goes
 * back to a sideways move.
 */
using UnityEngine;

namespace Lvl5_MayGapThu
{
    public class Maygapthu_CollectButton : MonoBehaviour
    {
        [SerializeField] private Maygapthu_GameManager gameManager;
        [SerializeField] private Maygapthu_Robot robot;
        [SerializeField] private GameObject turnOnImage;
        [SerializeField] private GameObject turnOffImage;
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private AudioClip clickSound;
        [SerializeField] private float delayTime;

        private float beginTime;
        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(DelayInput(delayTime));
        }
        System.Collections.IEnumerator DelayInput(float _delayTime)
        {
            // Until the delay ends, the button stays at (5000, 0) instead of its on-image
            // position.
            this.transform.position = new Vector3(5000, 0); ;

            yield return new WaitForSeconds(_delayTime);
            MoveOnClickToOriginalPosition();
        }

        private void OnMouseDown()
        {
            audioSource.PlayOneShot(clickSound);
            this.transform.position = new Vector3(5000, 0);
            turnOffImage.SetActive(true);
            turnOnImage.SetActive(false);
            robot.SetRobotState(RobotState.MOVEDOWN);
            gameManager.PlayRobotSound();
        }

        private void OnMouseUp()
        {
            turnOnImage.SetActive(true);
            turnOffImage.SetActive(false);
        }

        public void MoveOnClickToOriginalPosition()
        {
            this.transform.position = turnOnImage.transform.position;
        }
    }
}
