/*
 * Keeps one controller alive across scene loads: the first instance persists, any later copy
 * destroys itself, and its methods asynchronously load either the game scene or the categories
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class SmGameCtrl : MonoBehaviour
{
    public static SmGameCtrl _instance;
   public void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
   public void StartGame()
    {
       
               SceneManager.LoadSceneAsync("SupperMarketGame");
            
            
    }

      
         
   public void OnEndGameEnd()
   {
           SceneManager.LoadSceneAsync("Categories");

          
   }
}
