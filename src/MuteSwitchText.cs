/*
 * Listens to a MuteSwitchDetector and writes its initial label text, followed by the new mute
 * state, into this Text.
 */
using UnityEngine.UI;
using UnityEngine;

public class MuteSwitchText : MonoBehaviour
{
    private Text textUI;
    private string initialText;

    public MuteSwitchDetector detector;

    void Start()
    {
        textUI = GetComponent<Text>();
        initialText = textUI.text;
        textUI.gameObject.SetActive(false);
        detector.onMuteSwitchChanged.AddListener(OnMuteSwitchChanged);
    }

    private void OnMuteSwitchChanged(bool newState)
    {
        DisplayMuteSwitchState(newState);
    }

    private void DisplayMuteSwitchState(bool state)
    {
        // A bool concatenates as "True" or "False", so a label "Muted: " becomes "Muted: True".
        textUI.text = initialText + state;
    }
}
