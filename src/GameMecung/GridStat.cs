/*
 * One maze cell: its grid coordinates, whether it is walkable, and its flood-fill step number (-1
 * unreached, 0 start); clicks on walkable cells are passed to the parent grid.
 */
using UnityEngine;

namespace GameMecung
{
    public class GridStat : MonoBehaviour
    {
        public int x, y;

        public bool canvisite = true;
        public int visited = -1;

        private GridBehavious myController;
        // Use this for initialization
        void Awake()
        {
            myController = GetComponentInParent<GridBehavious>();
        }
        void Start()
        {

        }

        public void OnPlayerClick()
        {
            if (canvisite)
                myController.PlayerInput(x, y);
        }




        // Update is called once per frame
        void Update()
        {

        }
    }
}
