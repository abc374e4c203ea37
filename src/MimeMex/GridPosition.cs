namespace MimeMex {
	/// <summary>
	/// A grid cell index: X is the row, Y the column.
	/// </summary>
	public struct GridPosition {
		public int X;
		public int Y;

		public GridPosition(int x, int y) {
			X = x;
			Y = y;
		}

		public static GridPosition operator +(GridPosition a, GridPosition b) {
			return new GridPosition(a.X + b.X, a.Y + b.Y);
		}
	}
}
