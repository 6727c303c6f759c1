/*
 * Saves paint progress to savePath, then loads previousSceneName, so the save happens before the
 * scene is replaced.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using unitycoder_MobilePaint;

public class ExitButton : MonoBehaviour
{
    public string savePath;
    public string previousSceneName;
    public void Exit()
    {
        PaintManager.mobilePaint.SaveProgress(savePath);
        SceneManager.LoadScene(previousSceneName);
    }
}
