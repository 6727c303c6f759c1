/*
 * Shows the gameplay panel at start, then either starts its first step at once or first shows the
 * guide and leaves StartFirstStep to be called later.
 */
using UnityEngine;

public class GameISpeakManager : MonoBehaviour
{
    public GameObject guide;
    public GameObject gameplay;
    public bool isShowGuide = false;
    // Start is called before the first frame update
    void Start()
    {
        if(isShowGuide)
        {
            guide.SetActive(true);
            StartGameplayPanel();
        }
        else
        {
            StartGameplayPanel();
            StartFirstStep();
        }    
    }
    public void StartGameplayPanel()
    {
        gameplay.SetActive(true);
        gameplay.GetComponent<GameSpeechController>().StartGame();
    }    
    public void StartFirstStep()
    {
        gameplay.GetComponent<GameSpeechController>().StartAStep();
        guide.SetActive(false);
        // After Destroy the guide cannot be shown again in this scene.
        Destroy(guide);
    }    
}
