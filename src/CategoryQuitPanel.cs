/*
 * Pause dialog over a category game. Start swaps the effect sound and wires the buttons. Continue
 * restores music, restarts a "Video"-tagged player, resets time, resumes CategoryDetailController
 * and destroys the dialog. Quit restores time and audio, then unloads the detail scene after a
 * short wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CategoryQuitPanel : MonoBehaviour
{
    public Button QuitButton;
    public Button ContinueButton;


    private CategoryDetailController gameManager;

    private void Awake()
    {
        // Found in Awake so both button handlers can use it; Continue checks for null before
        // calling.
        gameManager = FindObjectOfType<CategoryDetailController>();

    }

    void Start()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KIEN_TRI_HOC);

        ContinueButton.onClick.AddListener(() =>
        {
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxAndMusic();
            if (GameObject.FindGameObjectWithTag("Video") != null)
            {
                // Expects the VideoPlayer on the first child of the tagged object.
                GameObject.FindGameObjectWithTag("Video").transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().Play();
            }

            Time.timeScale = 1;
            if (gameManager)
            {
                gameManager.OnStepResume();
            }
            Destroy(gameObject);
        });
        QuitButton.onClick.AddListener(() =>
        {
	        SoundManager.instance.StopfxSource();
            StartCoroutine(DelayTime());
        });
    }
    public IEnumerator DelayTime()
    {
        // Time is restored first, because WaitForSeconds uses scaled time and would never end at
        // timeScale 0.
        Time.timeScale = 1;
        AudioListener.volume = 1.0f;
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        yield return new WaitForSeconds(0.1f);
        gameManager.UnloadCategoryDetail();
    }
}
