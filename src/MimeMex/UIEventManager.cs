using UnityEngine;

namespace MimeMex {
	public class UIEventManager : MonoBehaviour {
		/// <summary>
		/// 0-3 are Up, Right, Down, Left; 4 and 5 are the combined buttons Player reads.
		/// </summary>
		public delegate void DirectionButtonClickEvent(int direction);
		public static event DirectionButtonClickEvent OnDirectionButtonClick;

		public void DirectionButtonClick(int direction) {
			if (OnDirectionButtonClick != null) {
				OnDirectionButtonClick(direction);
			}
		}
	}
}
