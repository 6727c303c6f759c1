/*
 * Runs a three-digit check panel. OnEnable picks three random digits, shows each one as a
 * localized word, and wires the keypad children and the back button to UserInput, Delete, Oke and
 * a closing animation. UserInput fills listANS and submits on the third digit, and Oke compares
 * listANS with listDA position by position. A match either marks the gate as passed and shows a
 * popup (indexChild 10) or stores indexChild and loads the account scene. A mismatch or a short
 * entry closes the panel. listDA and listANS are the shared state and are rebuilt on each enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class PanelBoMe : MonoBehaviour
{

    /// <summary>
    /// Slots that display the entered digits. UserInput and Delete index NUM[0] to NUM[2], so the
    /// list needs at least three entries.
    /// </summary>
    public List<Text> NUM = new List<Text>();
    /// <summary>
    /// Holds the expected digits in display order. listANS below holds the digits entered so far,
    /// at most three.
    /// </summary>
    private List<int> listDA = new List<int>();
    private List<int> listANS = new List<int>();

    public Text TextNum_1;
    public Text TextNum_2;
    public Text TextNum_3;

    public GameObject Input;
    public Button btnBack;
    /// <summary>
    /// Chooses what a correct answer does. With 10, Oke takes the popup path, and the back button
    /// also sets the gate flags. With 0, channelMHBLFromAnother is additionally reset. Any value
    /// other than 10 is stored as idInfoParent before the scene load.
    /// </summary>
    public int indexChild = 0;

    // Use this for initialization
    void OnEnable()
    {
        SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA);
        // Grows the first child to full scale over 0.3 s. The back button, wrong answers and short
        // answers shrink the same child back to zero before the panel is destroyed.
        transform.GetChild(0).DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.InQuad).OnComplete(() =>
        {
        });

        foreach (var _txt in NUM)
        {
            _txt.text = "  ";
        }
        listDA = new List<int>();
        listANS = new List<int>();
        // Random.Range with int bounds excludes the maximum, so each digit is 0 to 9 and
        // ChangeNumToText always finds a matching case. For example, digits 4, 0, 7 are shown as
        // three words and are answered by pressing 4, 0, 7.
        var numA = Random.Range(0, 10);
        listDA.Add(numA);
        TextNum_1.text = ChangeNumToText(numA);
        var numB = Random.Range(0, 10);
        listDA.Add(numB);
        TextNum_2.text = ChangeNumToText(numB);
        var numC = Random.Range(0, 10);
        listDA.Add(numC);
        TextNum_3.text = ChangeNumToText(numC);
        // Buttons are matched by child name. "0" to "9" enter digits, "Delete" removes the last
        // digit and "OK" submits; children with other names get no listener.
        foreach (Transform child in Input.transform)
        {
            if (child.name == "1")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(1);
                });
            }
            if (child.name == "2")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(2);
                });
            }
            if (child.name == "3")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(3);
                });
            }
            if (child.name == "4")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(4);
                });
            }
            if (child.name == "5")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(5);
                });
            }
            if (child.name == "6")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(6);
                });
            }
            if (child.name == "7")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(7);
                });
            }
            if (child.name == "8")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(8);
                });
            }
            if (child.name == "9")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(9);
                });
            }
            if (child.name == "0")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UserInput(0);
                });
            }
            if (child.name == "Delete")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Delete();
                });
            }
            if (child.name == "OK")
            {
                child.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Oke();
                });
            }
        }

        btnBack.onClick.AddListener(() =>
        {
            SoundManager.instance.musicSource.clip = null;
            SoundManager.instance.StopfxSource();
            transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).OnComplete(() =>
            {
                // On back with indexChild 10, the gate is recorded as not done and closed. The
                // success path in Oke instead clears checkParentGate.
                if (indexChild == 10)
                {
                    DataManager.Instance.jalnenixKeyBool.checkParentGate = true;
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
                    DataManager.Instance.jalnenixKeyBool.checkParentGateClose = true;
                }
                Destroy(gameObject);
            });
        });
    }

    void UserInput(int _num)
    {
        // Presses after the third digit are ignored. All slots are blanked and then rewritten from
        // listANS each time, so slots past the current entry stay blank.
        if (listANS.Count < 3)
        {
            listANS.Add(_num);
            foreach (var text in NUM)
            {
                text.text = "  ";
            }
            for (int i = 0; i < listANS.Count; i++)
            {
                NUM[i].text = listANS[i] + "";
            }
            // The third digit submits automatically. Pressing OK earlier reaches Oke with fewer
            // than three digits, which closes the panel as a short entry.
            if (listANS.Count == 3)
            {
                Oke();
            }

        }

    }

    void Delete()
    {
        // Delete does nothing on empty input. Otherwise it removes the last digit and redraws the
        // slots from the digits that remain.
        if (listANS.Count > 0)
        {
            listANS.RemoveAt(listANS.Count - 1);
            if (listANS.Count == 0)
            {
                foreach (var text in NUM)
                {
                    text.text = "  ";
                }
            }
            else
            {
                foreach (var text in NUM)
                {
                    text.text = "";
                }
                for (int i = 0; i < listANS.Count; i++)
                {
                    NUM[i].text = listANS[i] + "";
                }
            }

        }
    }

    void Oke()
    {
        // The counts differ only when fewer than three digits were entered, because UserInput caps
        // listANS at three. That case closes the panel the same way a wrong answer does.
        if (listANS.Count == listDA.Count)
        {
            // Digits must match in position: entering 4, 7, 0 against 4, 0, 7 fails.
            if (listANS[0] == listDA[0] && listANS[1] == listDA[1] && listANS[2] == listDA[2])
            {

                if (indexChild == 10)
                {
                    // For indexChild 10: stores DataInfo.YES under keyShowLimitLession, clears
                    // checkParentGate, marks the gate closed, and shows the full popup before
                    // destroying the panel.
                    PlayerPrefs.SetString(DataManager.Instance.jalnenixKeyString.keyShowLimitLession, DataInfo.YES);
                    DataManager.Instance.jalnenixKeyBool.checkParentGate = false;
                    DataManager.Instance.jalnenixKeyBool.checkParentGateDone = false;
                    DataManager.Instance.jalnenixKeyBool.checkParentGateClose = true;
                    HomeManager.instance.ShowPopUpFull();
                    Destroy(gameObject);
                }
                else
                {
                    Debug.Log("Doneeeeeeeeeeeeeeee: " + indexChild);
                    Debug.Log(indexChild);
                    DataManager.Instance.jalnenixKeyInt.idInfoParent = indexChild;
                    if (indexChild == 0)
                    {
                        DataManager.Instance.jalnenixState.channelMHBLFromAnother = CHANNEL_TO_MHBL_FROM_SCENE.NONE;
                    }
                    // Zero scale hides the panel at once but keeps the object alive, so
                    // DelayGoSceneAccount can still run. A waiting indicator is shown on canvas2
                    // during the 0.5 s delay before the scene load.
                    transform.localScale = Vector3.zero;
                    WaitingCycle.WaitingForResponse(HomeManager.instance.canvas2.transform);
                    StartCoroutine(DelayGoSceneAccount());
                }


            }
            else
            {
                Debug.Log("Falseeeeeeeeeeeeeeeee");
                transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            }

        }
        else
        {
            Debug.Log("Nhap Thieu");
            transform.GetChild(0).DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }

    }

    System.Collections.IEnumerator DelayGoSceneAccount()
    {
        yield return new WaitForSeconds(0.5f);
        Define.loadScene(Define.SCENE_HOME_ACCOUNT);
    }

    /// <summary>
    /// Maps a digit to its localized word through Lean Localization keys. Any number outside 0 to 9
    /// returns an empty string.
    /// </summary>
    private string ChangeNumToText(int num)
    {
        var result = "";
        switch (num)
        {
            case 0:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/zero");
                break;
            case 1:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/one");
                break;
            case 2:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/two");
                break;
            case 3:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/three");
                break;
            case 4:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/four");
                break;
            case 5:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/five");
                break;
            case 6:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/six");
                break;
            case 7:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/seven");
                break;
            case 8:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/eight");
                break;
            case 9:
                result = Lean.Localization.LeanLocalization.GetTranslationText("number/nine");
                break;
        }
        return result;
    }

    void OnDestroy()
    {

    }
}
