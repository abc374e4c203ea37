/*
 * Closes every open popup through PopupController, then raises OnChangeControllerClosed if
 * anything is subscribed to it.
 */
namespace MimeMex {
	public class ChangeControllerPopup : Popup {
		public delegate void ChangeControllerEvent();
		public static event ChangeControllerEvent OnChangeControllerClosed;

		public void Close() {
			PopupController.instance.CloseAll();
			if (OnChangeControllerClosed != null) {
				OnChangeControllerClosed();
			}
		}
	}
}
