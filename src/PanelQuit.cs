/*
 * Pause menu during a game: Awake finds the game's status manager, and Start plays a sound and
 * wires three buttons. Continue resumes sound, any tagged video, time and the paused state, then
 * destroys the menu. Restart logs a retry and reloads the game scene. Quit marks the game as quit,
 * notifies the manager and runs DelayTime. DelayTime restores time and volume, may send a timing
 * log, records whether the game scene was being left, and after 0.1 s loads the home or math
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelQuit : MonoBehaviour
{
    private StatusManagerWhilePlayingGame gameManager;

    public Button btnQuit;
    public Button btnRestart;
    public Button btnContinue;


    void Awake()
    {
        // This is null when no StatusManagerWhilePlayingGame exists in the scene, which is why
        // each use checks it first.
        gameManager = FindObjectOfType<StatusManagerWhilePlayingGame>();
    }

    void Start()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KIEN_TRI_HOC);

        btnContinue.onClick.AddListener(() =>
        {
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxAndMusic();

            if (GameObject.FindGameObjectWithTag("Video"))
            {
                // Expects the tagged object's first child to carry a VideoPlayer.
                GameObject.FindGameObjectWithTag("Video").transform.GetChild(0).GetComponent<UnityEngine.Video.VideoPlayer>().Play();
            }
            // Normal time is restored before OnUnPause is posted and the manager resumes.
            Time.timeScale = 1;
            if (EventDispatcher.Instance)
            {
                this.PostEvent(EventID.OnUnPause);
            }
            if (gameManager)
            {
                gameManager.OnStepResume();
            }

            Destroy(gameObject);
        });

        btnQuit.onClick.AddListener(() =>
        {
            SoundManager.instance.StopfxSource();

            // Clears Unity's asset bundle cache before leaving.
            Caching.ClearCache();
            // The coroutine runs on this object, so the Quit handler leaves the menu alive;
            // destroying it would stop the coroutine before the scene loads.
            StartCoroutine(DelayTime());

            DataManager.Instance.jalnenixState.stateGame = STATE_GAME.QUIT;
            if (gameManager)
            {
                gameManager.OnUserQuitPart();
            }
        });

        btnRestart.onClick.AddListener(() =>
        {
            SoundManager.instance.StopfxSource();
            Caching.ClearCache();
            UsingFirebaseAnalytic.instance.PartRetry(DataManager.Instance.jalnenixKeyString.part_Code);
            // timeScale persists across scene loads, so it is reset before the game scene reloads.
            Time.timeScale = 1;
            Define.loadScene(Define.SCENE_GAME);
            Destroy(gameObject);
        });
    }

    IEnumerator DelayTime()
    {
        // WaitForSeconds uses scaled time, so timeScale must be 1 first; at 0 the 0.1 s wait would
        // never finish.
        Time.timeScale = 1;
        AudioListener.volume = 1;

        if (DataManager.Instance.jalnenixKeyInt.idUnit == 48)
        {
            DataManager.Instance.jalnenixDate.timeEndStep = System.DateTime.Now;
            // Elapsed time from the step's start until now, e.g. 12.5 s, which is sent as "12.5".
            System.TimeSpan ts = DataManager.Instance.jalnenixDate.timeEndStep - DataManager.Instance.jalnenixDate.timeStartStep;
            double delta = ts.TotalSeconds;
            Debug.Log("Second" + delta);
            StartCoroutine(APIRequest.instance.ApiSaveLogReport(DataManager.Instance.jalnenixKeyProfile.userId,
                DataManager.Instance.jalnenixKeyProfile.deviceId,
                DataManager.Instance.jalnenixKeyInt.idLesson.ToString(),
                DataManager.Instance.getIdPart().ToString(),
                DataManager.Instance.jalnenixKeyInt.idStep.ToString(),
                delta.ToString(),
                "14"
            ));
        }

        var scene = Define.getNameScene();
        // Read before any scene loads, so the flag reflects the scene being left.
        DataManager.Instance.jalnenixKeyBool.isFromSceneGame = scene.Equals(Define.SCENE_GAME);

        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        yield return new  WaitForSeconds(0.1f);

        // The two checks are independent, and each one that is true loads its scene.
        if (Define.isBabilaEnglish())
        {
            Define.loadScene(Define.SCENE_HOME);
        }

        if (Define.isBabilaMath())
        {
            Define.loadScene(Define.SCENE_MATH);
        }
    }
}
