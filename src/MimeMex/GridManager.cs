/*
 * Runs a square-grid territory game in which units post status codes on cells, and one resolver
 * turns those codes into ownership, deaths, kills and scores each frame. Units report changes
 * through the static Unit.OnStatusChanged and Unit.OnPreviousStatusRemoved events, which queue
 * codes on cells or schedule area fills. LateUpdate then fills enclosed areas, settles every cell
 * with queued codes ring by ring from the edge inwards, removes the units on DeathList and
 * repaints cells under the camera. Statuses are -1 for the border, 500 for free cells, and 100,
 * 200 or 300 plus a unit id for the three code ranges, so for ids below 100 status % 100 gives the
 * id. Units come from a pool built in Start and sit in units at index id - 1. ResetGame places the
 * starting AI bases and starts CreateBaseRoutine, which spawns later units from waitingUnitList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MimeMex
{
    public class GridManager : MonoBehaviour
    {
        /// <summary>
        /// Side length of the square grid in cells; indexes run from 0 to areaSize - 1, and the
        /// outer ring holds the -1 border.
        /// </summary>
        int areaSize;
        /// <summary>
        /// Pool of unit transforms built in Start; removed units are parked at unitsStartPos and
        /// enqueued again, and each spawn dequeues one.
        /// </summary>
        Queue<Transform> emptyUnits;
        public FollowingCamera fCamera;
        GridCell[][] gridCells;
        public GridMeshHandler gridMeshHandler;
        public static GridManager instance;
        /// <summary>
        /// Set when the player's unit is removed; CreateBaseRoutine then waits one second and
        /// clears it before it takes another spawn request.
        /// </summary>
        bool playerDied;
        public ScoreUIController scoreUI;
        /// <summary>
        /// Size of the last area each unit enclosed, indexed by the unit id itself rather than id -
        /// 1; FillPlayerArea writes it and CheckCell uses it to pick the winner among competing
        /// 100-range claims.
        /// </summary>
        public int[] SquaresClosedByPlayer;
        /// <summary>
        /// Live units indexed by id - 1; a null slot is free, and GetEmptyPlayerIndex returns the
        /// first one.
        /// </summary>
        Unit[] units;
        /// <summary>
        /// Per-slot count of cells by OwnerId, rebuilt on each GetScores call.
        /// </summary>
        int[] userScores;
        Color colorStandard = new Color32(100, 100, 100, 255);
        /// <summary>
        /// Ids of units to remove this frame; CheckCell and OnApplicationPause insert them at the
        /// front, DeathListRemover acts on them and CellUpdate clears the list.
        /// </summary>
        public List<int> DeathList = new List<int>();
        GridPosition[] eightWay = new GridPosition[]
        {
        new GridPosition(1,0),
        new GridPosition(1,1),
        new GridPosition(0,1),
        new GridPosition(-1,1),
        new GridPosition(-1,0),
        new GridPosition(-1,-1),
        new GridPosition(0,-1),
        new GridPosition(1,-1)
        };
        List<int> filledPlayerList = new List<int>();
        /// <summary>
        /// Offsets of the four edge neighbours used by Get4wayOfCell.
        /// </summary>
        GridPosition[] fourWay = new GridPosition[]
        {
        new GridPosition(1,0),
        new GridPosition(0,1),
        new GridPosition(-1,0),
        new GridPosition(0,-1)
        };
        /// <summary>
        /// Reused buffers that CheckCell clears and refills with one cell's queued codes, sorted by
        /// range.
        /// </summary>
        List<int> list_100 = new List<int>();
        List<int> list_200 = new List<int>();
        List<int> list_300 = new List<int>();
        /// <summary>
        /// Reused list returned by GetScores, so a caller's reference is cleared and refilled by
        /// the next call.
        /// </summary>
        List<ScoreInfo> scores = new List<ScoreInfo>();
        /// <summary>
        /// Ids whose enclosed area is filled on the next CellUpdate; an id is added once per
        /// matching neighbour found in Unit_OnPreviousUnitStatusRemoved.
        /// </summary>
        List<int> toBeFill = new List<int>();
        Vector3 unitsStartPos = new Vector3(-100, -100, 0);
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        /// <summary>
        /// Pending spawn requests; index 0 is taken next, so player requests are inserted at the
        /// front and AI requests appended.
        /// </summary>
        List<WaitingUnitInfo> waitingUnitList = new List<WaitingUnitInfo>();
        List<GridCell> wayCells = new List<GridCell>();

        #region propeties

        public GridCell[][] GridCells
        {
            get { return gridCells; }
            set { gridCells = value; }
        }

        public Unit[] Units
        {
            get { return units; }
            set { units = value; }
        }

        #endregion propeties

        /// <summary>
        /// Adds a kill to the local player's unit only while a player id above 0 is set;
        /// DeathListRemover sets it to -1 when the player dies.
        /// </summary>
        void AddKill()//sadece player
        {
            if (Values.instance.playerId > 0)
            {
                Unit player = units[Values.instance.playerId - 1];
                player.killCount += 1;
                Debug.Log("Kill : " + units[Values.instance.playerId - 1].killCount);
            }
        }

        /// <summary>
        /// Credits a kill to unit id and plays its two addon effects. Ids below 1 are ignored, as
        /// are empty slots; CheckCell produces such ids from free cells (500 % 100 = 0) and border
        /// cells (-1 % 100 = -1).
        /// </summary>
        void AddKill(int id)
        {
            if (id - 1 >= 0)
            {
                if (units[id - 1] != null)
                {
                    Unit unit = units[id - 1];
                    unit.killCount += 1;
                    Debug.Log("Kill : " + units[id - 1].killCount);
                    units[id - 1].PlayAddon1(true);
                    units[id - 1].PlayAddon2(true);
                }
            }
        }

        private void Awake()
        {
            Debug.Log("GridManager Awake");

            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // A later manager is the duplicate: it is destroyed and sets up nothing.
                Destroy(this);
                return;
            }

            // areaSize must be set before CreateNewGrid, because that method tests border cells
            // against the field, not its argument; ColorAll then paints the new cells.
            areaSize = Values.instance.AreaSize;
            gridMeshHandler.CreateGridMeshes(Values.instance.AreaSize);
            gridCells = CreateNewGrid(areaSize);
            ColorAll();
        }

        /// <summary>
        /// Visits every cell with queued codes in rings from the outer edge inwards: the top row,
        /// then the right column, the bottom row backwards and the left column upwards.
        /// startingIndex and currentIndex stay equal while cSize shrinks by 2 per ring, so a 5-cell
        /// grid has rings 5, 3 and 1 wide, and the last ring is only the centre cell (2,2).
        /// </summary>
        void CellChecker()
        {
            int startingIndex = 0;
            int currentIndex = 0;
            // An even size ends with a 2-wide ring, where the bottom loop visits one cell and the
            // left loop none, so each cell is still visited once.
            for (int cSize = gridCells.Length; cSize > 0; cSize -= 2)//start from 0 to n( n = areaSize)
            {
                for (int i = currentIndex; i <= (currentIndex + cSize - 1); i++) // top axis
                {
                    if (gridCells[startingIndex][i].statusActions.Count > 0)
                    {
                        CheckCell(startingIndex, i);
                    }
                }
                for (int i = startingIndex + 1; i <= (startingIndex + cSize - 1); i++)//right axis
                {
                    if (gridCells[i][currentIndex + cSize - 1].statusActions.Count > 0)
                    {
                        CheckCell(i, currentIndex + cSize - 1);
                    }
                }
                for (int i = currentIndex + cSize - 2; i >= currentIndex; i--) //bottom axis
                {
                    if (gridCells[startingIndex + cSize - 1][i].statusActions.Count > 0)
                    {
                        CheckCell(startingIndex + cSize - 1, i);
                    }
                }
                for (int i = startingIndex + cSize - 2; i >= (startingIndex + 1); i--) //left axis
                {
                    if (gridCells[i][currentIndex].statusActions.Count > 0)
                    {
                        CheckCell(i, currentIndex);
                    }
                }
                startingIndex++;
                currentIndex++;
            }
        }

        /// <summary>
        /// Runs every frame from LateUpdate. Fills come first, so their queued 100-range claims are
        /// settled by CellChecker in the same frame. Deaths found there are applied by
        /// DeathListRemover, and scores are recomputed only when a fill or death happened.
        /// Repainting comes last, so the view shows settled statuses.
        /// </summary>
        void CellUpdate()
        {
            if (toBeFill.Count > 0)
            {
                foreach (int userId in toBeFill)
                {
                    FillPlayerArea(userId);
                }
            }
            CellChecker();
            DeathListRemover();
            if (DeathList.Count > 0 || toBeFill.Count > 0)
            {
                GetScores();
                toBeFill.Clear();
                DeathList.Clear();
            }
            ColorCameraView();
        }

        /// <summary>
        /// Settles the codes queued on one cell against its current status, taking the first case
        /// that matches, in this order: two or more 300-range codes, a border cell, a 200-range
        /// status hit by a 300 code, a free cell hit by a 300 code, then 200-range codes, then
        /// 100-range codes. Deaths go to the front of DeathList, and kills are credited through
        /// AddKill. 300-range codes are never removed here; only Unit_OnPreviousUnitStatusRemoved
        /// or DeathListRemover removes them.
        /// </summary>
        void CheckCell(int x, int y)
        {
            GridCell cell = gridCells[x][y];
            int cellStatus = cell.CellStatus;
            int actionCount = cell.statusActions.Count;

            list_100.Clear();
            list_200.Clear();
            list_300.Clear();

            // Codes outside 100 to 399 land in no list and are ignored.
            for (int i = 0; i < actionCount; i++)
            {
                if (cell.statusActions[i] >= 100 && cell.statusActions[i] < 200)
                {
                    list_100.Add(cell.statusActions[i]);
                }
                else if (cell.statusActions[i] >= 200 && cell.statusActions[i] < 300)
                {
                    list_200.Add(cell.statusActions[i]);
                }
                else if (cell.statusActions[i] >= 300 && cell.statusActions[i] < 400)
                {
                    list_300.Add(cell.statusActions[i]);
                }
            }
            if (list_300.Count > 1) // aynı hücreye 300 benzeri iki aksiyon gönderilmiş ise
            {
                // Each 300-range unit that doesn't match the cell's status id dies, and that id
                // gets the kill. Example: status 105 with codes 305 and 307 kills unit 7 and
                // credits unit 5. On a free cell 500 % 100 is 0, so every unit dies and AddKill(0)
                // credits no one.
                foreach (int o in list_300)
                {
                    if (cell.CellStatus % 100 != o % 300)
                    {
                        DeathList.Insert(0, o % 300);
                        AddKill(cell.CellStatus % 100);
                    }
                }

                // If the cell holds a 200-range status, its unit dies too and every colliding
                // 300-range unit gets a kill; cellStatus % 200 > 0 rules out id 0.
                if (cellStatus % 200 > 0 && cellStatus < 300 && cellStatus >= 200)
                {
                    DeathList.Insert(0, cellStatus % 200);
                    foreach (int o in list_300)
                    {
                        AddKill(o % 300);
                    }
                }
            }
            else if (cellStatus == -1 && list_300.Count > 0)
            {
                // A 300-range code on the border kills the first such unit.
                DeathList.Insert(0, list_300[0] % 300);
            }
            else if (cellStatus >= 200 && cellStatus < 300 && list_300.Count > 0)// 200-300 int kalıntıya 300 pulse ise
            {
                if (cellStatus % 200 == list_300[0] % 300)//1. işgal olanın pulse u ile 200 kalanının  resti tutuyorsa
                {
                    // A unit meeting its own 200-range code dies.
                    DeathList.Insert(0, cellStatus % 200);
                }
                else // işgal olanın pulse u ile 200 kalanının restleri tutmuyorsa
                {
                    // A queued 100-range claim on the same cell spares the 200-range unit: one
                    // claim is dropped and the cell takes the 300 code. Without a claim, the
                    // 200-range unit dies and the 300-range unit gets the kill; for example,
                    // status 204 hit by 306 kills unit 4 and credits unit 6.
                    if (list_100.Count > 0)
                    {
                        cell.statusActions.Remove(list_100[0]);
                        cell.CellStatus = list_300[0];
                    }
                    else
                    {
                        DeathList.Insert(0, cellStatus % 200);
                        cell.CellStatus = list_300[0];
                        AddKill(list_300[0] % 300);
                    }
                }
            }
            else if (cellStatus == 500 && list_300.Count > 0)//h keçe hücreye 300 pulse ise
            {
                // Since two or more 300 codes were handled above, exactly one is queued here, and
                // the free cell takes it.
                cell.CellStatus = list_300[0];
            }
            else if (list_200.Count > 0)//önceki aksiyon string değeri 200 ise
            {
                // A 200-range code replaces a free cell, another unit's 100-range cell, or its own
                // unit's 300-range status, and is then dropped from the queue; for example, code
                // 203 on status 107 sets 203.
                if (cellStatus == 500 || (cellStatus >= 100 && cellStatus < 200 && cellStatus % 100 != list_200[0] % 200) ||
                    (cellStatus >= 300 && cellStatus < 400 && cellStatus % 300 == list_200[0] % 200))
                {
                    cell.CellStatus = list_200[0];
                    cell.statusActions.Remove(list_200[0]);
                }
                else if (cellStatus >= 100 && cellStatus < 200 && cellStatus % 100 == list_200[0] % 200)
                {
                    cell.CellStatus = 100 + cell.OwnerId;
                    cell.statusActions.Remove(list_200[0]);
                }
            }
            else if (list_100.Count > 0)//önceki aksiyon stringi 100 ise
            {
                // Several units claim this cell in the same frame. The claim from the unit with
                // the largest last enclosed area wins, and winnerId stays -1 only when list_100 is
                // empty. Heads of other units standing here die, and the winner gets the kill.
                int winnerId = -1;
                int maxScore = -1;
                // Ties keep the first claimant in list order, because only a strictly larger count
                // replaces the winner.
                foreach (int i in list_100)
                {
                    int index = i % 100;
                    if (SquaresClosedByPlayer[index] > maxScore)
                    {
                        maxScore = SquaresClosedByPlayer[index];
                        winnerId = index;
                    }
                }
                if (list_300.Count > 0)
                {
                    foreach (int o in list_300)
                    {
                        if (o % 300 != winnerId && winnerId != -1)
                        {
                            DeathList.Insert(0, o % 300);
                            AddKill(winnerId);
                        }
                    }
                }
                if (winnerId != -1)
                {
                    cell.CellStatus = 100 + winnerId;
                }
                // Every claim is dropped, losers' too, so a lost claim is not tried again.
                foreach (int i in list_100)
                {
                    cell.statusActions.Remove(i);
                }
            }
        }

        /// <summary>
        /// Paints each cell whose isColored flag is false and then sets the flag: free cells in
        /// colorStandard with mode 0, 100-range cells in the unit's colour with mode 1 and
        /// 200-range cells in its variant colour with mode 2. Border and 300-range cells get no
        /// paint but are still flagged.
        /// </summary>
        void ColorAll()
        {
            for (int i = 0; i < gridCells.Length; i++)
            {
                for (int j = 0; j < gridCells.Length; j++)
                {
                    int status = gridCells[i][j].CellStatus;
                    if (!gridCells[i][j].isColored)
                    {
                        if (status == 500)
                        {
                            gridMeshHandler.ChangeGridColor(i, j, colorStandard, 0, gridCells[i][j].timestamp);
                        }
                        else if (status >= 100 && status < 200)
                        {
                            gridMeshHandler.ChangeGridColor(i, j, Values.instance.GetColor(status % 100), 1, gridCells[i][j].timestamp);
                        }
                        else if (status >= 200 && status < 300)
                        {
                            gridMeshHandler.ChangeGridColor(i, j, Values.instance.GetColor_Var(status % 200), 2, gridCells[i][j].timestamp);
                        }
                        gridCells[i][j].isColored = true;
                    }
                }
            }
        }

        /// <summary>
        /// Does the same painting as ColorAll, but only for cells under the camera, found from
        /// OrthographicBounds(4) and widened by offset cells on each side. Each widening is applied
        /// only if the widened index stays inside the border. For example, x_min = 2 stays 2
        /// because 2 - 3 = -1 fails IsCellInsideBorder, while x_min = 10 becomes 7.
        /// </summary>
        void ColorCameraView()
        {
            int x_min, y_min, x_max, y_max, offset = 3;
            gridMeshHandler.GetGridIndexes(FollowingCamera.OrthographicBounds(4).min, out x_min, out y_min);
            if (IsCellInsideBorder(x_min - offset, y_min))
            {
                x_min -= offset;
            }
            if (IsCellInsideBorder(x_min, y_min - offset))
            {
                y_min -= offset;
            }
            GridPosition minGridPosition = new GridPosition(x_min, y_min);
            gridMeshHandler.GetGridIndexes(FollowingCamera.OrthographicBounds(4).max, out x_max, out y_max);
            if (IsCellInsideBorder(x_max + offset, y_max))
            {
                x_max += offset;
            }
            if (IsCellInsideBorder(x_max, y_max + offset))
            {
                y_max += offset;
            }
            GridPosition maxGridPosition = new GridPosition(x_max, y_max);

            int status = -1;
            for (int i = minGridPosition.X; i <= maxGridPosition.X; i++)
            {
                for (int j = minGridPosition.Y; j <= maxGridPosition.Y; j++)
                {
                    status = gridCells[i][j].CellStatus;
                    if (!gridCells[i][j].isColored)
                    {
                        if (status == 500)
                        {
                            gridMeshHandler.ChangeGridColor(i, j, colorStandard, 0, gridCells[i][j].timestamp);
                        }
                        else if (status >= 100 && status < 200)
                        {
                            gridMeshHandler.ChangeGridColor(i, j, Values.instance.GetColor(status % 100), 1, gridCells[i][j].timestamp);
                        }
                        else if (status >= 200 && status < 300)
                        {
                            gridMeshHandler.ChangeGridColor(i, j, Values.instance.GetColor_Var(status % 200), 2, gridCells[i][j].timestamp);
                        }
                        gridCells[i][j].isColored = true;
                    }
                }
            }
        }

        /// <summary>
        /// Endless spawner started by ResetGame. Each pass takes one request from the front of
        /// waitingUnitList and yields one end of frame before CreateNewBase builds it; an empty
        /// list just yields a frame. While playerDied is set, it pauses one second and clears the
        /// flag. A player request first opens the loading screen, and a failed placement is queued
        /// again by CreateNewBase, so a later pass retries it.
        /// </summary>
        IEnumerator CreateBaseRoutine()
        {
            WaitingUnitInfo wui;
            while (true)
            {
                if (playerDied)
                {
                    yield return new WaitForSeconds(1f);
                    playerDied = false;
                }
                else
                {
                    if (waitingUnitList.Count > 0)
                    {
                        wui = waitingUnitList[0];
                        waitingUnitList.RemoveAt(0);
                        if (wui.UnitType == UnitType.Player)
                        {
                            UIScreenController.instance.OpenLoading();
                        }
                        yield return waitForEndOfFrame;
                        Debug.Log("CreateNewBase " + wui.Name + wui.UnitType + wui.BaseSizeX + wui.BaseSizeY);
                        CreateNewBase(wui.Name, wui.UnitType, wui.BaseSizeX, wui.BaseSizeY);
                    }
                    else
                    {
                        yield return waitForEndOfFrame;
                    }
                }
            }
        }

        /// <summary>
        /// Places a base at a random spot whose surrounding square, the base plus MinSpawnDist
        /// cells on every side, holds only free (500) cells, trying up to 10 times. Example:
        /// AreaSize 100, base 5 and MinSpawnDist 3 give an 11-cell square with x from 1 to 87
        /// (Random.Range excludes its upper bound), and the base then covers x + 3 to x + 7. The
        /// base isn't written at once: 100-range claims are queued on its cells for CheckCell to
        /// settle.
        /// </summary>
        void CreateNewBase(string name, UnitType type, int baseSizeX, int baseSizeY)
        {
            int playerId = GetEmptyPlayerIndex() + 1;
            int x = 0;
            int y = 0;
            int minSpawnDist = Values.instance.MinSpawnDist;
            int loopCount = 0;
            bool lookForPositionInFail = false;
            int sizeX = baseSizeX + minSpawnDist * 2;
            int sizeY = baseSizeY + minSpawnDist * 2;
            do
            {
                lookForPositionInFail = false;
                loopCount++;
                x = Random.Range(1, areaSize - 1 - sizeX);
                y = Random.Range(1, areaSize - 1 - sizeY);

                for (int i = 0; i < sizeX; i++)
                {
                    for (int o = 0; o < sizeY; o++)
                    {
                        if (gridCells[x + i][y + o].CellStatus != 500)
                        {
                            lookForPositionInFail = true;
                            break;
                        }
                    }
                    if (lookForPositionInFail)
                    {
                        break;
                    }
                }
            } while (lookForPositionInFail && loopCount < 10);
            // Shifts the base inside the checked square, so MinSpawnDist free cells surround it.
            x += minSpawnDist;
            y += minSpawnDist;

            // After 10 failures the request is queued again: an AI at the back with the default
            // BaseSize, the player at the front with its requested size, so the player is retried
            // first.
            if (lookForPositionInFail)
            {
                if (type == UnitType.AI)
                {
                    waitingUnitList.Add(new WaitingUnitInfo(name, type, Values.instance.BaseSize, Values.instance.BaseSize));
                }
                else if (type == UnitType.Player)
                {
                    waitingUnitList.Insert(0, new WaitingUnitInfo(name, type, baseSizeX, baseSizeY));
                }
                return;
            }

            for (int i = 0; i < baseSizeX; i++)
            {
                for (int o = 0; o < baseSizeY; o++)
                {
                    gridCells[x + i][y + o].statusActions.Add(100 + playerId);
                }
            }
            // The unit starts at the middle of the base edge picked by the random direction; for
            // example, Up with a 5x5 base at (x, y) gives (x + 4, y + 2), and the default case
            // uses the middle of the low-y edge.
            UnitDirection dir = (UnitDirection)Random.Range(0, 4);
            GridPosition gridPosition;
            switch (dir)
            {
                case UnitDirection.Up:
                    gridPosition = new GridPosition(x + baseSizeX - 1, y + (baseSizeY - 1) / 2);
                    break;

                case UnitDirection.Right:
                    gridPosition = new GridPosition(x + (baseSizeX - 1) / 2, y + baseSizeY - 1);
                    break;

                case UnitDirection.Down:
                    gridPosition = new GridPosition(x, y + (baseSizeY - 1) / 2);
                    break;

                default:
                    gridPosition = new GridPosition(x + (baseSizeX - 1) / 2, y);
                    break;
            }
            // No slot changed since playerId was computed, so emptyIndex + 1 equals playerId and
            // matches the queued claims.
            int emptyIndex = GetEmptyPlayerIndex();
            if (type == UnitType.Player)
            {
                Debug.Log("CreateNewBase  type == UnitType.Player");
                Values.instance.playerId = emptyIndex + 1;
                Player p = emptyUnits.Dequeue().GetComponent<Player>();
                p.enabled = true;
                p.Initialize(emptyIndex + 1, name, gridPosition, dir);
                units[emptyIndex] = p;

                UIScreenController.instance.OpenGame();// positioning done , open game
            }
            else if (type == UnitType.AI)
            {
                // In two cases out of three, Random.Range(0, 3) gives 1 or 2 and the requested
                // name is swapped for a random entry of names.
                if (Random.Range(0, 3) != 0)
                    name = Values.instance.names[Random.Range(0, Values.instance.names.Length)];
                AI p = emptyUnits.Dequeue().GetComponent<AI>();
                p.enabled = true;
                p.Initialize(emptyIndex + 1, name, gridPosition, dir);
                units[emptyIndex] = p;
            }
        }

        /// <summary>
        /// Queues a default-size spawn request for a removed AI after a random delay of 0.5 to 2
        /// seconds; StopAllCoroutines in ResetGame cancels pending ones.
        /// </summary>
        IEnumerator CreateNewBaseAfterDead(UnitType type, string name)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 2f));
            Debug.Log("CreateNewBaseAfterDead " + name + type);
            waitingUnitList.Add(new WaitingUnitInfo(name, type, Values.instance.BaseSize, Values.instance.BaseSize));
        }

        /// <summary>
        /// Places a base like CreateNewBase, but with a fixed one-cell margin instead of
        /// MinSpawnDist, and writes the base straight into CellStatus rather than queuing claims.
        /// It runs synchronously from ResetGame, so each base is already on the grid when the next
        /// one looks for free cells. A failed placement is appended to waitingUnitList with the
        /// default BaseSize for either unit type.
        /// </summary>
        void CreateNewBaseAtStart(string name, UnitType type, int baseSizeX, int baseSizeY)
        {
            int playerId = GetEmptyPlayerIndex() + 1;
            int x = 0;
            int y = 0;
            int minSpawnDist = Values.instance.MinSpawnDist;
            int loopCount = 0;
            bool lookForPositionInFail = false;
            int sizeX = baseSizeX + 2;
            int sizeY = baseSizeY + 2;
            do
            {
                lookForPositionInFail = false;
                loopCount++;
                x = Random.Range(1, areaSize - 1 - sizeX);
                y = Random.Range(1, areaSize - 1 - sizeY);

                for (int i = 0; i < sizeX; i++)
                {
                    for (int o = 0; o < sizeY; o++)
                    {
                        if (gridCells[x + i][y + o].CellStatus != 500)
                        {
                            lookForPositionInFail = true;
                            break;
                        }
                    }
                    if (lookForPositionInFail)
                    {
                        break;
                    }
                }
            } while (lookForPositionInFail && loopCount < 10);
            x += 1;
            y += 1;

            if (lookForPositionInFail)
            {
                waitingUnitList.Add(new WaitingUnitInfo(name, type, Values.instance.BaseSize, Values.instance.BaseSize));
                return;
            }

            for (int i = 0; i < baseSizeX; i++)
            {
                for (int o = 0; o < baseSizeY; o++)
                {
                    gridCells[x + i][y + o].CellStatus = 100 + playerId;
                }
            }
            UnitDirection dir = (UnitDirection)Random.Range(0, 4);
            GridPosition gridPosition;
            switch (dir)
            {
                case UnitDirection.Up:
                    gridPosition = new GridPosition(x + baseSizeX - 1, y + (baseSizeY - 1) / 2);
                    break;

                case UnitDirection.Right:
                    gridPosition = new GridPosition(x + (baseSizeX - 1) / 2, y + baseSizeY - 1);
                    break;

                case UnitDirection.Down:
                    gridPosition = new GridPosition(x, y + (baseSizeY - 1) / 2);
                    break;

                default:
                    gridPosition = new GridPosition(x + (baseSizeX - 1) / 2, y);
                    break;
            }
            int emptyIndex = GetEmptyPlayerIndex();
            if (type == UnitType.Player)
            {
                Debug.Log("CreateNewBaseAtStart type == UnitType.Player");
                Values.instance.playerId = emptyIndex + 1;
                Player p = emptyUnits.Dequeue().GetComponent<Player>();
                p.enabled = true;
                p.Initialize(emptyIndex + 1, name, gridPosition, dir);
                units[emptyIndex] = p;

                UIScreenController.instance.OpenGame();// positioning done , open game
            }
            else if (type == UnitType.AI)
            {
                if (Random.Range(0, 3) != 0)
                    name = Values.instance.names[Random.Range(0, Values.instance.names.Length)];
                AI p = emptyUnits.Dequeue().GetComponent<AI>();
                p.enabled = true;
                p.Initialize(emptyIndex + 1, name, gridPosition, dir);
                units[emptyIndex] = p;
            }
        }

        /// <summary>
        /// Builds the square jagged grid, and each cell gets its own position. Cells on the first
        /// and last row and column get status -1 and are painted with BorderColor at once; the test
        /// uses the areaSize field, so it must equal _size.
        /// </summary>
        GridCell[][] CreateNewGrid(int _size)
        {
            GridCell[][] newGrid = new GridCell[_size][];
            for (int i = 0; i < _size; i++)
            {
                newGrid[i] = new GridCell[_size];
                for (int j = 0; j < _size; j++)
                {
                    newGrid[i][j] = new GridCell();
                    newGrid[i][j].position.X = i;
                    newGrid[i][j].position.Y = j;
                    if (i == 0 || j == 0 || i == areaSize - 1 || j == areaSize - 1)
                    {
                        newGrid[i][j].CellStatus = -1;
                        gridMeshHandler.ChangeGridColor(i, j, Values.instance.BorderColor, 0, Time.realtimeSinceStartup);
                    }
                }
            }
            return newGrid;
        }

        /// <summary>
        /// Queues the player's base ahead of any AI request; CreateBaseRoutine builds it on a later
        /// frame.
        /// </summary>
        public void CreatePlayerBase(string name, int baseSize)
        {
            fCamera.ZoomIn();
            waitingUnitList.Insert(0, new WaitingUnitInfo(name, UnitType.Player, baseSize, baseSize));
        }

        /// <summary>
        /// Removes every unit on DeathList. For each id, a full grid pass frees the cells whose
        /// status carries that id, or gives them back as 100 plus OwnerId when another unit owns
        /// them. The same pass clears the id from OwnerId elsewhere and drops its queued codes,
        /// walking backwards so RemoveAt skips nothing. A second loop returns each unit to the
        /// pool; a repeated id finds its slot null and is skipped. A removed AI respawns after a
        /// delay, while the player's removal pauses spawning, frees the camera and opens the menu.
        /// </summary>
        void DeathListRemover()
        {
            foreach (int id in DeathList)
            {
                for (int i = 0; i < areaSize; i++)
                {
                    for (int j = 0; j < areaSize; j++)
                    {
                        GridCell cell = gridCells[i][j];
                        if (cell.CellStatus % 100 == id)
                        {
                            if (cell.OwnerId == id || cell.OwnerId == -1)
                            {
                                cell.CellStatus = 500;
                            }
                            else
                            {
                                cell.CellStatus = 100 + cell.OwnerId;
                            }
                        }
                        else if (cell.OwnerId == id)
                        {
                            cell.OwnerId = -1;
                        }
                        for (int k = cell.statusActions.Count - 1; k >= 0; k--)
                        {
                            if (cell.statusActions[k] % 100 == id)
                            {
                                cell.statusActions.RemoveAt(k);
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < DeathList.Count; i++)
            {
                int id = DeathList[i] % 300;
                Unit unit = units[id - 1];
                if (unit != null)
                {
                    UnitType unitType = unit.UnitType;
                    string name = unit.UnitName;
                    unit.transform.position = unitsStartPos;
                    emptyUnits.Enqueue(unit.transform);
                    // Both behaviours are switched off, whichever of them was running.
                    unit.GetComponent<Player>().enabled = false;
                    unit.GetComponent<AI>().enabled = false;
                    units[id - 1] = null;
                    if (unitType == UnitType.AI)
                    {
                        StartCoroutine(CreateNewBaseAfterDead(unitType, name));
                    }
                    else
                    {
                        playerDied = true;
                        Values.instance.playerId = -1;
                        fCamera.target = null;
                        fCamera.ZoomOut();
                        StartCoroutine(OpenMenuDelay());
                    }
                }
            }
        }

        /// <summary>
        /// Claims the area enclosed by a unit's cells. It takes the bounding box of all cells whose
        /// status carries playerId, widens it by one cell on each side and marks the unit's cells
        /// as walls in visited. FloodFill.Fill starts at (0,0), which lies in the added margin and
        /// so is never one of the unit's cells. The unit's 200- and 300-range cells are then set
        /// false as well, and each cell still false is queued as a 100 + playerId claim and
        /// counted.
        /// </summary>
        void FillPlayerArea(int playerId)
        {
            int minX = int.MaxValue, maxX = int.MinValue;
            int minY = int.MaxValue, maxY = int.MinValue;

            for (int i = 0; i < areaSize; i++)
            {
                for (int j = 0; j < areaSize; j++)
                {
                    // Min and max are checked apart, so the first match sets both.
                    if (playerId == gridCells[i][j].CellStatus % 100)
                    {
                        if (minX > i)
                        {
                            minX = i;
                        }
                        if (maxX < i)
                        {
                            maxX = i;
                        }
                        if (minY > j)
                        {
                            minY = j;
                        }
                        if (maxY < j)
                        {
                            maxY = j;
                        }
                    }
                }
            }
            // The one-cell margin leaves a path round the shape, so the fill can reach outside
            // cells from the corner.
            minX -= 1;
            minY -= 1;
            maxX += 1;
            maxY += 1;

            bool[][] visited = new bool[maxX - minX + 1][];
            int length_1 = visited.Length;
            for (int i = 0; i < length_1; i++)
            {
                visited[i] = new bool[maxY - minY + 1];
            }
            int length_2 = visited[0].Length;
            for (int i = 0; i < length_1; i++)
            {
                for (int j = 0; j < length_2; j++)
                {
                    if (playerId == gridCells[minX + i][minY + j].CellStatus % 100)
                    {
                        visited[i][j] = true;
                    }
                }
            }

            FloodFill.Fill(visited, 0, 0);

            for (int i = 0; i < length_1; i++)
            {
                int indexX = minX + i;
                for (int j = 0; j < length_2; j++)
                {
                    int indexY = minY + j;

                    // Mark the cell inside the loop as false
                    if (playerId == gridCells[indexX][indexY].CellStatus % 100 && gridCells[indexX][indexY].CellStatus >= 200 && gridCells[indexX][indexY].CellStatus < 500)
                    {
                        visited[i][j] = false;
                    }
                }
            }

            // Example, if the fill marks every cell it reaches: a ring of 12 cells, 4 of them
            // 200-range, round a 2x2 hole gives a score of 4 + 4 = 8.
            int score = 0;
            for (int i = 0; i < length_1; i++)
            {
                for (int j = 0; j < length_2; j++)
                {
                    if (!visited[i][j])
                    {
                        gridCells[minX + i][minY + j].statusActions.Add(100 + playerId);
                        score++;
                    }
                }
            }
            // The count becomes this unit's weight when CheckCell settles competing claims.
            SquaresClosedByPlayer[playerId] = score;
            units[playerId - 1].PlayShining();
        }

        /// <summary>
        /// Returns a cell's edge neighbours inside the border, leaving border cells out; wayCells
        /// is a reused buffer, and ToArray returns a new array.
        /// </summary>
        GridCell[] Get4wayOfCell(GridCell cell)
        {
            wayCells.Clear();

            GridPosition position = cell.position;
            for (int i = 0; i < fourWay.Length; i++)
            {
                position = cell.position + fourWay[i];
                if (IsCellInsideBorder(position.X, position.Y))
                {
                    wayCells.Add(gridCells[position.X][position.Y]);
                }
            }
            return wayCells.ToArray();
        }

        /// <summary>
        /// Returns the first free slot of units, or -1 when every slot is taken.
        /// </summary>
        int GetEmptyPlayerIndex()
        {
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i] == null)
                {
                    return i;
                }
            }
            return -1;
        }

        public GridCell GetGridCell(int row, int column)
        {
            return gridCells[row][column];
        }

        public Vector3 GetGridPosition(int row, int column)
        {
            return gridMeshHandler.GetGridPosition(row, column);
        }

        /// <summary>
        /// Counts each cell towards slot OwnerId - 1, where cells with OwnerId -1 count for no one.
        /// It then builds a ScoreInfo for each live unit, sends the list to scoreUI and, while the
        /// player is alive, sends its kill count too.
        /// </summary>
        public List<ScoreInfo> GetScores()
        {
            scores.Clear();
            int i = 0, j = 0;

            for (i = 0; i < units.Length; i++)
            {
                userScores[i] = 0;
            }

            for (i = 0; i < areaSize; i++)
            {
                for (j = 0; j < areaSize; j++)
                {
                    if (gridCells[i][j].OwnerId != -1)
                    {
                        userScores[gridCells[i][j].OwnerId - 1]++;
                    }
                }
            }

            for (i = 0; i < userScores.Length; i++)
            {
                if (units[i] != null)
                {
                    scores.Add(new ScoreInfo(i + 1, units[i].UnitName, userScores[i]));
                }
            }
            scoreUI.UpdateScoreList(scores);
            if (Values.instance.playerId > 0 && units[Values.instance.playerId - 1] != null)
            {
                scoreUI.UpdateKillCount(units[Values.instance.playerId - 1].killCount);
            }
            return scores;
        }

        /// <summary>
        /// True only for cells off the outer ring, meaning 1 to areaSize - 2 on both axes.
        /// </summary>
        bool IsCellInsideBorder(int x, int y)
        {
            return x >= 1 && y >= 1 && x < areaSize - 1 && y < areaSize - 1;
        }

        /// <summary>
        /// LateUpdate runs after every Update of the frame, so codes queued from Update calls are
        /// settled in the same frame.
        /// </summary>
        void LateUpdate()
        {
            CellUpdate();
        }

        /// <summary>
        /// When the app resumes, the player's id goes on DeathList, and the next CellUpdate removes
        /// the player.
        /// </summary>
        void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                if (Values.instance.playerId > 0)
                    DeathList.Insert(0, Values.instance.playerId);
            }
        }

        /// <summary>
        /// Subscriptions follow the enabled state, so no unit events reach the grid while it is
        /// disabled, as it is after Start.
        /// </summary>
        private void OnDisable()
        {
            Unit.OnStatusChanged -= Unit_OnUnitStatusChanged;
            Unit.OnPreviousStatusRemoved -= Unit_OnPreviousUnitStatusRemoved;
        }

        private void OnEnable()
        {
            Unit.OnStatusChanged += Unit_OnUnitStatusChanged;
            Unit.OnPreviousStatusRemoved += Unit_OnPreviousUnitStatusRemoved;
        }

        /// <summary>
        /// Waits for the end of the frame, then ZoomSpeed seconds, before opening the main menu.
        /// </summary>
        IEnumerator OpenMenuDelay()
        {
            yield return waitForEndOfFrame;
            yield return new WaitForSeconds(Values.instance.ZoomSpeed);
            UIScreenController.instance.OpenMainMenu();
        }

        /// <summary>
        /// Restarts the match, and does nothing before Start has allocated units. It stops every
        /// coroutine, which also cancels pending AI respawns and the old spawner, and returns all
        /// units to the pool. It then resets cells and closed-area counts and places MaxPlayerSize
        /// - 2 AI bases at once, with sizes from BaseSize up to but not including MaxAISizeAtStart,
        /// before restarting CreateBaseRoutine.
        /// </summary>
        public void ResetGame()
        {
            if (units != null)
            {
                Debug.Log("GridManager ResetGame New_Map_Creation");
                StopAllCoroutines();
                int i = 0;
                for (i = 0; i < units.Length; i++)
                {
                    if (units[i] != null)
                    {
                        units[i].transform.position = unitsStartPos;

                        emptyUnits.Enqueue(units[i].transform);

                        units[i].GetComponent<AI>().enabled = false;
                        units[i].GetComponent<Player>().enabled = false;
                        units[i] = null;
                    }
                }

                ResetGridCells();

                for (i = 0; i < units.Length; i++)
                {
                    SquaresClosedByPlayer[i] = 0;
                }

                waitingUnitList.Clear();
                int l = Values.instance.names.Length;
                for (i = 0; i < Values.instance.MaxPlayerSize - 2; i++)
                {
                    CreateNewBaseAtStart(Values.instance.names[Random.Range(0, l)], UnitType.AI, Random.Range(Values.instance.BaseSize, Values.instance.MaxAISizeAtStart), Random.Range(Values.instance.BaseSize, Values.instance.MaxAISizeAtStart));
                }

                StartCoroutine(CreateBaseRoutine());
            }
        }

        /// <summary>
        /// Resets each cell, then restores its position and, on the outer ring, the -1 border
        /// status.
        /// </summary>
        void ResetGridCells()
        {
            for (int i = 0; i < gridCells.Length; i++)
            {
                for (int j = 0; j < gridCells.Length; j++)
                {
                    gridCells[i][j].ResetCell();
                    gridCells[i][j].position.X = i;
                    gridCells[i][j].position.Y = j;
                    if (i == 0 || j == 0 || i == areaSize - 1 || j == areaSize - 1)
                    {
                        gridCells[i][j].CellStatus = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a pool of MaxPlayerSize unit transforms parked off the map and sizes units,
        /// userScores and SquaresClosedByPlayer to match. It then deactivates this object, which
        /// stops LateUpdate and, through OnDisable, the event subscriptions until the object is
        /// activated again.
        /// </summary>
        void Start()
        {
            emptyUnits = new Queue<Transform>();
            for (int i = 0; i < Values.instance.MaxPlayerSize; i++)
            {
                Transform item = Instantiate<Transform>(Values.instance.EmptyUnitPrefab, new Vector3(-50, -50, 0), Quaternion.identity, transform);
                item.gameObject.SetActive(true);
                emptyUnits.Enqueue(item);
            }
            units = new Unit[Values.instance.MaxPlayerSize];
            userScores = new int[units.Length];
            SquaresClosedByPlayer = new int[units.Length];
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Handles a code leaving a cell; List.Remove drops only the first copy. If it was unit u's
        /// 300-range code and the cell is u's own 100-range territory, each edge neighbour holding
        /// u's 200-range code (status % 200 == u, e.g. 204 for u = 4) adds u to toBeFill. Two such
        /// neighbours therefore fill the same area twice in the next CellUpdate.
        /// </summary>
        void Unit_OnPreviousUnitStatusRemoved(GridPosition gridPosition, int status)
        {
            if (gridPosition.X >= 0 && gridPosition.Y >= 0 && gridPosition.X < areaSize && gridPosition.Y < areaSize)
            {
                if (gridCells[gridPosition.X][gridPosition.Y].statusActions.Contains(status))
                {
                    gridCells[gridPosition.X][gridPosition.Y].statusActions.Remove(status);
                }
                GridCell cell = gridCells[gridPosition.X][gridPosition.Y];
                int userid = status % 100;
                if (cell.CellStatus % 100 == userid && status >= 300 && status % 300 == userid &&
                    cell.CellStatus >= 100 && cell.CellStatus < 200)
                {
                    GridCell[] cells = Get4wayOfCell(cell);

                    for (int i = 0; i < cells.Length; i++)
                    {
                        if (cells[i].CellStatus % 200 == userid)
                        {
                            toBeFill.Add(userid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues a reported code on its cell for the next CellUpdate; positions outside the grid
        /// are ignored.
        /// </summary>
        void Unit_OnUnitStatusChanged(GridPosition gridPosition, int status)
        {
            if (gridPosition.X >= 0 && gridPosition.Y >= 0 && gridPosition.X < areaSize && gridPosition.Y < areaSize)
            {
                gridCells[gridPosition.X][gridPosition.Y].statusActions.Add(status);
            }
        }

        /// <summary>
        /// Spawn request kept in waitingUnitList until CreateBaseRoutine takes it.
        /// </summary>
        private class WaitingUnitInfo
        {
            private int baseSizeX;
            private int baseSizeY;
            private string name;
            private UnitType unitType;

            public WaitingUnitInfo(string name, UnitType unitType, int baseSizeX, int baseSizeY)
            {
                this.name = name;
                this.unitType = unitType;
                this.baseSizeX = baseSizeX;
                this.baseSizeY = baseSizeY;
            }

            public int BaseSizeX
            {
                get { return baseSizeX; }
                set { baseSizeX = value; }
            }

            public int BaseSizeY
            {
                get { return baseSizeY; }
                set { baseSizeY = value; }
            }

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public UnitType UnitType
            {
                get { return unitType; }
                set { unitType = value; }
            }
        }
    }
}
