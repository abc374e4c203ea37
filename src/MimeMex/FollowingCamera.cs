using DG.Tweening;
using UnityEngine;

namespace MimeMex {
	/// <summary>
	/// Sits on the main camera and keeps the target in the middle of the view.
	/// </summary>
	public class FollowingCamera : MonoBehaviour {
		public Transform target;

		public void SetTarget(Transform t) {
			target = t;
		}

		private void LateUpdate() {
			if (target != null) {
				transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
			}
		}

		public void ZoomIn() {
			DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, Values.instance.MinimumCameraSize, Values.instance.ZoomSpeed);
		}

		public void ZoomOut() {
			DOTween.To(() => Camera.main.orthographicSize, x => Camera.main.orthographicSize = x, Values.instance.MaximumCameraSize, Values.instance.ZoomSpeed);
		}

		/// <summary>
		/// The main camera's view in world units, widened by extra on each axis.
		/// </summary>
		public static Bounds OrthographicBounds(float extra) {
			Camera cam = Camera.main;
			float height = 2 * cam.orthographicSize;
			float width = height * Screen.width / Screen.height;
			return new Bounds(cam.transform.position, new Vector3(width + extra, height + extra, 0));
		}
	}
}
