using UnityEngine;
using UnityEngine.UI;

namespace MimeMex {
	public class LoadingScreen : UIScreen {
		public static LoadingScreen instance;

		public Text messageText;

		private void Awake() {
			if (instance == null) {
				instance = this;
			} else if (instance != this) {
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// A null message shows the language's searching text.
		/// </summary>
		public void SetMessage(string message) {
			messageText.text = message == null ? LanguageHandler.language.loading.searching : message;
		}
	}
}
