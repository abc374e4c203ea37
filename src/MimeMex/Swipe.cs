/*
 * Swipe directions: four straight, four diagonal, and None = 0.
 */
namespace MimeMex {
	public enum Swipe {
		None = 0,
		Up,
		Down,
		Left,
		Right,
		UpLeft,
		UpRight,
		DownLeft,
		DownRight

	}
}
