/*
 * Advances a UI Slider by ProcessStep, either at once or by animating the value on a coroutine
 * hosted by the MiniGame object. The slider is taken from the first object passed and cached, and
 * _isTranslating makes calls return while an animation runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGameFrameWork {
    [System.Serializable]
    public class ProcessAttribute {
        public int ProcessStep = 1;
        public float TranslateSpeed = 1f;
        public bool IsSmoothTranslate;
        Slider _processBar;
        float _currentValue;
        private bool _isTranslating;

        public void ChangeValue(GameObject obj) {
            if (_isTranslating) return;

            if (_processBar == null) {
                _processBar = obj.GetComponent<Slider>();
            }
            if (IsSmoothTranslate) {
                // The interpolated values need fractions to show smoothly; with wholeNumbers set,
                // the slider rounds each frame's value.
                _processBar.wholeNumbers = false;
                _isTranslating = true;
                _currentValue = _processBar.value;
                GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(TranslateValue());
            }
            else {
                // The Slider clamps the assigned value to its range, so stepping past maxValue
                // stops at maxValue.
                _processBar.value += ProcessStep;
            }
        }

        IEnumerator TranslateValue() {
            float step = 0;
            // For example, value 3, step 1 and max 5 give a goal of 4. At value 5 the goal is 5,
            // and the loop body never runs.
            float goal = Mathf.Min(_currentValue + ProcessStep, _processBar.maxValue);

            // The loop ends when the value reaches the goal. The goal is capped at the slider's
            // max so the clamped value can still reach it.
            while (_processBar.value < goal) {
                step += TranslateSpeed * Time.deltaTime;
                _processBar.value = Mathf.Lerp(_currentValue, goal, step);
                yield return new WaitForEndOfFrame();
            }

            _isTranslating = false;
        }
    }



}
