using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BallDrag : MonoBehaviour
{
    bool allowPress = true;
    bool isMoving;
    private Vector2 startPos;
    private Vector2 endPos;
    public GameObject[] PathNode;
    public GameObject Player;
    public float MoveSpeed;
    float Timer;
    public float maxDrag = 5f;
    static Vector3 CurrentPositionHolder;
    int CurrentNode;
    Vector2 startPosition;

    void Start()
    {
        CheckNode();
    }

    void CheckNode()
    {
        Timer = 0;
        startPosition = Player.transform.position;
        // Static, so the target node is shared by every BallDrag instance.
        CurrentPositionHolder = PathNode[CurrentNode].transform.position;
    }


    void Update()
    {
   

            if (Input.GetMouseButtonUp(0))
            {
                isMoving = true;
            }

            if (isMoving)
            {
                moveBetweenNode();
            }
    }


    /// <summary>
    /// Each call advances only one frame's step toward the current node; it is called every frame
    /// after a mouse release until the node is reached.
    /// </summary>
    void moveBetweenNode()
    {
        Timer += Time.deltaTime * MoveSpeed;
        // Exact equality is only reached once Timer reaches 1 and Lerp returns the target, after
        // which the next node is selected and movement waits for the next release.
        if (Player.transform.position != CurrentPositionHolder)
        {
            Player.transform.position = Vector3.Lerp(startPosition, CurrentPositionHolder, Timer);
        }
        else
        {
            isMoving = false;
            if (CurrentNode < PathNode.Length - 1)
            {
                CurrentNode = CurrentNode + 1;
                CheckNode();
            }
        }
    }


}
