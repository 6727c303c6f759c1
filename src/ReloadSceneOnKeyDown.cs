/*
 * Reloads the active scene by its build index whenever the configured key is pressed, once per
 * press rather than while held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadSceneOnKeyDown : MonoBehaviour
{
    public KeyCode reloadKey = KeyCode.R; // Change this to your preferred key

    void Update()
    {
        if (Input.GetKeyDown(reloadKey))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
