/*
 * Smoothly slides the camera sideways to a lane after OnTurningLane is called, keeping its y and
 * z.
 */
using UnityEngine;

namespace RacingGame
{
    public class CameraMovement : MonoBehaviour
    {
        private Vector3 _targetPosition;
        private bool _isFollowing;
        private Vector3 velocity = Vector3.zero;
        public float SmoothTime = 3;

        private void LateUpdate()
        {
            if (!_isFollowing)
            {
                return;
            }

            transform.position = Vector3.SmoothDamp(transform.position, _targetPosition, ref velocity, SmoothTime);
        }

        /// <summary>
        /// Takes the target x once from the lane's current position. Following then runs every
        /// LateUpdate, and later calls only retarget.
        /// </summary>
        public void OnTurningLane(Transform target)
        {
            _targetPosition = transform.position;
            _targetPosition.x = target.position.x;
            _isFollowing = true;
        }
    }
}
