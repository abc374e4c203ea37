/*
 * Player = 0, and AI is the only other kind.
 */
namespace MimeMex {
	public enum UnitType {
		Player = 0,
		AI
	}
}
