/*
 * Holds wall and ball references, and sets its default position to the origin at start.
 */
using UnityEngine;

namespace Lv5_BongRo
{ 
public class BasketballWall_Script : MonoBehaviour
{

    public BallAction_Script ball_action;
    public Vector2 defaultposition;
    public GameObject wall;


        void Start()
    {
        defaultposition = new Vector3(0, 0, 0);
    }

    private void Update()
    {
    }

    }
}
