/*
 * A live-class cell that stores a next-or-previous code in SetData and hands it back to the stored
 * callback when its button is clicked.
 */
using UnityEngine;
using UnityEngine.Events;

public class NextAndPreviousLiveClassItem : CellLiveClassView
{
    private UnityAction<int> callBackClicked;

    private int typeClick;

    public int TypeClick
    {
        private get { return typeClick; }
        set { typeClick = value; }
    }

    public override void SetData(int nextOrPrevious, UnityAction<int> actionCallback)
    {
        this.TypeClick = nextOrPrevious;
        callBackClicked = actionCallback;
    }

    public void OnBtnClicked()
    {
        Debug.Log("Type Click: " + this.TypeClick);
        // Does nothing if no callback was set.
        callBackClicked?.Invoke(TypeClick);
    }
}
