/*
 * Waits one second after start, then loads the scene named Game additively; the completion handler
 * is attached but does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ReplayGamesController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DelayTime());
    }

    private IEnumerator DelayTime()
    {
        yield return new WaitForSeconds(1f);
        // Additive mode keeps the current scene loaded alongside Game.
        var asyncLoad = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
        asyncLoad.completed += LoadSceneCompleted;
    }

    private void LoadSceneCompleted(AsyncOperation asyncOperation)
    {

    }
}
