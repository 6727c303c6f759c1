/*
 * Moves a Transform to the position of MoveTo, either at once or by interpolating over frames on a
 * coroutine hosted by the MiniGame object. MoveTo falls back to the passed object the first time
 * it is null and keeps that value.
 */
using System.Collections;
using UnityEngine;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class MoveToAttribute {
        public Transform Object;
        public Transform MoveTo;
        public float MovingSpeed;
        public bool IsSmooth;
        public bool IsReturn;
        private Vector3 _targetPosition;
        private Vector3 _currentPosition;
        public void DoMove(GameObject obj) {
            if (MoveTo == null) {
                MoveTo = obj.transform;
            }
            if (IsSmooth) {
                _currentPosition = Object.position;
                _targetPosition = MoveTo.position;
                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(DoSmoothTranslate());
            }
            else {
                Object.position = MoveTo.position;

            }
        }

        IEnumerator DoSmoothTranslate() {
            float step = 0;
            // step reaches 1 after 1 / MovingSpeed seconds, when Vector3.Lerp returns the target
            // exactly and the loop ends. A MovingSpeed of zero or less keeps step from ever
            // reaching 1.
            while (Object.position != _targetPosition) {
                step += Time.deltaTime * MovingSpeed;
                Object.position = Vector3.Lerp(_currentPosition, _targetPosition, step);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
