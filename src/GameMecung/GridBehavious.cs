/*
 * Holds a maze of cell objects indexed [column, row] and moves the player along a shortest path
 * between two cells. PlayerInput records the target in endPos, locks further input, and runs
 * SetDistance, a breadth-first flood that numbers each reachable cell with its step count from
 * startPos, then SetPath, which walks back from the target through cells whose number drops by one
 * each step. The finished path goes to the player's wayPointList; input stays locked until
 * ResetStartPos makes the target the new start. Null slots in gridArray are skipped everywhere.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameMecung
{
    public class GridBehavious : MonoBehaviour
    {
        public int rows = 5, columns = 13;
        public float scale = 1;
        public bool findDistance;
        public GameObject gridPrefab;
        public Transform leftBottomPos;
        Vector3 leftBottomLocaltions;
        /// <summary>
        /// First index is the column (x), second the row (y); filled by GeneateGrid or
        /// GetGridArray.
        /// </summary>
        public GameObject[,] gridArray;

        public int[] startPos = new int[2];
        public int[] endPos = new int[2];

        public List<GameObject> path = new List<GameObject>();
        public PlayerControler player;

        [SerializeField] private bool canMove;

        public void Awake()
        {
            GetGridArray();
        }

        // Use this for initialization
        void Start()
        {
            canMove = true;
        }

        // Update is called once per frame
        void Update()
        {
            if (findDistance == true)
            {
                // Inspector toggle, cleared first so that setting it recomputes the path once.
                findDistance = false;
                SetDistance();
                SetPath();

            }
        }

        [ContextMenu("Geneate Grid")]
        public void GeneateGrid()
        {
            // Cells are spaced scale apart from leftBottomPos; with scale 1, cell (2, 3) sits 2
            // units right of and 3 units above it.
            gridArray = new GameObject[columns, rows];
            leftBottomLocaltions = leftBottomPos.position;
            for (int i = 0; i < columns; i++)
            {
                for (int y = 0; y < rows; y++)
                {
                    GameObject grid = Instantiate(gridPrefab, new Vector3(leftBottomLocaltions.x + scale * i, leftBottomLocaltions.y + scale * y, leftBottomLocaltions.z), Quaternion.identity, gameObject.transform);
                    grid.GetComponent<GridStat>().x = i;
                    grid.GetComponent<GridStat>().y = y;
                    gridArray[i, y] = grid;
                }
            }
        }

        public void PlayerInput(int x, int y)
        {
            if (canMove)
            {
                if(player.OnHitAnim())
                    return;
                endPos[0] = x;
                endPos[1] = y;
                // A click on the current start cell is ignored and leaves input unlocked.
                if (startPos[0] != x || startPos[1] != y)
                {
                    canMove = false;
                    SetDistance();
                    SetPath();
                }
            }
        }
        public void ResetStartPos()
        {
            startPos[0] = endPos[0]; startPos[1] = endPos[1];
            canMove = true;
        }

        [ContextMenu(" Get Grid Array")]
        public void GetGridArray()
        {
            gridArray = new GameObject[columns, rows];
            GridStat[] grids = gameObject.GetComponentsInChildren<GridStat>();
            for (int i = 0; i < grids.Length; i++)
            {
                // Each child's x and y must lie inside columns and rows; positions with no child
                // stay null.
                gridArray[grids[i].x, grids[i].y] = grids[i].gameObject;
            }
        }

        public void SetDistance()
        {
            InitialSetup();

            // Each pass expands the cells numbered step - 1 into their unnumbered neighbours, so
            // every reachable cell gets its step distance from the start; blocked cells (canvisite
            // false) still receive a number but never spread it. With 5 rows and 13 columns this
            // is 64 passes over 65 cells.
            for (int step = 1; step < rows * columns; step++)
            {
                foreach (GameObject curret in gridArray)
                {
                    if (curret && curret.GetComponent<GridStat>().visited == step - 1 && curret.GetComponent<GridStat>().canvisite == true)
                    {
                        TestFourDirection(curret.GetComponent<GridStat>().x, curret.GetComponent<GridStat>().y, step);
                    }
                }
            }


        }

        public void SetPath()
        {

            int step;
            int x = endPos[0];
            int y = endPos[1];

            List<GameObject> tempList = new List<GameObject>();

            path.Clear();

            // A target numbered 0 (the start) or -1 (unreached) gives no path and leaves the
            // player's way points unchanged.
            if (gridArray[endPos[0], endPos[1]] && gridArray[endPos[0], endPos[1]].GetComponent<GridStat>().visited > 0)
            {
                path.Add(gridArray[endPos[0], endPos[1]]);
                step = gridArray[endPos[0], endPos[1]].GetComponent<GridStat>().visited - 1;
            }
            else
            {
                print("chung log: ko doc dc vi tri");
                return;
            }
            // Each pass collects the neighbours numbered step and keeps the walkable one nearest
            // the target cell. The loop ends through the catch: after the start cell (number 0) is
            // added, no neighbour matches and FindClosest indexes an empty list. If the target is
            // numbered 1, step is 0, the body never runs and the path holds only the target.
            for (int i = step; i > 0;)
            {
                if (TestDirection(x, y, step, 1))
                    tempList.Add(gridArray[x, y + 1]);
                if (TestDirection(x, y, step, 2))
                    tempList.Add(gridArray[x + 1, y]);
                if (TestDirection(x, y, step, 3))
                    tempList.Add(gridArray[x, y - 1]);
                if (TestDirection(x, y, step, 4))
                    tempList.Add(gridArray[x - 1, y]);

                try
                {
                    GameObject temp = FindClosest(gridArray[endPos[0], endPos[1]].transform, tempList);
                    path.Add(temp);
                    x = temp.GetComponent<GridStat>().x;
                    y = temp.GetComponent<GridStat>().y;
                    tempList.Clear();
                }
                catch
                {
                    break;
                }
                step--;
            }
            // path runs from the target back to the start; it replaces the player's way points
            // before Reveser is called.
            System.Array.Clear(player.wayPointList, 0, player.wayPointList.Length);
            player.wayPointList = path.ToArray();
            player.Reveser();
        }

        public void InitialSetup()
        {
            foreach (GameObject grid in gridArray)
            {
                if (grid)
                    grid.GetComponent<GridStat>().visited = -1;
            }
            gridArray[startPos[0], startPos[1]].GetComponent<GridStat>().visited = 0;
        }

        /// <summary>
        /// Directions: 1 up (y + 1), 2 right (x + 1), 3 down (y - 1), 4 left (x - 1); any other
        /// value gives false. Passing step -1 asks whether that neighbour is still unnumbered.
        /// </summary>
        public bool TestDirection(int x, int y, int step, int direction)
        {
            switch (direction)
            {
                case 4:
                    if (x - 1 > -1 && gridArray[x - 1, y] && gridArray[x - 1, y].GetComponent<GridStat>().visited == step)
                        return true;
                    return false;
                case 3:
                    if (y - 1 > -1 && gridArray[x, y - 1] && gridArray[x, y - 1].GetComponent<GridStat>().visited == step)
                        return true;
                    return false;
                case 2:
                    if (x + 1 < columns && gridArray[x + 1, y] && gridArray[x + 1, y].GetComponent<GridStat>().visited == step)
                        return true;
                    return false;
                case 1:
                    if (y + 1 < rows && gridArray[x, y + 1] && gridArray[x, y + 1].GetComponent<GridStat>().visited == step)
                        return true;
                    return false;
            }
            return false;
        }
        public void TestFourDirection(int x, int y, int step)
        {
            if (TestDirection(x, y, -1, 1))
            {
                SetVisited(x, y + 1, step);
            }
            if (TestDirection(x, y, -1, 2))
            {
                SetVisited(x + 1, y, step);
            }
            if (TestDirection(x, y, -1, 3))
            {
                SetVisited(x, y - 1, step);
            }
            if (TestDirection(x, y, -1, 4))
            {
                SetVisited(x - 1, y, step);
            }
        }

        public void SetVisited(int x, int y, int step)
        {
            if (gridArray[x, y])
                gridArray[x, y].GetComponent<GridStat>().visited = step;
        }

        GameObject FindClosest(Transform targetLoscation, List<GameObject> list)
        {
            // For cells laid out by GeneateGrid on the default 5 by 13 grid, this bound (65 ×
            // scale) exceeds any cell-to-cell distance (about 13.9 × scale), so any walkable
            // candidate beats it. When no candidate is walkable the first one is returned; an
            // empty list throws.
            float distant = scale * rows * columns;
            int temp = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (Vector3.Distance(targetLoscation.position, list[i].transform.position) < distant && list[i].GetComponent<GridStat>().canvisite == true)
                {
                    distant = Vector3.Distance(targetLoscation.position, list[i].transform.position);
                    temp = i;
                }
            }
            return list[temp];
        }

    }
}
