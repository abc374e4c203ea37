using System.Collections.Generic;

namespace MimeMex {
	public static class FloodFill {
		/// <summary>
		/// Sets true every false cell 4-connected to (x, y); x indexes the outer array. Uses its own
		/// stack, so a large area cannot overflow the call stack.
		/// </summary>
		public static void Fill(bool[][] visited, int x, int y) {
			Stack<int[]> stack = new Stack<int[]>();
			stack.Push(new int[] { x, y });
			while (stack.Count > 0) {
				int[] cell = stack.Pop();
				int i = cell[0];
				int j = cell[1];
				if (i < 0 || i >= visited.Length || j < 0 || j >= visited[i].Length || visited[i][j]) {
					continue;
				}
				visited[i][j] = true;
				stack.Push(new int[] { i + 1, j });
				stack.Push(new int[] { i - 1, j });
				stack.Push(new int[] { i, j + 1 });
				stack.Push(new int[] { i, j - 1 });
			}
		}
	}
}
