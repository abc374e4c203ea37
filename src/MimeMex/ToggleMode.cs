/*
 * On and Off, with the values 0 and 1 set explicitly.
 */
namespace MimeMex {
	public enum ToggleMode {
		On = 0,
		Off = 1
	}
}
