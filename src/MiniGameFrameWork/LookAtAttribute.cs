/*
 * Turns a Transform so that its up axis points at another Transform, either instantly or by
 * interpolating the direction over frames on a coroutine hosted by the MiniGame object.
 * _isTranslating makes new calls return while a smooth turn runs.
 */
using System.Collections;
using UnityEngine;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class LookAtAttribute {
        public bool IsSmooth;
        public float TranslateSpeed = 0.5f;
        [Tooltip("The object will be rotated")]
        public Transform Target;

        [Tooltip("The object will be looked at")]
        public Transform Static;
        private bool _isTranslating;
        private Vector3 _targetDirection;
        private Vector3 _currentDirection;
        public void DoLookAt (GameObject obj) {
            if (_isTranslating) return;

            // Static falls back to the passed object only once, and that assignment then sticks
            // for later calls.
            if (Static == null) {
                Static = obj.transform;
            }
            if (!IsSmooth) {
                Target.up = Static.position - Target.position;
            }
            else {
                _isTranslating = true;
                _currentDirection = Target.up;
                _targetDirection = Static.position - Target.position;
                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(DoSmoothTranslate());
            }
           
        }

        IEnumerator DoSmoothTranslate() {
            float step = 0;
            // The loop stops at step 0.9, so the final direction is 90% of the way from the start
            // direction to the target direction. At TranslateSpeed 0.5 this takes about 1.8
            // seconds.
            while (step < 0.9f) {
                step += TranslateSpeed * Time.deltaTime;
                Target.up = Vector3.Lerp(_currentDirection, _targetDirection, step);
                yield return new WaitForEndOfFrame();
            }
            _isTranslating = false;
        }
    }
}
