/*
 * Directions in clockwise order from Up = 0.
 */
namespace MimeMex {
	public enum UnitDirection {
		Up = 0,
		Right,
		Down,
		Left
	}
}
