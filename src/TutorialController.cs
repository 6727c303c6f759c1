/*
 * Runs a two-step idle tutorial. After ShowTutorialTime seconds without a click it shows the start
 * hand guide; the first click hides the guide and restarts the timer. After another idle period it
 * shows the LeftInput highlight and goUIHand until the next click.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    public bool IsTutorialDisplaying { get; set; }
    public float ShowTutorialTime = 3;
    public Image LeftInput;

    public GameObject goUIHand; //swap hand
    public HandGuideBehaviour HandGuideBehaviour; //hand on start

    
    bool _isStarted; //started to show hand?
    bool _isMoved; //move or not?

    float _showTutorialCountdown; //timing
    // Start is called before the first frame update
    void Start()
    {
        IsTutorialDisplaying = true;
    }

    // Update is called once per frame
    void Update()
    {
        // This second phase is checked before the first, so the click that ends the first phase is
        // not also counted as the move.
        if (!_isMoved && _isStarted)
        {
            _showTutorialCountdown += Time.deltaTime;
            if (_showTutorialCountdown >= ShowTutorialTime)
            {
                // Called every frame once the time has passed; it sets the LeftInput alpha to 0.3
                // and IsTutorialDisplaying to true.
                ShowTutorialPanel(true);
            }
            if (Input.GetMouseButtonDown(0))
            {
                _isMoved = true;
                ShowTutorialPanel(false);
            }
        }
        if (!_isStarted)
        {
            _showTutorialCountdown += Time.deltaTime;
            if (_showTutorialCountdown >= ShowTutorialTime)
            {
                HandGuideBehaviour.ShowTutorial(true);
            }
            if (Input.GetMouseButtonDown(0))
            {
                _isStarted = true;
                HandGuideBehaviour.ShowTutorial(false);
                _showTutorialCountdown = 0;
            }
        }
    }

    public void ShowTutorialHand(bool isShow) { 
        goUIHand.SetActive(isShow);
    }

    private void ShowTutorialPanel(bool value)
    {
        LeftInput.color = new Color(LeftInput.color.r, LeftInput.color.g, LeftInput.color.b, value ? .3f : 0);

        IsTutorialDisplaying = value;
        goUIHand.SetActive(value);
    }
}
