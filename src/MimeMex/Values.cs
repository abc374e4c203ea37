/*
 * A singleton MonoBehaviour holding the game's tuning settings: prefabs, area and grid sizes,
 * camera limits, AI ranges, speeds, colors and rate-popup values. Most of these are Inspector-set
 * fields exposed through plain get/set properties. GameType, PlayerName, OnlineEnabled and
 * OnlineOpenSended are instead read and written through PlayerPrefs on each access, so they
 * persist between runs. Awake registers the instance and builds the custom skin path under
 * persistentDataPath. Start derives gamma-corrected colors_var from colors and loads the name
 * list. GetColor and GetColor_Var map any non-negative index to a palette color, darkening it each
 * time the index wraps the palette.
 */
using UnityEngine;

namespace MimeMex {
	public class Values : MonoBehaviour {

		[SerializeField]
		private Transform aiPrefab;

		[SerializeField]
		[Header( "Area Settings" )]
		private int areaSize;
		[SerializeField]
		private int baseSize;

		[SerializeField]
		private Color borderColor;
		[SerializeField]
		private float[] cameraResizeValues;
		/// <summary>
		/// Not serialized; it is set only through ClockTime.
		/// </summary>
		private long clockTime;

		[Header( "Color Settings" )]
		public Color[] colors;
		/// <summary>
		/// Filled in Start with the same length as colors, so it is null before Start runs.
		/// </summary>
		[HideInInspector]
		public Color[] colors_var;

		private ControllerType controllerType;

		[SerializeField]
		private float crossPromotionTimeOut;
		private string customSkinsRootPath;
		public bool debugEnabled;
		[SerializeField]
		private Transform emptyUnitPrefab;
		[SerializeField]
		private float fadeOutTime;
		[SerializeField]
		private Transform ghostUnitPrefab;
		[SerializeField]
		private float gridSize;

		public int[] incentivizedShowGaps;

		[SerializeField]
		[Header( "Incentivized Settings" )]
		private int incentivizedSize;

		public static Values instance;

		/// <summary>
		/// Stored as an int under "Game_Type". A missing key reads as 0, which is Single.
		/// </summary>
		[SerializeField]
		public GameType GameType {
			get {
				return ( GameType )PlayerPrefs.GetInt( "Game_Type", 0 );
			}
			set {
				PlayerPrefs.SetInt( "Game_Type", ( int )value );
			}
		}

		[Header( "Later Rate Settings" )]
		public RatePopupValues laterRate;
		[SerializeField]
		private int maxActionRange;
		[SerializeField]
		private int maxAISizeAtStart;

		[SerializeField]
		private int maxConnectionTry;

		[SerializeField]
		private float maximumCameraSize;
		[SerializeField]
		private int maxPlayerSize;

		[Header( "AI Settings" )]
		[SerializeField]
		private int maxTargetRange;
		[SerializeField]
		private int minActionRange;

		[SerializeField]
		[Header( "Camera Settings" )]
		private float minimumCameraSize;

		[Header( "Online Settings" )]
		public int MinimumScoreForOnline;
		[SerializeField]
		private int minSpawnDist;
		[SerializeField]
		private int minTargetRange;
		[HideInInspector]
		public string[] names;

		/// <summary>
		/// Set to true in Start when online is enabled but OnlineOpenSended has not been recorded.
		/// </summary>
		private bool onlineUnlockedSending = false;
		[HideInInspector]
		[Header( "Player Settings" )]
		public int playerId = -1;
		[HideInInspector]
		public int playerBaseSize;

		/// <summary>
		/// Reads "You" when no name has been saved yet.
		/// </summary>
		[HideInInspector]
		public string PlayerName {
			get {
				return PlayerPrefs.GetString( "PlayerName", "You" );
			}
			set {
				PlayerPrefs.SetString( "PlayerName", value );
			}
		}
		[SerializeField]
		private Transform playerPrefab;
		[Header( "Unit Settings" )]
		[SerializeField]
		private float playerSpeed;

		[Header( "Wanna Rate Popup Settings" )]
		public RatePopupValues rate;

		[SerializeField]
		private float zoomSpeed;

		/// <summary>
		/// A duplicate destroys its GameObject, but the path below is still set on it, because
		/// Destroy is deferred. The path ends with a slash, so file names can be appended directly.
		/// </summary>
		private void Awake()
		{
			Debug.Log( "Values Awake" );
			if( instance == null ) {
				instance = this;
			}
			else {
				Destroy( gameObject );
			}
			// Uses persistentDataPath, which Unity keeps across app runs.
			CUSTOM_SKINS_ROOT_PATH = Application.persistentDataPath + "/CustomSkins/";
		}

		/// <summary>
		/// Worked example: with 5 colors and index 7, i = 2 and j = 1, so the result is colors[2]
		/// with red and blue lowered by 0.1. Index 12 gives i = 2 and j = 2, a drop of 0.2. Green
		/// and alpha are unchanged. An empty palette throws DivideByZeroException, and a negative
		/// index gives a negative i and throws IndexOutOfRangeException.
		/// </summary>
		public Color GetColor( int index ){
			int i = index % colors.Length;
			int j = ( index / colors.Length );
			return ( colors[i] + new Color( -0.1f, 0, -0.1f ) * j );
		}

		/// <summary>
		/// Indexes with colors.Length. That is in range because Start sizes colors_var to match,
		/// but calling this before Start hits a null array.
		/// </summary>
		public Color GetColor_Var( int index ){
			int i = index % colors.Length;
			int j = ( index / colors.Length );
			return ( colors_var[i] + new Color( -0.1f, 0, -0.1f ) * j );
		}

		/// <summary>
		/// A missing resource, or one that is not a TextAsset, leaves t null, and reading t.text
		/// then throws. Splitting on '\n' leaves an empty last entry when the file ends with a
		/// newline, and it keeps '\r' on each name if the file uses CRLF line endings.
		/// </summary>
		private void ReadNames() {
			TextAsset t = Resources.Load( "name-list" ) as TextAsset;
			names = t.text.Split( '\n' );
		}

		private void Start()
		{
			// Each colors_var entry is the gamma-space version of the matching color. ReadNames
			// sits inside the loop, so it runs once per color, and each run replaces names with
			// the same list. With no colors it never runs.
			colors_var = new Color[colors.Length];
			for( int i = 0; i < colors.Length; i++ ) {
				colors_var[i] = colors[i];
				colors_var[i] = colors_var[i].gamma;
				ReadNames();
			}
			// Both flags come from PlayerPrefs, so this check reflects earlier runs.
			if( OnlineEnabled && !OnlineOpenSended ) {
				onlineUnlockedSending = true;
			}
		}

		public Transform AiPrefab {
			get {
				return aiPrefab;
			}
			set {
				aiPrefab = value;
			}
		}

		public int AreaSize {
			get {
				return areaSize;
			}
			set {
				areaSize = value;
			}
		}

		public int BaseSize {
			get {
				return baseSize;
			}
			set {
				baseSize = value;
			}
		}

		public Color BorderColor {
			get {
				return borderColor;
			}
			set {
				borderColor = value;
			}
		}

		public float[] CameraResizeValues {
			get {
				return cameraResizeValues;
			}
			set {
				cameraResizeValues = value;
			}
		}

		public long ClockTime {
			get {
				return clockTime;
			}
			set {
				clockTime = value;
			}
		}

		public ControllerType ControllerType {
			get {
				return controllerType;
			}
			set {
				controllerType = value;
			}
		}

		public float CrossPromotionTimeOut {
			get {
				return crossPromotionTimeOut;
			}
			set {
				crossPromotionTimeOut = value;
			}
		}

		/// <summary>
		/// Set once in Awake and used as the folder for custom skins.
		/// </summary>
		public string CUSTOM_SKINS_ROOT_PATH {
			get {
				return customSkinsRootPath;
			}
			set {
				customSkinsRootPath = value;
			}
		}

		public Transform EmptyUnitPrefab {
			get {
				return emptyUnitPrefab;
			}
			set {
				emptyUnitPrefab = value;
			}
		}

		public float FadeOutTime {
			get {
				return fadeOutTime;
			}
			set {
				fadeOutTime = value;
			}
		}

		public Transform GhostUnitPrefab {
			get {
				return ghostUnitPrefab;
			}
			set {
				ghostUnitPrefab = value;
			}
		}

		public float GridSize {
			get {
				return gridSize;
			}
			set {
				gridSize = value;
			}
		}

		public int IncentivizedSize {
			get {
				return incentivizedSize;
			}
			set {
				incentivizedSize = value;
			}
		}

		public int MaxActionRange {
			get {
				return maxActionRange;
			}
			set {
				maxActionRange = value;
			}
		}

		public int MaxAISizeAtStart {
			get {
				return maxAISizeAtStart;
			}
			set {
				maxAISizeAtStart = value;
			}
		}

		public int MaxConnectionTry {
			get {
				return maxConnectionTry;
			}
			set {
				maxConnectionTry = value;
			}
		}

		public float MaximumCameraSize {
			get {
				return maximumCameraSize;
			}
			set {
				maximumCameraSize = value;
			}
		}

		public int MaxPlayerSize {
			get {
				return maxPlayerSize;
			}
			set {
				maxPlayerSize = value;
			}
		}

		public int MaxTargetRange {
			get {
				return maxTargetRange;
			}
			set {
				maxTargetRange = value;
			}
		}

		public int MinActionRange {
			get {
				return minActionRange;
			}
			set {
				minActionRange = value;
			}
		}

		public float MinimumCameraSize {
			get {
				return minimumCameraSize;
			}
			set {
				minimumCameraSize = value;
			}
		}

		public int MinSpawnDist {
			get {
				return minSpawnDist;
			}
			set {
				minSpawnDist = value;
			}
		}

		public int MinTargetRange {
			get {
				return minTargetRange;
			}
			set {
				minTargetRange = value;
			}
		}

		/// <summary>
		/// Stored as an int under "Online_Enabled". Only a stored 1 reads as true, and a missing
		/// key reads as false.
		/// </summary>
		public bool OnlineEnabled {
			get {
				return PlayerPrefs.GetInt( "Online_Enabled", 0 ) == 1;
			}
			set {
				PlayerPrefs.SetInt( "Online_Enabled", value == true ? 1 : 0 );
			}
		}

		/// <summary>
		/// Private, and read here only by the check in Start.
		/// </summary>
		private bool OnlineOpenSended {
			get {
				return PlayerPrefs.GetInt( "OnlineOpenSended", 0 ) == 1;
			}
			set {
				PlayerPrefs.SetInt( "OnlineOpenSended", value == true ? 1 : 0 );
			}
		}

		public Transform PlayerPrefab {
			get {
				return playerPrefab;
			}
			set {
				playerPrefab = value;
			}
		}

		public float PlayerSpeed {
			get {
				return playerSpeed;
			}
			set {
				playerSpeed = value;
			}
		}

		public float ZoomSpeed {
			get {
				return zoomSpeed;
			}
			set {
				zoomSpeed = value;
			}
		}
	}
}
