/*
 * Keeps one SkinHandler per scene and holds the skin sprites. It stores the chosen skin index and
 * two add-on names in PlayerPrefs, and selecting a skin saves it before raising OnSkinUpdated.
 */
using UnityEngine;

namespace MimeMex {
	/// <summary>
	/// Holds the skin sprites and the player's choice; skins[0] is the default, body_default.
	/// </summary>
	public class SkinHandler : MonoBehaviour {
		public static SkinHandler instance;

		public delegate void SkinEvent();
		public static event SkinEvent OnSkinUpdated;

		public Sprite[] skins;

		/// <summary>
		/// A second SkinHandler destroys its own object, leaving the first one as instance.
		/// </summary>
		private void Awake() {
			if (instance == null) {
				instance = this;
			} else if (instance != this) {
				Destroy(gameObject);
			}
		}

		public Sprite GetPlayerSkin() {
			// Indexes skins with the saved index, which is 0 when none is saved. An index past the
			// end of the array throws.
			return skins[SelectedSkin];
		}

		public void SelectSkin(int index) {
			SelectedSkin = index;
			// Raised after saving, so listeners read the new SelectedSkin.
			if (OnSkinUpdated != null) {
				OnSkinUpdated();
			}
		}

		public int SelectedSkin {
			get {
				return PlayerPrefs.GetInt("SelectedSkin", 0);
			}
			set {
				PlayerPrefs.SetInt("SelectedSkin", value);
			}
		}

		public string SelectedAddonOne {
			get {
				return PlayerPrefs.GetString("SelectedAddonOne", "");
			}
			set {
				PlayerPrefs.SetString("SelectedAddonOne", value);
			}
		}

		public string SelectedAddonTwo {
			get {
				return PlayerPrefs.GetString("SelectedAddonTwo", "");
			}
			set {
				PlayerPrefs.SetString("SelectedAddonTwo", value);
			}
		}
	}
}
