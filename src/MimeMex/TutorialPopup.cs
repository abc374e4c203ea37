/*
 * A popup that fills its two texts from the current language at Start, and whose Close records the
 * tutorial as seen before closing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex {
	public class TutorialPopup : Popup {
		public delegate void TutorialEvent();
		public static event TutorialEvent OnTutorialClosed;

		public Text messageOne;
		public Text messageTwo;

		private void Start() {
			messageOne.text = LanguageHandler.language.tutorial.message_one;
			messageTwo.text = LanguageHandler.language.tutorial.message_two;
		}

		/// <summary>
		/// Marks the tutorial as shown, closes it and raises OnTutorialClosed.
		/// </summary>
		public void Close() {
			// Saved first, so handlers of OnPopupClosed and OnTutorialClosed already read
			// TutorialShowed as true.
			PopupController.instance.TutorialShowed = true;
			PopupController.instance.CloseAll();
			if (OnTutorialClosed != null) {
				OnTutorialClosed();
			}
		}
	}
}
