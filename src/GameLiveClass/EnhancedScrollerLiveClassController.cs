using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GameLiveClass
{ 
    /// <summary>
    /// Feeds an EnhancedScroller from an InfolLiveClass array. Next and Previous entries become
    /// paging buttons, and all other entries become class cards.
    /// </summary>
    public class EnhancedScrollerLiveClassController : MonoBehaviour, IEnhancedScrollerDelegate
    {
        private InfolLiveClass[] _data;

        public EnhancedScroller      scroller;
        public EnhancedScrollerCellView cellViewPrefab;
        public EnhancedScrollerCellView cellViewPrevious;
        public EnhancedScrollerCellView cellViewNext;
        UnityAction<int, Sprite> actionCallback;
        UnityAction<int> actionNextAndPreviousCallback;
        private void Start()
        {
            // Once the delegate is set, the scroller asks this object for cell counts, views and
            // sizes.
            scroller.Delegate = this;
        }

        /// <summary>
        /// Replaces the data and both callbacks, then reloads so the visible cells are rebuilt from
        /// the new array.
        /// </summary>
        public void InitDatas(InfolLiveClass[] _data,UnityAction<int,Sprite> callbackClickItem,UnityAction<int> callbackClickNextOrPrevious)
        {
            this.actionCallback = callbackClickItem;
            this.actionNextAndPreviousCallback = callbackClickNextOrPrevious;
            this._data = _data;
            scroller.ReloadData();
        }

        #region EnhancedScroller Handlers

        /// <summary>
        /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the data size</param>
        /// <returns>The number of cells</returns>
        public int     GetNumberOfCells(EnhancedScroller scroller)
        {
            // Before InitDatas runs, the list counts as empty instead of failing on a null array.
            if (_data != null)
            {
                return _data.Length;
            }
            else
                return 0;
        }
        public EnhancedScrollerCellView GetCellView(
             EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            CellLiveClassView cellView;
            // The type of each entry picks the prefab, and each view comes from the scroller's
            // pool of that prefab.
            if (_data[dataIndex] is NextLiveClassInfo)
            {

                // Next passes code 0 and Previous passes code 1 to the shared paging callback. A
                // recycled view is renamed each time it is used.
                cellView = scroller.GetCellView(cellViewNext) as NextAndPreviousLiveClassItem;
                if (cellView as NextAndPreviousLiveClassItem)
                {
                    cellView.gameObject.name = "btnNextPage";
                    (cellView as NextAndPreviousLiveClassItem).SetData(0, actionNextAndPreviousCallback);
                }
            }
            else if (_data[dataIndex] is PreviousLiveClassInfo)
            {
                cellView = scroller.GetCellView(cellViewPrevious) as NextAndPreviousLiveClassItem;
                if (cellView as NextAndPreviousLiveClassItem)
                {
                    cellView.gameObject.name = "btnPrevious";

                    (cellView as NextAndPreviousLiveClassItem).SetData(1, actionNextAndPreviousCallback);
                }
            }
            else
            {
                // A card's click reports the class id and its cover sprite through actionCallback.
                cellView = scroller.GetCellView(cellViewPrefab) as ItemTopicLiveClassUser;
                cellView.gameObject.name = "Cell " + dataIndex.ToString();

                cellView.SetData(_data[dataIndex], actionCallback);
            }
            return cellView;
        }

        /// <summary>
        /// This tells the scroller what the size of a given cell will be. Cells can be any size and do
        /// not have to be uniform. For vertical scrollers the cell size will be the height. For horizontal
        /// scrollers the cell size will be the width.
        /// </summary>
        /// <param name="scroller">The scroller requesting the cell size</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <returns>The size of the cell</returns>
        public float   GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
  
            // Sizes must match the type chosen in GetCellView: 279 for paging buttons and 800 for
            // cards, measured along the scroll axis.
            if (_data[dataIndex] is PreviousLiveClassInfo)
            {
                return 279;
            }
            else if (_data[dataIndex] is NextLiveClassInfo)
            {
                return 279;
            } 
            else
                return 800;
        }

        #endregion


    }



}
