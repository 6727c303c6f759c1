/*
 * Drives the lifecycle of one traced letter in a word. Start caches sibling tracing components,
 * sets the width, and subscribes to the static GameManager events and to TraceInput's finish
 * event, with _isInstantiated guarding against subscribing twice. When ChangingCharacter is raised
 * with this letter's index, DoChanging enables input after a delay and starts the PathManager.
 * When all geometry is finished, OnCharacterFinished disables input, fills and pops the letter,
 * then raises ChangingCharacter with the next index, chaining the letters in order.
 */
using TraceCurve;
using UnityEngine;
using UnityEngine.UI;

namespace TracingGame
{
    public class TraceCharacterComponent : MonoBehaviour
    {
        /// <summary>
        /// WordsGenerator sets this to the letter's position, counting letters only, not spaces.
        /// </summary>
        public int ActiveCharacterIndex { get; set; }

        public RawImage TraceCharacter;
        public RawImage BackgroundCharacter;
        public float CharacterWidth;
        public PathManager PathManager;

        public bool IsNewVersion;

        //pre-instantiate big mess
        private TracePainter _tracePainter;
        private TraceInput _traceInput;
        private TraceCanvasScaler _traceCanvasScaler;
        private RectTransform _transform;
        private TraceFiller _traceFiller;
        private GeometryContainer _geometryContainer;
        /// <summary>
        /// RemoveEvent clears this so Start can subscribe again.
        /// </summary>
        private bool _isInstantiated;

        private void Start()
        {
            if (_isInstantiated)
                return;

            _isInstantiated = true;
            _tracePainter = GetComponent<TracePainter>();
            _traceInput = GetComponent<TraceInput>();
            _traceCanvasScaler = GetComponent<TraceCanvasScaler>();
            _traceFiller = GetComponent<TraceFiller>();
            _transform = GetComponent<RectTransform>();
            _geometryContainer = GetComponent<GeometryContainer>();
            _transform.sizeDelta = new Vector2(CharacterWidth, _transform.sizeDelta.y);
            GameManager.ChangingCharacter += OnCharacterChanging;
            GameManager.UpdatedCharacter += SkipSpacing;
            _traceInput.OnAllGeometryFinish += OnCharacterFinished;
        }

        public void OnCharacterChanging(int index)
        {
            // Every subscribed letter receives each raise; only the one whose index matches
            // reacts.
            if (ActiveCharacterIndex == index)
            {
                if (!_isInstantiated)
                    Start();

                float waitTime = 0;

                // The first letter starts at once; later ones wait GameManager.NextCharacterTime
                // seconds.
                if (index != 0)
                    waitTime = GameManager.NextCharacterTime;

                // DoChanging is found by its name string.
                Invoke("DoChanging", waitTime);
            }
        }

        void DoChanging() 
        {
            _traceInput.enabled = true;
            _traceCanvasScaler.enabled = true;
            _tracePainter.Clear();
            if (PathManager != null)
                PathManager.Init();

            TraceCharacter.gameObject.SetActive(true);
        }

        private void OnCharacterFinished(Geometry geo)
        {
            _tracePainter.enabled = false;
            _traceInput.enabled = false;
            _traceCanvasScaler.enabled = false;
            BackgroundCharacter.enabled = false;
            _tracePainter.Fill();
            TraceCharacter.GetComponent<PopEffect>().DoPop();
            // This hands control to the letter holding the next index.
            GameManager.ChangingCharacter(ActiveCharacterIndex + 1);
        }

        public float AutoFillSpeed = 5f;

        /// <summary>
        /// Detaches the handlers, so that AddEvent's call to Start attaches each of them once again.
        /// </summary>
        public void RemoveEvent() 
        {
            _isInstantiated = false;
            GameManager.ChangingCharacter -= OnCharacterChanging;
            GameManager.UpdatedCharacter -= SkipSpacing;
            _traceInput.OnAllGeometryFinish -= OnCharacterFinished;
        }

        public void AddEvent()
        {
            // Does nothing if the handlers are already attached.
            if (_isInstantiated)
                return;

            Start();
        }
        
        public void SkipSpacing()
        {
            // Each UpdatedCharacter raise moves this letter's index up by one, so it answers a
            // later ChangingCharacter value.
            ActiveCharacterIndex++;
        }
    }
}
