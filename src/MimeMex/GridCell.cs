/*
 * Holds one grid cell's status code, owner, colored flag and last-change time. Setting the status
 * stamps the time, keeps the prior status, clears the colored flag and derives the owner from the
 * new code.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MimeMex
{ 
    public class GridCell 
    {
        private int cellStatus = 500;
        public bool isColored = false;
        private int ownerId = -1;

        private int previousCellStatus = 500;
     
        public GridPosition position = new GridPosition(0, 0);

        public List<int> statusActions = new List<int>();

        public float timestamp; 
      
        public GridCell()
        {}
        
        /// <summary>
        /// Returns every field to its initializer values and clears the action list in place.
        /// </summary>
        public void ResetCell()
        {
            cellStatus = 500;
            previousCellStatus = 500;
            isColored = false;
            timestamp = 0f;
            ownerId = -1;
            statusActions.Clear();
            position.X = 0;
            position.Y = 0;
        }

        // status <-> owner
        public int CellStatus
        {
            get { return cellStatus; }
            set {
                timestamp = Time.realtimeSinceStartup;
                isColored = false;
                previousCellStatus = cellStatus;
                cellStatus = value;
                // Codes 100 to 199 carry the owner in their last two digits, so 137 gives owner
                // 37. Codes 500 and -1 clear the owner, and any other code leaves it unchanged.
                if (value >= 100 && value < 200)
                    ownerId = value % 100;
                else if (value == 500 || value == -1)
                    ownerId = -1;
                if (value == 500)
                    ownerId = -1;
            }
        }
        
        public int OwnerId
        {
            get { return ownerId; }
            set { ownerId = value; }
        }

        public int PreviousCellStatus
        {
            get { return previousCellStatus; }
        }
    }
}
