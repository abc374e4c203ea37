/*
 * Maps the saved sound mode onto AudioListener.volume: full volume when on, zero when off. Start
 * applies the saved mode, and SoundToggle flips, saves and reapplies it.
 */
using UnityEngine;

namespace MimeMex {
	public class SoundManager : MonoBehaviour {
		public static SoundManager instance;

		private void Awake() {
			if (instance == null) {
				instance = this;
			} else if (instance != this) {
				Destroy(gameObject);
			}
		}

		private void Start() {
			ApplySoundMode();
		}

		public void SoundToggle() {
			// Any stored value other than On becomes On when toggled.
			SoundMode = SoundMode == ToggleMode.On ? ToggleMode.Off : ToggleMode.On;
			ApplySoundMode();
		}

		private void ApplySoundMode() {
			AudioListener.volume = SoundMode == ToggleMode.On ? 1 : 0;
		}

		/// <summary>
		/// Stored as an int under "SoundMode", so a fresh install reads On (0).
		/// </summary>
		public ToggleMode SoundMode {
			get {
				return (ToggleMode)PlayerPrefs.GetInt("SoundMode", 0);
			}
			set {
				PlayerPrefs.SetInt("SoundMode", (int)value);
			}
		}
	}
}
