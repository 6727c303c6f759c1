/*
 * Shows the countdown for LiveClassController.idLivePlaying while more than 1 and at most 600
 * seconds remain. For example, 125 is displayed, but 0.5, 700 or a missing key hides the parent
 * and calls OnClickLiveClass(false).
 */
using UnityEngine;

public class TimeLiveClass : MonoBehaviour
{
    private LiveClassController liveClassController;

    void Start()
    {
        liveClassController = GetComponentInParent<LiveClassController>();
    }
    
    private void Update()
    {
        if (LiveClassController.secondsCountDownLiveClass.ContainsKey(LiveClassController.idLivePlaying) 
            && LiveClassController.secondsCountDownLiveClass[LiveClassController.idLivePlaying] > 1f && LiveClassController.secondsCountDownLiveClass[LiveClassController.idLivePlaying]<=600f)
        {
            gameObject.GetComponent<UnityEngine.UI.Text>().text =  AgeCalculator.DisplayTime(LiveClassController.secondsCountDownLiveClass[LiveClassController.idLivePlaying]);
        }
        else
        {
            // Hiding the parent also deactivates this object, so Update stops and the call below
            // runs once each time the window closes while the object is active.
            transform.parent.gameObject.SetActive(false);
            liveClassController.OnClickLiveClass(false);
        }
    }

   
}
