/*
 * Provides a single modal dialog with an OK panel, a Yes/No panel and a shared background.
 * Instance finds an existing PopupManager, or instantiates the "PopupManager" resource under the
 * object tagged PopupRoot. PopUpDialog fills in the labels, shows the chosen panel and stores the
 * callbacks, and DismissDialog hides everything and runs one of those callbacks. Once the
 * application is quitting, Instance stops creating objects and may return null.
 */
using UnityEngine;
using TMPro;

public class PopupManager : MonoBehaviour
{

    public delegate void dialogAnswer();

    public enum DialogType
    {
        OkDialog,
        YesNoDialog
    };
    public GameObject okDialogObject;
    public TMP_Text okLabel;
    public GameObject yesNoDialogObject;
    public TMP_Text yesLabel;
    public TMP_Text noLabel;
    public TMP_Text[] dialogText;
    public TMP_Text[] dialogTitle;
    public GameObject background;

    public dialogAnswer okAnswer;
    public dialogAnswer noAnswer;
    private static PopupManager _instance;
    public static bool showingDialog;
    public static bool isShuttingDown = false;
    public GameObject FailImg;
    public GameObject TrueImg;

    /// <summary>
    /// Lazy lookup. A destroyed instance compares equal to null in Unity, so the next access
    /// searches or instantiates again.
    /// </summary>
    public static PopupManager Instance
    {
        get
        {
            if (_instance == null && !isShuttingDown)
            {
                _instance = FindObjectOfType<PopupManager>();

                if (!_instance)
                {
                    GameObject popupInstance = Instantiate(Resources.Load("PopupManager"), GameObject.FindGameObjectWithTag("PopupRoot").transform) as GameObject;
                    popupInstance.name = "PopupManager";
                    _instance = popupInstance.GetComponent<PopupManager>();
                }
            }
            return _instance;
        }
    }

    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    /// <summary>
    /// Keeps the first instance as the shared one and destroys any duplicates.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
            _instance = this;
        else if (this != _instance)
            Destroy(gameObject);
    }

    /// <summary>
    /// A given parent is kept for the background on later calls that pass none. ImgDialog matters
    /// only for OkDialog; any value other than "Fail" or "True" leaves both images as they were.
    /// </summary>
    public static void PopUpDialog(string _title, string _text, string _okText = "OK", string _yesText = "Yes", string _noText = "No",
        DialogType _desiredDialog = DialogType.OkDialog, Transform parent = null, dialogAnswer _dialogAnswer = null, dialogAnswer _dialogNegativeAnswer = null, string ImgDialog = null)
    {
        if (parent)
        {
            Instance.background.transform.SetParent(parent);
        }
        // Moving the background to the last sibling places it after the other children of its
        // parent.
        Instance.background.transform.SetAsLastSibling();
        Instance.background.SetActive(true);
        switch (_desiredDialog)
        {
            case DialogType.OkDialog:
                Instance.okLabel.text = _okText;
                Instance.okDialogObject.SetActive(true);
                Instance.yesNoDialogObject.SetActive(false);
                if (ImgDialog == "Fail")
                {
                    Instance.FailImg.SetActive(true);
                    Instance.TrueImg.SetActive(false);
                } else if (ImgDialog == "True")
                {
                    Instance.TrueImg.SetActive(true);
                    Instance.FailImg.SetActive(false);
                }
                break;
            case DialogType.YesNoDialog:
                Instance.yesLabel.text = _yesText;
                Instance.noLabel.text = _noText;
                Instance.okDialogObject.SetActive(false);
                Instance.yesNoDialogObject.SetActive(true);
                break;
        }
        // Every label in the array receives the same text, so both panels' labels stay in step.
        foreach (TMP_Text _dialog in Instance.dialogText)
        {
            _dialog.text = _text;
        }
        foreach (TMP_Text _titleText in Instance.dialogTitle)
        {
            _titleText.text = _title;
        }

        // Both callbacks are replaced on every call, so passing null clears a callback left over
        // from an earlier dialog.
        Instance.okAnswer = _dialogAnswer;
        Instance.noAnswer = _dialogNegativeAnswer;

    }

    public void DismissDialog(bool _answer)
    {
        // Hiding happens before the callback, so a callback that opens a new dialog keeps it shown.
        okDialogObject.SetActive(false);
        yesNoDialogObject.SetActive(false);
        background.SetActive(false);

        if (_answer)
        {
            okAnswer?.Invoke();
        } else
        {
            // A negative answer with no noAnswer callback destroys the whole manager object; the
            // next call to Instance will find it again or recreate it.
            if (Instance.noAnswer == null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                noAnswer?.Invoke();
            }
        }
    }
    /// <summary>
    /// Hides the dialog without running or clearing the stored callbacks.
    /// </summary>
    public static void HideAll()
    {
        Instance.okDialogObject.SetActive(false);
        Instance.yesNoDialogObject.SetActive(false);
        Instance.background.SetActive(false);
    }
    
}
