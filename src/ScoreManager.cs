/*
 * Each Spawn call adds one to the private star counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public Text txtScore;
    public int StarAmount = 10;
    private int _currentScore;
    private int _currentStars;

    public void Spawn()
    {
        _currentStars++;
    }
}
