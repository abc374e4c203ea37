/*
 * Keeps one square grid of areaSize by areaSize cells, split into a square array of GridMesh
 * children with submeshSize cells per side. CreateGridMeshes must run before the other methods,
 * since it fills the sizes and the array that they read. A global row and column index maps to a
 * submesh by division and to a cell inside it by remainder. Rows run along world y and columns
 * along x, starting at the world origin.
 */
using UnityEngine;
using MimeMex;
using UnityEngine.UI;


public class GridMeshHandler : MonoBehaviour {


	public static GridMeshHandler instance;


	public GridMesh meshesPrefab;

	/// <summary>
	/// Indexed as [row block][column block]; each entry covers submeshSize by submeshSize cells.
	/// </summary>
	GridMesh[][] gridMeshes;

	int areaSize;

	int subMeshAxisCount;

	float subMeshEdgeLength;

	int submeshSize;


	void Awake()
	{
		Debug.Log ("GridMeshHandler Awake");
		if (instance == null) {
			instance = this;
		} else {
			// A later handler is the duplicate: it is destroyed, and the stored instance stays.
			Destroy (this);
		}



	}

	public void ChangeGridColor(int rowIndex, int columnIndex, Color color, int type,float timestamp)
	{
		// Indices must lie in 0..areaSize-1. With submeshSize 10, row 23 and column 7 go to
		// gridMeshes[2][0] as local cell (3, 7).
		gridMeshes[rowIndex / submeshSize][columnIndex / submeshSize].ChangeGridColor(rowIndex % submeshSize, columnIndex % submeshSize, (Color32)color, type ,timestamp);
	}

	public void CreateGridMeshes(int areaSize)
	{
		foreach (Transform child in transform) {
			Destroy (child.gameObject);
		}
		this.areaSize = areaSize;
		Vector3 pos = Vector3.zero;
		Quaternion quat = Quaternion.identity;

		//get submesh size, the largest divisor below 16

		submeshSize = 0;
		// For areaSize 20 the loop keeps 2, 4, 5 and then 10. For a prime such as 17 the value
		// stays 0, and the branch below pauses the editor with Debug.Break.
		for (int i = 2; i < 16; i++) {
			if(areaSize % i == 0){
				submeshSize = i;
			}
		}
		subMeshEdgeLength = submeshSize * Values.instance.GridSize;
		if (submeshSize != 0)
		{
			Debug.Log("Target : " + submeshSize);

			subMeshAxisCount = areaSize / submeshSize;
			gridMeshes = new GridMesh[subMeshAxisCount][];

			for (int i = 0; i < subMeshAxisCount; i++)
			{				
				gridMeshes[i] = new GridMesh[subMeshAxisCount];

				for (int j = 0; j < subMeshAxisCount; j++)
				{
					GridMesh g = Instantiate(meshesPrefab, pos, quat, gameObject.transform);
					// Each submesh is placed at its block's world corner, so the blocks tile with
					// no gap.
					g.CreateGridMesh(new Vector3(j * subMeshEdgeLength, i * subMeshEdgeLength, 0), submeshSize, submeshSize, 0);
					gridMeshes[i][j] = g;

				}
			}
		}
		else {
			Debug.Break ();
		}
	}

	public bool GetGridIndexes(Vector3 position, out int rowIndex, out int columnIndex)
	{
		rowIndex = 0;
		columnIndex = 0;
		// Truncation picks the block and the remainder picks the cell inside it. With GridSize 1
		// and submeshSize 10, x 23.5 gives block 2, offset 3.5, and column 23.
		rowIndex = (int)(position.y / subMeshEdgeLength);
		columnIndex = (int)(position.x / subMeshEdgeLength);

		float yOffset = position.y - subMeshEdgeLength * rowIndex;
		float xOffset = position.x - subMeshEdgeLength * columnIndex;

		rowIndex *= submeshSize;
		columnIndex *= submeshSize;

		rowIndex += (int)(yOffset / Values.instance.GridSize);
		columnIndex += (int)(xOffset / Values.instance.GridSize);

		// Out-of-range results are clamped to the nearest edge cell, so every position returns
		// true.
		if (rowIndex < 0)
		{
			rowIndex = 0;
		}
		else if (rowIndex >= areaSize)
		{
			rowIndex = areaSize - 1;
		}

		if (columnIndex < 0)
		{
			columnIndex = 0;
		}
		else if (columnIndex >= areaSize)
		{
			columnIndex = areaSize - 1;
		}
		return true;
	}

	public Vector3 GetGridPosition(int rowIndex, int columnIndex)
	{
		float gridSize = Values.instance.GridSize;

		// Centre of the cell in world space. With GridSize 1, row 2 and column 3 give (3.5, 2.5,
		// 0).
		return new Vector3( columnIndex * gridSize + gridSize/2,rowIndex * gridSize + gridSize/2 , 0);
	}

}
