/*
 * Builds the game's object tree in code: it sets the tuning values on Values and wires each
 * manager, screen, popup and pad to the objects it refers to. Every top-level object goes through
 * Root, which leaves it inactive and records it, and the UI helpers parent each new object before
 * adding its main component. Only the final loop activates the roots, in creation order, so no
 * Awake runs before all references are set. The unit and grid-mesh prefabs are made outside the
 * roots and are not activated here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MimeMex {
	/// <summary>
	/// The game's one scene, in code: every object is made under an inactive root, its components
	/// added, its inspector values and references set, and then the roots are activated in order, as
	/// a scene loads (all Awakes run now, every Start in the next frame).
	/// </summary>
	public static class MainScene {
		/// <summary>
		/// Holds the roots in creation order. Load replaces the list, and only the loop at the end
		/// of Load activates them.
		/// </summary>
		static List<GameObject> roots;

		public static void Load() {
			roots = new List<GameObject>();

			// Values is the first root, so its Awake runs before every other root's.
			Values values = Root("Values").AddComponent<Values>();
			values.GridSize = 0.2f;
			values.AreaSize = 60;
			values.BaseSize = 5;
			values.MaxPlayerSize = 8;
			values.MaxAISizeAtStart = 7;
			values.MinSpawnDist = 2;
			values.PlayerSpeed = 2f;
			values.MinimumCameraSize = 3f;
			values.MaximumCameraSize = 6f;
			values.CameraResizeValues = new float[] { 60, 150, 300, 600 };
			values.ZoomSpeed = 1f;
			values.MinTargetRange = 3;
			values.MaxTargetRange = 8;
			values.MinActionRange = 2;
			values.MaxActionRange = 6;
			values.MinimumScoreForOnline = 1000;
			values.BorderColor = new Color(0.25f, 0.25f, 0.25f);
			values.colors = new Color[] {
				new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.6f, 0.9f), new Color(0.4f, 0.8f, 0.4f), new Color(0.9f, 0.8f, 0.3f),
				new Color(0.7f, 0.4f, 0.9f), new Color(0.9f, 0.5f, 0.2f), new Color(0.3f, 0.8f, 0.8f), new Color(0.9f, 0.4f, 0.7f)
			};
			// The unit prefab is not added to roots, so the final loop leaves it inactive.
			values.EmptyUnitPrefab = UnitPrefab();
			Root("AdManager").AddComponent<AdManager>();
			Root("UIScreenController").AddComponent<UIScreenController>();
			Root("ScoreManager").AddComponent<ScoreManager>();
			Root("EventManager").AddComponent<EventManager>();
			Root("UIEventManager").AddComponent<UIEventManager>();
			Root("SwipeManager").AddComponent<SwipeManager>();
			Root("SoundManager").AddComponent<SoundManager>();

			GameObject cameraObject = Root("Main Camera");
			// The view starts zoomed in, at MinimumCameraSize (3 world units of half-height).
			cameraObject.AddComponent<Camera>().orthographicSize = values.MinimumCameraSize;
			FollowingCamera fCamera = cameraObject.AddComponent<FollowingCamera>();
			// Centres the camera on the play area: 60 cells of 0.2 units span 12 units, so the
			// camera sits at (6, 6), 10 units back on z.
			cameraObject.transform.position = new Vector3(values.AreaSize * values.GridSize / 2, values.AreaSize * values.GridSize / 2, -10);

			SkinHandler skinHandler = Root("SkinHandler").AddComponent<SkinHandler>();
			skinHandler.skins = new Sprite[] { Blank("body_default"), Blank("body_stripes"), Blank("body_dots"), Blank("body_star") };

			GameObject canvas = Root("Canvas");
			// The canvas and its scaler share a 1080 by 1920 portrait reference size.
			canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
			canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);

			MainMenuController menu = NewScreen<MainMenuController>("MainMenu", UIScreenType.Main, canvas);
			menu.skinsText = UIText("Skins", menu.panel);
			menu.nameInput = UI<InputField>("NameInput", menu.panel);
			// The placeholder Text is a child of the input field.
			menu.nameInput.placeholder = UIText("Placeholder", menu.nameInput.gameObject);
			menu.bestLabel = UIText("BestLabel", menu.panel);
			// scoreTable is an empty rect object under the menu panel. Its four texts are parented
			// to it, so deactivating it hides them all.
			menu.scoreTable = UI<RectTransform>("ScoreTable", menu.panel).gameObject;
			menu.highscoreLabel = UIText("HighscoreLabel", menu.scoreTable);
			menu.highscoreText = UIText("Highscore", menu.scoreTable);
			menu.bestKillLabel = UIText("BestKillLabel", menu.scoreTable);
			menu.bestKillText = UIText("BestKill", menu.scoreTable);

			UIScreen game = NewScreen<UIScreen>("Game", UIScreenType.Game, canvas);
			// The score UI is its own root, but its texts live on the game panel, so they show
			// only with that screen.
			ScoreUIController scoreUI = Root("ScoreUI").AddComponent<ScoreUIController>();
			scoreUI.capturedBlocks = UIText("CapturedBlocks", game.panel);
			scoreUI.killCount = UIText("KillCount", game.panel);
			scoreUI.playerRank = UIText("PlayerRank", game.panel);
			// Builds five rank rows, numbered 1. to 5. here; names and scores are left empty.
			scoreUI.ranks = new RankListItem[5];
			for (int i = 0; i < scoreUI.ranks.Length; i++) {
				RankListItem rank = UI<RankListItem>("Rank" + (i + 1), game.panel);
				rank.rankText = UIText("Rank" + (i + 1) + "Number", rank.gameObject);
				rank.rankText.text = (i + 1) + ".";
				rank.nameText = UIText("Rank" + (i + 1) + "Name", rank.gameObject);
				rank.scoreText = UIText("Rank" + (i + 1) + "Score", rank.gameObject);
				scoreUI.ranks[i] = rank;
			}
			// The left holder sits at (60, 60) and the right at (-60, 60).
			DPad("DPadLeft", true, new Vector2(60, 60), game.panel, canvas);
			DPad("DPadRight", false, new Vector2(-60, 60), game.panel, canvas);

			NewScreen<UIScreen>("Pause", UIScreenType.Pause, canvas);
			NewScreen<UIScreen>("GameOver", UIScreenType.GameOver, canvas);
			NewScreen<UIScreen>("Item", UIScreenType.Item, canvas);
			NewScreen<UIScreen>("CustomSkin", UIScreenType.CustomSkin, canvas);
			LoadingScreen loading = NewScreen<LoadingScreen>("Loading", UIScreenType.Loading, canvas);
			loading.messageText = UIText("LoadingMessage", loading.panel);

			// Settings and Shop are plain components under the canvas, not made through NewScreen.
			// They get no screen type, and their panels go into their own fields.
			SettingsScreen settings = UI<SettingsScreen>("Settings", canvas);
			settings.settingScreen = Panel("SettingsPanel", settings.gameObject);
			settings.controllerTypeToggleGroup = settings.gameObject.AddComponent<ToggleGroup>();
			settings.grid = UI<GridLayoutGroup>("ControllerGrid", settings.settingScreen);
			(settings.grid.transform as RectTransform).sizeDelta = new Vector2(600, 240);
			settings.grid.spacing = new Vector2(20, 0);
			settings.grid.cellSize = new Vector2(180, 180);
			settings.swipeToggle = ControllerToggle("SwipeToggle", settings, out settings.swipeToggleTitle, out settings.swipeImage);
			settings.dpadLeftToggle = ControllerToggle("DPadLeftToggle", settings, out settings.dpadLeftTitle, out settings.dpadLeftImage);
			settings.dpadRightToggle = ControllerToggle("DPadRightToggle", settings, out settings.dpadRightTitle, out settings.dpadRightImage);
			settings.okButtonText = UIText("OkText", settings.settingScreen);

			ShopScreen shop = UI<ShopScreen>("Shop", canvas);
			shop.shopScreen = Panel("ShopPanel", shop.gameObject);
			shop.currentSkinImage = UI<Image>("CurrentSkin", shop.shopScreen);
			shop.skinListView = UI<SkinListView>("SkinList", shop.shopScreen);
			shop.skinListView.content = UI<RectTransform>("SkinListContent", shop.skinListView.gameObject);

			PopupController popups = UI<PopupController>("Popups", canvas);
			TutorialPopup tutorial = NewPopup<TutorialPopup>("TutorialPopup", PopupType.Tutorial, popups);
			tutorial.messageOne = UIText("TutorialMessageOne", tutorial.panel);
			tutorial.messageTwo = UIText("TutorialMessageTwo", tutorial.panel);
			NewPopup<ChangeControllerPopup>("ChangeControllerPopup", PopupType.SwichController, popups);
			NewPopup<OnlineUnlockedPopup>("OnlineUnlockedPopup", PopupType.OnlineUnlocked, popups);
			// The share popup is a plain Popup; its message Text is held by PopupController, which
			// fills it when opening.
			Popup share = NewPopup<Popup>("ShareScreenshotPopup", PopupType.ShareScreenshot, popups);
			popups.shareScreenshotMessage = UIText("ShareScreenshotMessage", share.panel);

			GridMeshHandler gridMeshHandler = Root("GridMeshHandler").AddComponent<GridMeshHandler>();
			GameObject gridMeshPrefab = Engine.CreatePrefab("GridMesh");
			gridMeshHandler.meshesPrefab = gridMeshPrefab.AddComponent<GridMesh>();
			// The grid mesh prefab is outside roots. Its default cell colour is a mid grey (100,
			// 100, 100).
			gridMeshHandler.meshesPrefab.DefaultColor = new Color32(100, 100, 100, 255);

			GridManager gridManager = Root("GridManager").AddComponent<GridManager>();
			// GridManager gets the mesh handler, score UI and camera, and the menu gets
			// GridManager; all of these are set before any Awake runs.
			gridManager.gridMeshHandler = gridMeshHandler;
			gridManager.scoreUI = scoreUI;
			gridManager.fCamera = fCamera;
			menu.gridManager = gridManager;

			// Activates the roots in list order: Values, managers, camera, skins, canvas with all
			// its UI, mesh handler, then GridManager. Each object's Awake runs as it activates,
			// and panels that were set inactive stay hidden.
			foreach (GameObject root in roots) {
				root.SetActive(true);
			}
		}

		static GameObject Root(string name) {
			GameObject root = new GameObject(name);
			// Deactivated before any component is added, so none of its components wakes until the
			// final loop.
			root.SetActive(false);
			roots.Add(root);
			return root;
		}

		static T UI<T>(string name, GameObject parent) where T : Component {
			GameObject go = new GameObject(name);
			// The RectTransform is added and the object parented before T is added, so T's Awake
			// waits for its root. Asking for RectTransform returns the one already there instead
			// of adding a second.
			go.AddComponent<RectTransform>();
			go.transform.SetParent(parent.transform);
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		static Text UIText(string name, GameObject parent) {
			return UI<Text>(name, parent);
		}

		static GameObject Panel(string name, GameObject parent) {
			GameObject panel = UI<CanvasGroup>(name, parent).gameObject;
			// Panels start inactive, so every screen and popup begins hidden.
			panel.SetActive(false);
			return panel;
		}

		static T NewScreen<T>(string name, UIScreenType type, GameObject canvas) where T : UIScreen {
			T screen = UI<T>(name, canvas);
			screen.screenType = type;
			// Each screen gets its type and a hidden panel named after it, for example Game and
			// GamePanel.
			screen.panel = Panel(name + "Panel", screen.gameObject);
			return screen;
		}

		static T NewPopup<T>(string name, PopupType type, PopupController parent) where T : Popup {
			T popup = UI<T>(name, parent.gameObject);
			popup.type = type;
			popup.panel = Panel(name + "Panel", popup.gameObject);
			return popup;
		}

		static Toggle ControllerToggle(string name, SettingsScreen settings, out Text title, out Image image) {
			Toggle toggle = UI<Toggle>(name, settings.grid.gameObject);
			// Every controller toggle joins the settings ToggleGroup, so at most one is on at a
			// time.
			toggle.group = settings.controllerTypeToggleGroup;
			image = UI<Image>(name + "Image", toggle.gameObject);
			// The title sits 120 below the toggle's centre, past the half-height of a 180 cell.
			title = UIText(name + "Title", toggle.gameObject);
			(title.transform as RectTransform).anchoredPosition = new Vector2(0, -120);
			return toggle;
		}

		/// <summary>A pad under a holder whose anchored position is measured from its bottom corner.</summary>
		static void DPad(string name, bool isLeft, Vector2 holderPosition, GameObject parent, GameObject canvas) {
			RectTransform holder = UI<RectTransform>(name + "Holder", parent);
			holder.anchoredPosition = holderPosition;
			JoystickDPad pad = UI<JoystickDPad>(name, holder.gameObject);
			// The pad sits where its holder does, so the press check and the drag share one centre.
			(pad.transform as RectTransform).anchoredPosition = holderPosition;
			(pad.transform as RectTransform).sizeDelta = new Vector2(300, 300);
			// Gives the pad the canvas rect, its side, a threshold of 30 and one shared blank
			// sprite for all five sprite fields.
			pad.canvas = canvas.transform as RectTransform;
			pad.image = pad.GetComponent<Image>();
			pad.isLeft = isLeft;
			pad.threshold = 30;
			pad.defaultSprite = pad.upSprite = pad.rightSprite = pad.downSprite = pad.leftSprite = Blank(name);
		}

		/// <summary>A blank placeholder: the game's art is missing.</summary>
		static Sprite Blank(string name) {
			// Creates a fresh 64 by 64 texture, uses all of it as the sprite rect, and puts the
			// pivot at its centre.
			Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		/// <summary>The unit prefab, inactive as GridManager.Start expects: Player and AI disabled, a named child.</summary>
		static Transform UnitPrefab() {
			GameObject unit = Engine.CreatePrefab("Unit");
			// Deactivated before Player and AI are added, so neither runs Awake on the prefab
			// itself.
			unit.SetActive(false);
			Player player = unit.AddComponent<Player>();
			AI ai = unit.AddComponent<AI>();
			// Adding AI brings in a SpriteRenderer through its RequireComponent, and both scripts
			// draw with that one renderer.
			player.headSpriteRenderer = ai.headSpriteRenderer = unit.GetComponent<SpriteRenderer>();
			player.enabled = ai.enabled = false;
			// The Name child carries a TextMesh.
			GameObject nameLabel = new GameObject("Name");
			nameLabel.AddComponent<TextMesh>();
			nameLabel.transform.SetParent(unit.transform);
			return unit.transform;
		}
	}
}
