// Stand-in for the Unity UI Extensions plug-in: HorizontalScrollSnap (only what the game's scripts call).
// The pages are the children of the ScrollRect's content; changing page fires the selection events. No layout or motion.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable] public class SelectionChangeStartEvent : UnityEvent { }
        [Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }
        [Serializable] public class SelectionChangeEndEvent : UnityEvent<int> { }

        /// <summary>The number of pages (children of the content).</summary>
        [NonSerialized] public int _screens = 1;
        /// <summary>True while a pointer is held on the carousel.</summary>
        [NonSerialized] public bool _pointerDown;
        /// <summary>The ScrollRect on this object (added if missing, as the plug-in requires one).</summary>
        [NonSerialized] public ScrollRect _scroll_rect;

        public int StartingScreen;
        public SelectionChangeStartEvent OnSelectionChangeStartEvent = new SelectionChangeStartEvent();
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        public SelectionChangeEndEvent OnSelectionChangeEndEvent = new SelectionChangeEndEvent();

        [NonSerialized] private int _currentPage;

        /// <summary>Zero-based index of the page shown.</summary>
        public int CurrentPage { get { return _currentPage; } }

        void Awake()
        {
            _scroll_rect = GetComponent<ScrollRect>();
            if (_scroll_rect == null) _scroll_rect = gameObject.AddComponent<ScrollRect>();
            CountScreens();
            _currentPage = Mathf.Clamp(StartingScreen, 0, _screens - 1);
        }

        void Start()
        {
            CountScreens();
        }

        void CountScreens()
        {
            RectTransform content = _scroll_rect != null ? _scroll_rect.content : null;
            _screens = content != null && content.childCount > 0 ? content.childCount : 1;
        }

        public void NextScreen()
        {
            CountScreens();
            if (_currentPage < _screens - 1) ChangePage(_currentPage + 1);
        }

        public void PreviousScreen()
        {
            if (_currentPage > 0) ChangePage(_currentPage - 1);
        }

        /// <summary>Goes to the page (clamped to the pages there are) and fires the selection events.</summary>
        public void ChangePage(int page)
        {
            CountScreens();
            page = Mathf.Clamp(page, 0, _screens - 1);
            OnSelectionChangeStartEvent.Invoke();
            _currentPage = page;
            OnSelectionPageChangedEvent.Invoke(page);
            OnSelectionChangeEndEvent.Invoke(page);
        }

        public void OnPointerDown(PointerEventData eventData) { _pointerDown = true; }

        public void OnPointerUp(PointerEventData eventData) { _pointerDown = false; }
    }
}
