using UnityEngine;

namespace MimeMex
{
    /// <summary>
    /// Computer-controlled unit. It runs straight for a random number of cells, then turns left or
    /// right. Far enough off its own ground, it heads back so its trail closes and gets filled.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class AI : Unit
    {
        // Cell offsets indexed by UnitDirection: Up adds 1 to the row, Right adds 1 to the column.
        private static readonly GridPosition[] steps =
        {
            new GridPosition(1, 0),
            new GridPosition(0, 1),
            new GridPosition(-1, 0),
            new GridPosition(0, -1)
        };

        private int cellsUntilTurn;
        private bool returning;
        // -1 while on own ground. Picked once the unit is off it.
        private int targetRange;

        public override void Initialize(int id, string name, GridPosition startPosition, UnitDirection startDirection)
        {
            base.Initialize(id, name, startPosition, startDirection);
            unitType = UnitType.AI;
            headSpriteRenderer.color = Values.instance.GetColor(id);

            cellsUntilTurn = Random.Range(Values.instance.MinActionRange, Values.instance.MaxActionRange + 1);
            returning = false;
            targetRange = -1;
        }

        // Runs on arrival at a cell, before Move(): previousDirection is the current heading and
        // gridPosition is the cell just reached.
        private void Decide()
        {
            UnitDirection direction = previousDirection;
            UnitDirection reverse = (UnitDirection)(((int)previousDirection + 2) % 4);

            if (GridManager.instance.GetGridCell(gridPosition.X, gridPosition.Y).CellStatus == 100 + id)
            {
                returning = false;
                targetRange = -1;
            }
            else if (targetRange < 0)
            {
                targetRange = Random.Range(Values.instance.MinTargetRange, Values.instance.MaxTargetRange + 1);
            }

            GridPosition home = gridPosition;
            int distance = targetRange < 0 ? -1 : NearestOwnCell(ref home);
            if (distance > 0 && (returning || distance >= targetRange))
            {
                // Reduce the larger of the row/column differences, unless that is a reverse.
                returning = true;
                int dx = home.X - gridPosition.X;
                int dy = home.Y - gridPosition.Y;
                UnitDirection vertical = dx > 0 ? UnitDirection.Up : UnitDirection.Down;
                UnitDirection horizontal = dy > 0 ? UnitDirection.Right : UnitDirection.Left;
                direction = System.Math.Abs(dx) >= System.Math.Abs(dy) ? vertical : horizontal;
                if (direction == reverse)
                {
                    direction = direction == vertical ? horizontal : vertical;
                }
            }
            else if (--cellsUntilTurn <= 0)
            {
                // A quarter turn clockwise (+1) or counter-clockwise (+3).
                direction = (UnitDirection)(((int)previousDirection + (Random.Range(0, 2) == 0 ? 1 : 3)) % 4);
                cellsUntilTurn = Random.Range(Values.instance.MinActionRange, Values.instance.MaxActionRange + 1);
            }

            if (!IsSafe(direction))
            {
                for (int i = 0; i < steps.Length; i++)
                {
                    if ((UnitDirection)i != reverse && IsSafe((UnitDirection)i))
                    {
                        direction = (UnitDirection)i;
                        break;
                    }
                }
            }
            ChooseDirection(direction);
        }

        // The next cell that way is unsafe when it is off the grid, border, or this unit's trail.
        private bool IsSafe(UnitDirection direction)
        {
            GridPosition next = gridPosition + steps[(int)direction];
            GridCell[][] cells = GridManager.instance.GridCells;
            if (next.X < 0 || next.Y < 0 || next.X >= cells.Length || next.Y >= cells[next.X].Length)
            {
                return false;
            }
            int status = GridManager.instance.GetGridCell(next.X, next.Y).CellStatus;
            return status != -1 && status != 200 + id;
        }

        // Manhattan distance to the nearest cell owned by this unit, or -1 if it owns none.
        private int NearestOwnCell(ref GridPosition nearest)
        {
            GridCell[][] cells = GridManager.instance.GridCells;
            int best = -1;
            for (int i = 0; i < cells.Length; i++)
            {
                for (int j = 0; j < cells[i].Length; j++)
                {
                    if (cells[i][j].OwnerId == id || cells[i][j].CellStatus == 100 + id)
                    {
                        int distance = System.Math.Abs(i - gridPosition.X) + System.Math.Abs(j - gridPosition.Y);
                        if (best < 0 || distance < best)
                        {
                            best = distance;
                            nearest = new GridPosition(i, j);
                        }
                    }
                }
            }
            return best;
        }

        private void Update()
        {
            if (transform.position == nextTransformPosition)
            {
                Decide();
            }
            Move();
        }
    }
}
