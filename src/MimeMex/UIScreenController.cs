/*
 * A singleton MonoBehaviour that tracks the active UI screen and broadcasts each change. While
 * enabled it subscribes to EventManager game events and maps each one, through ChangeScreen, to a
 * UIScreenType. ChangeScreen records the previous and current screen and raises the static
 * OnScreenChanged. It also keeps a persistent session count in PlayerPrefs: Start adds one, and
 * resuming after a pause of at least 60 seconds adds another and resets the in-memory play count.
 * Awake initializes languages, the frame rate and DOTween before any screen is opened.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace MimeMex {
	public class UIScreenController : MonoBehaviour {

		public delegate void ScreenChangeEvent( UIScreenType current, UIScreenType previous );
		/// <summary>
		/// Subscribers receive the new screen first and the one before it second.
		/// </summary>
		public static event ScreenChangeEvent OnScreenChanged;
		private UIScreenType			currentScreenType;
		private bool					facebookPageOpening = false;

		public static UIScreenController instance;
		private bool					leftApp = false;
		private float					playCount;
		private UIScreenType			previousScreenType;
		/// <summary>
		/// Starts at the time the object is created, so a resume with no recorded pause is measured
		/// from then.
		/// </summary>
		private System.DateTime			pauseTime = System.DateTime.Now;

		public string					storePageURL = "http://www.google.com";
		public string					storePageURLRate = "http://www.google.com";

		public delegate void SessionEvent();
		public static event SessionEvent OnSessionCountChanged;

		private void AndroidSocialGate_OnShareIntentCallback( bool arg1, string arg2 ) {
		}

		/// <summary>
		/// The first instance becomes the singleton. Destroy takes effect only after the current
		/// frame's update, so the lines after it still run for a duplicate.
		/// </summary>
		private void Awake()
		{
			if( instance == null ) {
				instance = this;
			}
			else if( instance != this ) {
				Destroy( gameObject );
			}
			LanguageHandler.InitializeLanguage();
			Application.targetFrameRate = 60;
			DOTween.Init();
		}

		/// <summary>
		/// previous is saved before current is overwritten, so subscribers see both screens.
		/// Calling this with the type already shown makes previous equal to current.
		/// </summary>
		public void ChangeScreen( UIScreenType type )
		{
			Debug.Log( "ChangeScreen :" + type );
			if( type == UIScreenType.Game ) {
				Debug.Log( "ChangeScreen :" + type );
			}
			previousScreenType = currentScreenType;
			currentScreenType = type;
			if( OnScreenChanged != null ) {
				OnScreenChanged( currentScreenType, previousScreenType );
			}
		}

		/// <summary>
		/// Worked example: pausing for 90 seconds and then resuming gives 90 &gt;= 60, so
		/// SessionCount rises by one, which is persisted and raises OnSessionCountChanged, and
		/// playCount resets to 0. After a 59-second pause nothing changes.
		/// </summary>
		private void OnApplicationPause( bool paused ) {
			if( paused ) {
				pauseTime = System.DateTime.Now;
				leftApp = true;
			}
			else if( !paused ) {
				if( ( System.DateTime.Now - pauseTime ).TotalSeconds >= 60 ) {
					SessionCount++;
					playCount = 0;
				}
			}
		}

		/// <summary>
		/// Removes exactly the handlers OnEnable adds, so a disabled or destroyed controller no
		/// longer receives EventManager events.
		/// </summary>
		private void OnDisable()
		{
			EventManager.OnStartGame -= OpenGame;
			EventManager.OnBackToMenu -= OpenMainMenu;
			EventManager.OnGameOver -= OpenGameOver;
			EventManager.OnItemBought -= OpenBoughtItem;
			EventManager.OnOpenEntities -= OpenEntities;
		}

		/// <summary>
		/// Each enable adds the handlers once. This pairs with OnDisable, so toggling the component
		/// does not stack subscriptions.
		/// </summary>
		private void OnEnable()
		{
			EventManager.OnStartGame += OpenGame;
			EventManager.OnBackToMenu += OpenMainMenu;
			EventManager.OnGameOver += OpenGameOver;
			EventManager.OnItemBought += OpenBoughtItem;
			EventManager.OnOpenEntities += OpenEntities;
		}

		public void OpenBoughtItem() {
			ChangeScreen( UIScreenType.Item );
		}

		public void OpenEntities() {
			ChangeScreen( UIScreenType.Shop );
		}

		public void OpenFacebookPage() {
		}

		/// <summary>
		/// playCount rises before the switch, and it returns to 0 only after a long pause.
		/// </summary>
		public void OpenGame() {
			playCount++;
			ChangeScreen( UIScreenType.Game );
		}

		public void OpenGameOver() {
			ChangeScreen( UIScreenType.GameOver );
		}

		/// <summary>
		/// Needs LoadingScreen.instance to exist. The message, null by default, is passed on
		/// unchanged before the screen switches.
		/// </summary>
		public void OpenLoading( string message = null ) {
			LoadingScreen.instance.SetMessage( message );
			ChangeScreen( UIScreenType.Loading );
		}

		public void OpenMainMenu() {
			ChangeScreen( UIScreenType.Main );
		}

		public void OpenPause() {
			ChangeScreen( UIScreenType.Pause );
		}

		public void OpenSettings() {
			ChangeScreen( UIScreenType.Settings );
		}

		public void OpenStorePage() {
			Application.OpenURL( storePageURLRate );
		}

		public void OpenTwitterPage() {
			Application.OpenURL( "https://twitter.com/" );
		}

		public void ShareGame() {
		}

		public void ShareHighscore() {
		}

		public void ShareLastScore() {
		}

		public void ShareScreenshot() {
		}

		public void ShowLeaderboard() {
		}

		public void SoundToggle() {
			SoundManager.instance.SoundToggle();
		}

		/// <summary>
		/// Builds a web store link and a market: link from the bundle identifier, and OpenStorePage
		/// uses the market one. It then counts this launch as a session and opens the main menu.
		/// Because currentScreenType starts at Main (0), this first change reports Main to Main.
		/// </summary>
		private void Start() {
			storePageURL = "http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
			storePageURLRate = "market://details?id=" + Application.bundleIdentifier;
			SessionCount++;
			OpenMainMenu();
		}

		public UIScreenType CurrentScreenType {
			get {
				return currentScreenType;
			}
		}

		/// <summary>
		/// Stored in PlayerPrefs as 1 for true and 0 for false, and it defaults to false.
		/// </summary>
		private bool FirstOpenSended{
			get {
				return PlayerPrefs.GetInt( "FirstOpenSended", 0 ) == 1;
			}
			set {
				PlayerPrefs.SetInt( "FirstOpenSended", value == true ? 1 : 0 );
			}
		}

		/// <summary>
		/// Lives only in memory: OpenGame increments it, and a pause of 60 seconds or more clears
		/// it.
		/// </summary>
		public float PlayCount {
			get {
				return playCount;
			}
		}

		public UIScreenType PreviousScreenType {
			get {
				return previousScreenType;
			}
		}

		/// <summary>
		/// Read from PlayerPrefs on every access. SessionCount++ reads the value, adds one, writes
		/// it back and raises OnSessionCountChanged. The setter is private, so only this class
		/// changes the count.
		/// </summary>
		public int SessionCount {
			get {
				return PlayerPrefs.GetInt( "AppSessionCount", 0 );
			}
			private set {
				PlayerPrefs.SetInt( "AppSessionCount", value );
				if( OnSessionCountChanged != null ) {
					OnSessionCountChanged();
				}
			}
		}
	}
}
