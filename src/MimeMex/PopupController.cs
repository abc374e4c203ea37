using UnityEngine;
using UnityEngine.UI;

namespace MimeMex {
	/// <summary>
	/// Opens one popup at a time: every Popup hears OnPopupOpened and shows itself only if the type
	/// matches.
	/// </summary>
	public class PopupController : MonoBehaviour {
		public static PopupController instance;

		public delegate void PopupEvent(PopupType popupType);
		public static event PopupEvent OnPopupOpened;
		public static event PopupEvent OnPopupClosed;

		public Text shareScreenshotMessage;

		private PopupType current = PopupType.None;

		private void Awake() {
			if (instance == null) {
				instance = this;
			} else if (instance != this) {
				Destroy(gameObject);
			}
		}

		public void OpenPopup(PopupType type) {
			current = type;
			if (OnPopupOpened != null) {
				OnPopupOpened(type);
			}
		}

		/// <summary>
		/// Hides every popup, then raises OnPopupClosed with the type that was open.
		/// </summary>
		public void CloseAll() {
			PopupType closed = current;
			current = PopupType.None;
			if (OnPopupOpened != null) {
				OnPopupOpened(PopupType.None);
			}
			if (OnPopupClosed != null) {
				OnPopupClosed(closed);
			}
		}

		public void OpenScreenShotSharePopup(bool conquered) {
			shareScreenshotMessage.text = conquered ? LanguageHandler.language.shareScreenshot.concure : LanguageHandler.language.shareScreenshot.message;
			OpenPopup(PopupType.ShareScreenshot);
		}

		public bool ChangeControllerShowed {
			get {
				return PlayerPrefs.GetInt("ChangeControllerShowed", 0) == 1;
			}
			set {
				PlayerPrefs.SetInt("ChangeControllerShowed", value == true ? 1 : 0);
			}
		}

		public bool TutorialShowed {
			get {
				return PlayerPrefs.GetInt("TutorialShowed", 0) == 1;
			}
			set {
				PlayerPrefs.SetInt("TutorialShowed", value == true ? 1 : 0);
			}
		}
	}
}
