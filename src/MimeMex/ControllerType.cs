/*
 * Input schemes: swipe, or a D-pad on the left or right.
 */
namespace MimeMex {
	public enum ControllerType {
		Swipe = 0,
		DPadLeft,
		DPadRight
	}
}
