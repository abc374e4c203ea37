/*
 * In Start, fills the content with one Image per skin, named after its sprite. It shifts the
 * content by the selected index times itemWidth, and picking an item saves the skin before
 * recentring.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex {
	/// <summary>
	/// A horizontal list with one image per skin, laid out itemWidth apart.
	/// </summary>
	public class SkinListView : MonoBehaviour {
		public RectTransform content;
		public float itemWidth = 200f;

		private void Start() {
			foreach (Sprite skin in SkinHandler.instance.skins) {
				GameObject item = new GameObject(skin.name);
				Image image = item.AddComponent<Image>();
				image.sprite = skin;
				item.transform.SetParent(content);
			}
		}

		public void MakeSelectedCenter() {
			// For example, index 2 with an itemWidth of 200 puts the content at x = -400 and keeps
			// its y.
			content.anchoredPosition = new Vector2(-SkinHandler.instance.SelectedSkin * itemWidth, content.anchoredPosition.y);
		}

		public void PickItem(int index) {
			SkinHandler.instance.SelectSkin(index);
			MakeSelectedCenter();
		}
	}
}
