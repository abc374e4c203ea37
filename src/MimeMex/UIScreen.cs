using DG.Tweening;
using UnityEngine;

namespace MimeMex {
	/// <summary>
	/// A screen whose panel is shown while its type is the current screen and hidden when it is left.
	/// </summary>
	public class UIScreen : MonoBehaviour {
		public UIScreenType screenType;
		public GameObject panel;
		public float animSpeed = 4f;

		protected virtual void OnEnable() {
			UIScreenController.OnScreenChanged += Handle_OnScreenChange;
		}

		protected virtual void OnDisable() {
			UIScreenController.OnScreenChanged -= Handle_OnScreenChange;
		}

		protected virtual void Start() {
			panel.SetActive(UIScreenController.instance.CurrentScreenType == screenType);
		}

		protected virtual void Handle_OnScreenChange(UIScreenType current, UIScreenType previous) {
			CanvasGroup cg = panel.GetComponent<CanvasGroup>();
			if (current == screenType) {
				panel.SetActive(true);
				if (cg != null) {
					DOTween.To(() => cg.alpha, x => cg.alpha = x, 1, 1f / animSpeed);
				}
			} else if (previous == screenType) {
				if (cg != null) {
					cg.alpha = 0;
				}
				panel.SetActive(false);
			}
		}
	}
}
