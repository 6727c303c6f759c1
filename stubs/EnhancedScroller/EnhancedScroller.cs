// Stand-in for the EnhancedScroller plug-in: EnhancedScroller, EnhancedScrollerCellView and IEnhancedScrollerDelegate
// (only what the game's scripts call). Compiled into src (src holds the plug-in's delegate types). No layout or
// scrolling: ReloadData asks the delegate for every cell and parents the views under the ScrollRect's content.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>What a scroller asks of its data source.</summary>
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);

        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary>Base of a cell's view; the scroller sets its indices and reuses it after a reload.</summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;
        [NonSerialized] public int cellIndex;
        [NonSerialized] public int dataIndex;
        [NonSerialized] public bool active;

        public virtual void RefreshCellView() { }
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
        public CellViewWillRecycleDelegate cellViewWillRecycle;

        private IEnhancedScrollerDelegate _delegate;
        private bool _reloadPending;
        private float _pendingFactor;
        private readonly List<EnhancedScrollerCellView> _activeViews = new List<EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> _recycledViews = new List<EnhancedScrollerCellView>();
        // The prefab each view was made from, so GetCellView reuses only a copy of the asked prefab.
        private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> _prefabOf =
            new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();

        /// <summary>The data source. A reload asked for before it was set runs when it is set.</summary>
        public IEnhancedScrollerDelegate Delegate
        {
            get { return _delegate; }
            set
            {
                _delegate = value;
                if (_delegate != null && _reloadPending) ReloadData(_pendingFactor);
            }
        }

        /// <summary>The parent of the cell views: the ScrollRect's content, else this object.</summary>
        Transform Container
        {
            get
            {
                ScrollRect scrollRect = GetComponent<ScrollRect>();
                if (scrollRect != null && scrollRect.content != null) return scrollRect.content;
                return transform;
            }
        }

        /// <summary>Recycles the views shown, then asks the delegate for the number of cells and a view for each.</summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            if (_delegate == null)
            {
                _reloadPending = true;
                _pendingFactor = scrollPositionFactor;
                return;
            }
            _reloadPending = false;

            foreach (EnhancedScrollerCellView view in _activeViews.ToArray())
            {
                if (view == null) continue;
                if (cellViewWillRecycle != null) cellViewWillRecycle(view);
                view.active = false;
                view.gameObject.SetActive(false);
                if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
                _recycledViews.Add(view);
            }
            _activeViews.Clear();

            int count = _delegate.GetNumberOfCells(this);
            Transform container = Container;
            for (int i = 0; i < count; i++)
            {
                EnhancedScrollerCellView view = _delegate.GetCellView(this, i, i);
                if (view == null) continue;
                view.transform.SetParent(container, false);
                view.dataIndex = i;
                view.cellIndex = i;
                view.active = true;
                _activeViews.Add(view);
                if (cellViewVisibilityChanged != null) cellViewVisibilityChanged(view);
            }
        }

        /// <summary>A recycled copy of the prefab if there is one, else a new copy, active and under the container.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView view = null;
            for (int i = 0; i < _recycledViews.Count; i++)
            {
                EnhancedScrollerCellView candidate = _recycledViews[i];
                EnhancedScrollerCellView from;
                if (candidate != null && _prefabOf.TryGetValue(candidate, out from) && from == cellPrefab)
                {
                    view = candidate;
                    _recycledViews.RemoveAt(i);
                    break;
                }
            }
            if (view == null)
            {
                view = Instantiate(cellPrefab);
                _prefabOf[view] = cellPrefab;
            }
            view.transform.SetParent(Container, false);
            view.gameObject.SetActive(true);
            return view;
        }
    }
}
