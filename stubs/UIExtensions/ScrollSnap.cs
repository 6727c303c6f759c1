// Stand-in for the Unity UI Extensions plug-in: ScrollSnap (only what the game's scripts call).
// The pages are the children of the ScrollRect's content on this object. No layout or motion.
using System;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        [NonSerialized] private int _currentPage;

        int PageCount()
        {
            ScrollRect scroll = GetComponent<ScrollRect>();
            RectTransform content = scroll != null ? scroll.content : null;
            return content != null && content.childCount > 0 ? content.childCount : 1;
        }

        public void NextScreen()
        {
            if (_currentPage < PageCount() - 1) ChangePage(_currentPage + 1);
        }

        public void PreviousScreen()
        {
            if (_currentPage > 0) ChangePage(_currentPage - 1);
        }

        public void ChangePage(int page)
        {
            _currentPage = Mathf.Clamp(page, 0, PageCount() - 1);
        }
    }
}
