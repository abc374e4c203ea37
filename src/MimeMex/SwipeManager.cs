using UnityEngine;

namespace MimeMex {
	/// <summary>
	/// Turns a pointer drag of at least minSwipeDistance pixels into a Swipe along its longer axis.
	/// </summary>
	public class SwipeManager : MonoBehaviour {
		public delegate void OnSwipeDetectedHandler(Swipe swipeDirection);
		public static event OnSwipeDetectedHandler OnSwipeDetected;

		public float minSwipeDistance = 50f;

		private Vector2 start;

		private void Update() {
			if (Input.GetMouseButtonDown(0)) {
				start = (Vector2)Input.mousePosition;
			}
			if (Input.GetMouseButtonUp(0)) {
				Vector2 delta = (Vector2)Input.mousePosition - start;
				if (delta.magnitude < minSwipeDistance) {
					return;
				}
				Swipe swipe;
				if (System.Math.Abs(delta.x) > System.Math.Abs(delta.y)) {
					swipe = delta.x > 0 ? Swipe.Right : Swipe.Left;
				} else {
					swipe = delta.y > 0 ? Swipe.Up : Swipe.Down;
				}
				if (OnSwipeDetected != null) {
					OnSwipeDetected(swipe);
				}
			}
		}
	}
}
