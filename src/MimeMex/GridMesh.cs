/*
 * Builds one mesh of RowCount by ColumnCount square cells, each a quad of four vertices and two
 * triangles. The texture coordinates of each cell pick one of three vertical strips of the
 * texture, and its vertex colours can fade to a new colour. CreateGridMesh must run before
 * ChangeGridColor or LateUpdate, because it creates the mesh and the arrays they use.
 * ChangeGridColor swaps a cell's strip at once and hands its colour change to a coroutine run by
 * Timing. The coroutine and LateUpdate share the colors array, and LateUpdate copies it into the
 * mesh every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace MimeMex
{
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class GridMesh : MonoBehaviour
	{
		Color32[] colors;
		/// <summary>
		/// One flag per vertex, set while a coroutine is fading that vertex.
		/// </summary>
		bool[] colors_dirty;

		int ColumnCount;
		public Color32 DefaultColor;

		float GridSize;
		Mesh mesh;
		MeshFilter meshFilter;
		int RowCount;



		int[] triangles;

		/// <summary>
		/// 0 is original color, 1 is error color, 2, 3 might be animation colors
		///  u         ^ t
		/// 0.0~0.33(0)/0.33~0.66(1)
		///
		///
		///  u        ^ t
		/// 0.66~1(2)/0.0~0.33(3)
		/// </summary>
		Vector2[] uvs;

		Vector3[] vertices;

		/// <summary>
		/// UV corners that bound the three strips: u 0 to 0.33, 0.33 to 0.66, and 0.66 to 1, each
		/// spanning the full v range.
		/// </summary>
		Vector2 v2_0_0 = new Vector2(0, 0);
		Vector2 v2_0_1 = new Vector2(0, 1);
		Vector2 v2_033_0 = new Vector2(0.33f, 0);
		Vector2 v2_033_1 = new Vector2(0.33f, 1);
		Vector2 v2_066_0 = new Vector2(0.66f, 0);
		Vector2 v2_066_1 = new Vector2(0.66f, 1);
		Vector2 v2_1_0 = new Vector2(1,0);
		Vector2 v2_1_1 = new Vector2(1, 1);
		void Awake()
		{
			GridSize = Values.instance.GridSize;
			meshFilter = GetComponent<MeshFilter>();
		}

		void OnDestroy()
		{
			// A mesh made with new Mesh is not freed along with the object, so it is destroyed
			// here.
			Destroy(mesh);
		}

		public void ChangeGridColor(int rowIndex, int columnIndex, Color color, int type, float timestamp)
		{
			ChangeGridColor(rowIndex, columnIndex, (Color32)color, type, timestamp);
		}

		public void ChangeGridColor(int rowIndex, int columnIndex, Color32 color, int type, float timestamp)
		{
			// In a mesh of 10 columns, cell (2, 3) is cell 23, and its vertices start at 92.
			int i = rowIndex * ColumnCount + columnIndex;
			int j = i * 4;

			if (type == 0) {
				uvs [j] = v2_0_1;
				uvs [j + 1] = v2_033_1;
				uvs [j + 2] = v2_0_0;
				uvs [j + 3] = v2_033_0;
			} else if (type == 1) {
				uvs [j] = v2_033_1;
				uvs [j + 1] = v2_066_1;
				uvs [j + 2] = v2_033_0;
				uvs [j + 3] = v2_066_0;

			} else if (type == 2) {
				uvs [j] = v2_066_1;
				uvs [j + 1] = v2_1_1;
				uvs [j + 2] = v2_066_0;
				uvs [j + 3] = v2_1_0;

			} else if (type == 3) {
				// Type 3 reuses the strip of type 0.
				Debug.Log ("ChangeGridColor type == 3");

				uvs [j] = v2_0_1;
				uvs [j + 1] = v2_033_1;
				uvs [j + 2] = v2_0_0;
				uvs [j + 3] = v2_033_0;

			}

			mesh.uv = uvs;

			// Seconds since timestamp, which must be on the realtimeSinceStartup clock. Past 0.4
			// seconds both fade times become -1, so the coroutine skips its fade and sets the
			// colour after one frame.
			float remainingTime = Time.realtimeSinceStartup - timestamp;
			float glowTime = UnityEngine.Random.Range (0.2f, 0.4f);
			float noGlowTime = UnityEngine.Random.Range (0.1f, 0.2f);

			if (remainingTime > 0.4f) {
				glowTime = -1f;
				noGlowTime = -1f;
			}
			// Type 0 fades over 0.2 to 0.4 seconds and type 1 over 0.1 to 0.2 seconds. Other types
			// overwrite colors at once, and the change appears at the next LateUpdate.
			if (type == 0) {
				Timing.RunCoroutine (coloring (j, j + 1, j + 2, j + 3, color, glowTime));
			} else if (type == 1) {
				Timing.RunCoroutine (coloring (j, j + 1, j + 2, j + 3, color, noGlowTime));
			} else {
				//if it is glow, modify glow colors rightaway
				colors [j] = color;
				colors [j + 1] = color;
				colors [j + 2] = color;
				colors [j + 3] = color;
			}
		}

		IEnumerator<float> coloring(int i,int j,int k,int l, Color32 color,float time)

		{

			while (colors_dirty[i] && colors_dirty[j] && colors_dirty[k] && colors_dirty[l]) {
				yield return 0; //wait and check it again next frame
			}

			// Marks the four vertices so that a later call for the same cell waits until this fade
			// ends.
			colors_dirty [i] = true;
			colors_dirty [j] = true;
			colors_dirty [k] = true;
			colors_dirty [l] = true;

			Color32 starting_i = colors [i];
			Color32 starting_j = colors [j];
			Color32 starting_k = colors [k];
			Color32 starting_l = colors [l];

			// Color32.Lerp clamps its factor to 0..1, so a negative start holds the old colour.
			// Starting at -0.3 with time 0.3 waits about 0.3 seconds, then fades for 0.3.
			float elapsedTime = UnityEngine.Random.Range (-0.5f, 0f); //starting time, if negative, delayed before starting glow

			while (elapsedTime < time) {
				colors [i] = Color32.Lerp (starting_i, color, (elapsedTime / time));
				colors [j] = Color32.Lerp (starting_j, color, (elapsedTime / time));
				colors [k] = Color32.Lerp (starting_k, color, (elapsedTime / time));
				colors [l] = Color32.Lerp (starting_l, color, (elapsedTime / time));
				elapsedTime += Time.deltaTime;

				yield return 0;
			}

			yield return 0;

			// Sets the exact target, because the loop's last step stops short of factor 1.
			colors [i] = color;
			colors [j] = color;
			colors [k] = color;
			colors [l] = color;

			colors_dirty [i] = false;
			colors_dirty [j] = false;
			colors_dirty [k] = false;
			colors_dirty [l] = false;
			yield return 0;
		}

		public void CreateGridMesh(Vector3 position, int rowCount, int columnCount, int type)
		{
			RowCount = rowCount;
			ColumnCount = columnCount;
			transform.position = position;
			Vector3 localOrigin = Vector3.zero;

			int gridCount = RowCount * ColumnCount;
			int vertexCount = gridCount * 4;
			int trianglesCount = gridCount * 2 * 3;


			// Cell size along the object's up and right axes.
			Vector3 sizeUp = transform.up * GridSize;
			Vector3 sizeRight = transform.right * GridSize;

			Destroy(mesh);
			mesh = new Mesh();
			vertices = new Vector3[vertexCount];
			triangles = new int[trianglesCount];
			uvs = new Vector2[vertexCount];
			colors = new Color32[vertexCount];
			colors_dirty = new bool[vertexCount];
			for (int i = 0; i < colors_dirty.Length; i++) {
				colors_dirty [i] = false;
			}

			for (int i = 0; i < RowCount; i++)
			{
				for (int j = 0; j < ColumnCount; j++)
				{
					int gridIndex = i * ColumnCount + j;
					int verticesOffset = gridIndex * 4;
					int trianglesOffset = gridIndex * 6;

					// Vertices run top-left, top-right, bottom-left, bottom-right. Triangles 0-1-3
					// and 0-3-2 wind clockwise when seen from negative z, the side Unity treats as
					// front.
					vertices[verticesOffset + 0] = localOrigin + (i + 1) * sizeUp + j * sizeRight;
					vertices[verticesOffset + 1] = localOrigin + (i + 1) * sizeUp + (j + 1) * sizeRight;
					vertices[verticesOffset + 2] = localOrigin + i * sizeUp + j * sizeRight;
					vertices[verticesOffset + 3] = localOrigin + i * sizeUp + (j + 1) * sizeRight;

					triangles[trianglesOffset + 0] = verticesOffset + 0;
					triangles[trianglesOffset + 1] = verticesOffset + 1;
					triangles[trianglesOffset + 2] = verticesOffset + 3;
					triangles[trianglesOffset + 3] = verticesOffset + 0;
					triangles[trianglesOffset + 4] = verticesOffset + 3;
					triangles[trianglesOffset + 5] = verticesOffset + 2;


					// A type other than 0, 1 or 2 leaves the cell's coordinates at (0, 0).
					if (type == 0) {
						uvs [verticesOffset + 0] = v2_0_1;
						uvs [verticesOffset + 1] = v2_033_1;
						uvs [verticesOffset + 2] = v2_0_0;
						uvs [verticesOffset + 3] = v2_033_0;
					} else if (type == 1) {
						uvs [verticesOffset + 0] = v2_033_1;
						uvs [verticesOffset + 1] = v2_066_1;
						uvs [verticesOffset + 2] = v2_033_0;
						uvs [verticesOffset + 3] = v2_066_0;

					} else if (type == 2) {
						uvs [verticesOffset + 0] = v2_066_1;
						uvs [verticesOffset + 1] = v2_1_1;
						uvs [verticesOffset + 2] = v2_066_0;
						uvs [verticesOffset + 3] = v2_1_0;
					}

					// colors are set in mesh.colors at LateUpdate
					colors[verticesOffset + 0] = DefaultColor;
					colors[verticesOffset + 1] = DefaultColor;
					colors[verticesOffset + 2] = DefaultColor;
					colors[verticesOffset + 3] = DefaultColor;
				}
			}
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.uv = uvs; 
			mesh.colors32 = colors;
			// Marks the mesh as often updated, as LateUpdate does with its colours.
			mesh.MarkDynamic();
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			meshFilter.mesh = mesh;
		}

		public bool GetGridIndexes(Vector3 position, out int rowIndex, out int columnIndex)
		{
			// A position outside the mesh clamps to the nearest edge cell and returns false. A bad
			// row returns at once, while a bad column returns only after the row is set.
			float xOffset = position.x - transform.position.x;
			float yOffset = position.y - transform.position.y;

			bool valid = true;

			if (xOffset < 0)
			{
				columnIndex = 0;
				valid = false;
			}
			else if (xOffset >= Width)
			{
				columnIndex = ColumnCount - 1;
				valid = false;
			}
			else {
				columnIndex = Mathf.FloorToInt(xOffset / GridSize);
			}

			if (yOffset < 0)
			{
				rowIndex = 0;
				return false;
			}
			else if (yOffset >= Height)
			{
				rowIndex = RowCount - 1;
				return false;
			}
			rowIndex = Mathf.FloorToInt(yOffset / GridSize);

			return valid;
		}

		public Vector3 GetGridPosition(int rowIndex, int columnIndex)
		{
			// Local offset of a cell's centre from the mesh origin. With GridSize 1, row 2 and
			// column 3 give (3.5, 2.5, 0).
			return Vector3.up * rowIndex * GridSize + Vector3.right * columnIndex * GridSize + new Vector3(1,1,0) * GridSize / 2;
		}

		void LateUpdate()
		{
			// Colours written by coroutines or by ChangeGridColor reach the mesh here, once per
			// frame.
			mesh.colors32 = colors;
		}

		void OnDrawGizmos()
		{
			Gizmos.color = Color.cyan;
			// Outlines the mesh area and draws a short line from its origin along -forward.
			Gizmos.DrawWireCube(transform.position + new Vector3(Width / 2f, Height / 2f, 0), new Vector3(ColumnCount * GridSize, RowCount * GridSize, 0.0001f));
			Gizmos.DrawLine(transform.position, transform.position - transform.forward);
		}

		public float Height
		{
			get { return RowCount * GridSize; }
		}

		public float Width
		{
			get { return ColumnCount * GridSize; }
		}

	}
}
