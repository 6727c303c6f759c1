/*
 * Opens a game by id through APIRequest.ApiGetGameInfo. The id comes either from a caller, sent
 * with the stored user and lesson ids, or from the text typed into inputIdGame. Both requests
 * share one callback, which on failure writes an error to ErrorIdGame and hides Loadding. Pressing
 * Escape forwards to the home pause handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject Loadding;
    public InputField inputIdGame;
    public Text ErrorIdGame;

    public GameObject[] ListGame;

    public Button btnPause;

    private List<StepInfo> listStepInfo;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HomeManager.instance.OnClickPauseGame();
        }
    }

    public void OpenGame(int idGame)
    {
        // Falls back to -1 when no user id has been stored, and the id is sent as text.
        int userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        Loadding.SetActive(true);

        StartCoroutine(APIRequest.instance.ApiGetGameInfo(idGame, userId.ToString(),
            DataManager.Instance.jalnenixKeyInt.idLesson.ToString(), CallbackApiGetGameInfo));
        
       
    }

    public void OpenGame()
    {
        
        if(inputIdGame.text.ToString() != "")
        {
            ErrorIdGame.text = "";
            // int.Parse throws FormatException for non-numeric text such as "12a"; the check above
            // only catches empty input.
            int idGame = int.Parse(inputIdGame.text.ToString());

            StartCoroutine(APIRequest.instance.ApiGetGameInfo(idGame, "", "", CallbackApiGetGameInfo));

        }
        else
        {
            ErrorIdGame.text = "Vui lòng nhập Id Game";
        }
    }

    public void CallbackApiGetGameInfo(bool isDone, int exerciseid , string url)
    {
        
        if (!isDone)
        {
            ErrorIdGame.text = "Loi~ API";
            Loadding.SetActive(false);
        }
       
    }

}
