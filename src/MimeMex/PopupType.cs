/*
 * Popup kinds, where None = 0 means no popup is shown.
 */
namespace MimeMex {
	public enum PopupType {
		None = 0,
		SwichController,
		ShareScreenshot,
		Tutorial,
		Congrats,
		ShareCurrentSkin,
		OldUnlockOnline,
		ConnectionLost,
		WaitForOnline,
		OnlineUnlocked
	}
}
