/*
 * Registers itself as the static instance on Awake and, on each frame, loads the scene named
 * GamePlay when Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestGame : MonoBehaviour
{
    public static TestGame instance;

    public InputField inputFieldIdGame;
    public Button btnPlayGame;

    public GameObject Panel;

    void Awake()
    {
        // With several copies in a scene, the last one to wake overwrites the field.
        instance = this;
    }
    public void OpenGamee()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("GamePlay");
        }

    }
}
