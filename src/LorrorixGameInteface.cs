using UnityEngine;

/// <summary>
/// Interface for minigames to manager
/// </summary>
public interface LorrorixGameInteface 
{
    void StartGame();
    void QuitGame();
    void PauseGame();
    void ResumeGame();
    void DoneGame();
    /// <summary>
    /// Return play time of game
    /// </summary>
    float PlayTime();
}
