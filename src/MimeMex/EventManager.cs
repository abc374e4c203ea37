/*
 * Relays parameterless actions as static events: each public method raises its own event only when
 * at least one handler is subscribed, so a call with no listeners does nothing. Handlers run
 * synchronously, in subscription order, before the method returns.
 */
using UnityEngine;

namespace MimeMex {
	/// <summary>
	/// Buttons call these methods; UIScreenController listens to the events.
	/// </summary>
	public class EventManager : MonoBehaviour {
		public delegate void GameEvent();
		public static event GameEvent OnStartGame;
		public static event GameEvent OnBackToMenu;
		public static event GameEvent OnGameOver;
		public static event GameEvent OnItemBought;
		public static event GameEvent OnOpenEntities;

		public void StartGame() {
			if (OnStartGame != null) {
				OnStartGame();
			}
		}

		public void BackToMenu() {
			if (OnBackToMenu != null) {
				OnBackToMenu();
			}
		}

		public void GameOver() {
			if (OnGameOver != null) {
				OnGameOver();
			}
		}

		public void ItemBought() {
			if (OnItemBought != null) {
				OnItemBought();
			}
		}

		public void OpenEntities() {
			if (OnOpenEntities != null) {
				OnOpenEntities();
			}
		}
	}
}
