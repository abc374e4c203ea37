/*
 * Drives the loaded game through the Game helpers, one frame at a time as the host would, and
 * checks what a player sees and keeps. The checks cover the launch menu, the first and later
 * rounds, steering, claiming land, dying, settings, the shop, sound, popups and AI growth.
 * Directions are indices 0 to 3 into a step table, so adding 1 mod 4 is a right turn and adding 2
 * is a reverse. Helpers turn these indices into grid offsets, screen offsets and key presses. Each
 * test starts from Game.Load, so only data kept on purpose with keepData carries over between
 * tests.
 */
using System.Linq;
using MimeMex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job, driven as the host drives the game.</summary>
public class JobTests
{
	/// <summary>
	/// One-cell offsets indexed by direction, ordered Up, Right, Down, Left as the key tables below
	/// show. X is the row and Y the column, so Up adds 1 to X.
	/// </summary>
	static readonly GridPosition[] steps = { new GridPosition(1, 0), new GridPosition(0, 1), new GridPosition(-1, 0), new GridPosition(0, -1) };

	static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	static UnitDirection Heading(Unit unit)
	{
		return Game.Get<UnitDirection>(unit, "nextDirection");
	}

	/// <summary>
	/// Steps a number of cells from p along one direction: from (10,10), direction 1 and 3 cells
	/// gives (10,13).
	/// </summary>
	static GridPosition Ahead(GridPosition p, int direction, int cells)
	{
		return new GridPosition(p.X + steps[direction].X * cells, p.Y + steps[direction].Y * cells);
	}

	/// <summary>Cells moved along a direction, and across it.</summary>
	static (int, int) Moved(GridPosition from, GridPosition to, int direction)
	{
		int dx = to.X - from.X, dy = to.Y - from.Y;
		// The first value is the move projected on the direction; the second uses the swapped
		// axis, so it is the sideways move up to sign. From (5,5) to (5,9) with direction 1 this
		// gives (4,0).
		return (dx * steps[direction].X + dy * steps[direction].Y, dx * steps[direction].Y + dy * steps[direction].X);
	}

	/// <summary>
	/// Counts every cell on the board whose OwnerId is id, whatever its status band.
	/// </summary>
	static int Owned(int id)
	{
		return GridManager.instance.GridCells.SelectMany(r => r).Count(c => c.OwnerId == id);
	}

	/// <summary>
	/// Goes through the same UIEventManager handler a direction button calls, with the direction
	/// index.
	/// </summary>
	static void Click(int direction)
	{
		Object.FindObjectOfType<UIEventManager>().DirectionButtonClick(direction);
	}

	[Fact]
	public void Launch_ShowsEnglishMenuWithStoredNameAndCountsSessions()
	{
		Game.Load();
		Assert.Equal(UIScreenType.Main, UIScreenController.instance.CurrentScreenType);
		Assert.Equal("Skins", Text("Skins"));
		Assert.Equal("Enter your nickname", Text("Placeholder"));
		Assert.Equal("Best", Text("BestLabel"));
		Assert.Equal("You", Object.FindObjectOfType<InputField>().text);
		Assert.Equal(1, UIScreenController.instance.SessionCount);
		// A second grid mesh handler waking leaves the first one registered and alive.
		GridMeshHandler handler = GridMeshHandler.instance;
		// Wakes a second handler in the scene to check that the registered instance does not
		// change.
		new GameObject("Extra").AddComponent<GridMeshHandler>();
		Engine.Frame();
		Assert.Same(handler, GridMeshHandler.instance);
		Assert.True(handler != null);
		// An area size with no divisor in 2..15 lays out no sub-meshes, even after a good one.
		handler.CreateGridMeshes(17);
		Engine.Frame();
		Assert.Empty(handler.transform.Cast<Transform>());
		// Set before the reload, which keeps the temp folder and PlayerPrefs, so the name must
		// come back from storage.
		Values.instance.PlayerName = "Zed";

		Game.Load(keepData: true);
		Assert.Equal("Zed", Object.FindObjectOfType<InputField>().text);
		Assert.Equal(2, UIScreenController.instance.SessionCount);
	}

	[Fact]
	public void Play_FirstRoundShowsTutorialThenBase_SecondRoundSkipsIt()
	{
		Game.Load();
		Object.FindObjectOfType<InputField>().text = "Bob";
		var menu = Object.FindObjectOfType<MainMenuController>();
		menu.StartGame();
		// After two frames the first-round tutorial is up and the screen has not yet changed to
		// Game.
		Game.Frames(2);
		var tutorial = Object.FindObjectOfType<TutorialPopup>();
		Assert.True(tutorial.isSelected);
		Assert.True(tutorial.panel.activeSelf);
		Assert.Equal(UIScreenType.Main, UIScreenController.instance.CurrentScreenType);

		tutorial.Close();
		// Closing the tutorial is what lets the round go on to spawn the player.
		Assert.True(Game.Until(() => Values.instance.playerId > 0, 60) >= 0);
		// A fresh unit's first step is one cell (0.2), set before it moves.
		Assert.Equal(0.2f, Game.Get<Vector3>(Game.Player, "nextTransformPositionDistance").magnitude, 4);
		Game.Frames(2);
		Assert.Equal(UIScreenType.Game, UIScreenController.instance.CurrentScreenType);
		Assert.True(GameObject.Find("GamePanel") != null);
		Assert.Null(GameObject.Find("MainMenuPanel"));
		Assert.False(tutorial.isSelected);
		Assert.Equal("Bob", Game.Player.UnitName);
		int id = Values.instance.playerId;
		int ground = GridManager.instance.GridCells.SelectMany(r => r).Count(c => c.CellStatus == 100 + id);
		Assert.Equal(25, ground);

		// Putting the player's own id on the death list ends the round the way a real death does.
		GridManager.instance.DeathList.Add(id);
		Assert.True(Game.Until(() => UIScreenController.instance.CurrentScreenType == UIScreenType.Main, 200) >= 0);
		// The tutorial is not closed by hand here; the asserts check it does not show again on the
		// second round.
		menu.StartGame();
		Assert.True(Game.Until(() => Values.instance.playerId > 0, 200) >= 0);
		Game.Frames(2);
		Assert.False(tutorial.isSelected);
		Assert.Equal(UIScreenType.Game, UIScreenController.instance.CurrentScreenType);
		Assert.Null(Engine.LastException);
	}

	[Theory]
	[InlineData("key")]
	[InlineData("button")]
	[InlineData("dpad")]
	[InlineData("swipe")]
	public void Steer_EachControlTurnsThePlayer(string control)
	{
		Game.Load();
		if (control == "swipe")
			SettingsScreen.instance.CurrentController = ControllerType.Swipe;
		Game.StartRound();
		Game.FreezeAIs();
		Unit player = Game.Player;
		// Two right turns: one on each axis.
		for (int k = 0; k < 2; k++)
		{
			// A right turn from the current heading. The two loop passes therefore cover one
			// horizontal and one vertical turn.
			int turn = ((int)Heading(player) + 1) % 4;
			// The step's column change becomes screen x and its row change screen y, scaled to 100
			// pixels. Turning Right, (0,1) becomes (100,0).
			Vector2 offset = new Vector2(steps[turn].Y, steps[turn].X) * 100;
			switch (control)
			{
				case "key":
					Input.PressKey(new[] { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow }[turn]);
					Engine.Frame();
					break;
				case "button":
					Click(turn);
					break;
				case "dpad":
					// The right pad's centre on a 1080-wide screen: (1080 - 60 - 150, 60 + 150).
					JoystickDPad pad = GameObject.Find("DPadRight").GetComponent<JoystickDPad>();
					// Pressed on the arm of the turn (a press in the dead zone is not taken), then dragged further out.
					var data = new PointerEventData { pointerId = 1, position = new Vector2(870, 210) + offset };
					// The press must claim the drag for the pad, or the later OnDrag would not
					// reach it.
					pad.OnPointerEnter(data);
					Assert.Equal(pad.gameObject, data.pointerDrag);
					data.dragging = true;
					data.position += offset;
					pad.OnDrag(data);
					Engine.Frame();
					pad.OnEndDrag(data);
					break;
				case "swipe":
					// A swipe is a press and, a frame later, a release 100 pixels away in the
					// turn's direction.
					Input.Pointer(true, new Vector2(500, 800));
					Engine.Frame();
					Input.Pointer(false, new Vector2(500, 800) + offset);
					Engine.Frame();
					break;
			}
			// The new heading is expected to be set already, before any of the frames that move
			// the unit.
			Assert.Equal((UnitDirection)turn, Heading(player));
			GridPosition before = player.gridPosition;
			// In twenty frames the player should move 3 or 4 cells along the new heading and none
			// sideways.
			Game.Frames(20);
			(int along, int across) = Moved(before, player.gridPosition, turn);
			Assert.InRange(along, 3, 4);
			Assert.Equal(0, across);
		}
	}

	[Fact]
	public void Steer_StraightReverseIsRefused()
	{
		Game.Load();
		Game.StartRound();
		Game.FreezeAIs();
		Unit player = Game.Player;
		int heading = (int)Heading(player);
		// Indexed by the heading, this table gives the opposite key: heading Right (1) presses
		// LeftArrow.
		Input.PressKey(new[] { KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow }[heading]);
		GridPosition before = player.gridPosition;
		// Over 13 frames the player keeps its heading and goes 2 or 3 cells straight on, so the
		// key had no effect.
		Game.Frames(13);
		Assert.Equal((UnitDirection)heading, Heading(player));
		(int along, int across) = Moved(before, player.gridPosition, heading);
		Assert.InRange(along, 2, 3);
		Assert.Equal(0, across);
	}

	[Fact]
	public void Claim_ALoopOutOfTheBaseFillsAndRaisesTheScore()
	{
		Game.Load();
		Game.StartRound();
		Game.FreezeAIs();
		Unit player = Game.Player;
		int d = (int)Heading(player);
		GridPosition start = player.gridPosition;

		// Two cells out, a right turn, one cell across, then the reverse of the first heading
		// leads back into the base and closes the loop.
		Assert.True(Game.Until(() => player.gridPosition.Equals(Ahead(start, d, 2)), 60) >= 0);
		Click((d + 1) % 4);
		Assert.True(Game.Until(() => player.gridPosition.Equals(Ahead(Ahead(start, d, 2), (d + 1) % 4, 1)), 60) >= 0);
		Click((d + 2) % 4);
		// The base alone is worth 25, so a score above 25 means the fill has landed.
		Assert.True(Game.Until(() => ScoreManager.instance.LastScore > 25, 120) >= 0, "score stayed " + ScoreManager.instance.LastScore);
		// gridPosition is the cell being entered, so the loop is three cells out and two across: six trail cells.
		Assert.Equal(31, ScoreManager.instance.LastScore);
		Assert.Equal("Blocks : 31", Text("CapturedBlocks"));
		Assert.Equal(31, Owned(Values.instance.playerId));
		Assert.Null(Engine.LastException);
	}

	[Fact]
	public void Die_BorderEndsTheRoundAndTheMenuShowsTheStoredScores()
	{
		Game.Load();
		Game.StartRound();
		Unit player = Game.Player;
		// The AIs run (their fills and deaths post the scores), and the player runs straight out to the border.
		Assert.True(Game.Until(() => Values.instance.playerId == -1, 500) >= 0);
		// The cell under the dead head keeps the border status -1.
		Assert.Equal(-1, Game.Cell(player.gridPosition.X, player.gridPosition.Y).CellStatus);
		Assert.Equal(UIScreenType.Game, UIScreenController.instance.CurrentScreenType);
		// The menu comes back 55 to 70 frames after the death, not on the frame of the death.
		int frames = Game.Until(() => UIScreenController.instance.CurrentScreenType == UIScreenType.Main, 200);
		Assert.InRange(frames, 55, 70);

		ScoreManager scores = ScoreManager.instance;
		// No land was claimed, so the stored last score and highscore are the base's 25 cells.
		Assert.Equal(25, scores.LastScore);
		Assert.Equal(25, scores.Highscore);
		Assert.InRange(scores.LastRank, 1, 7);
		Assert.InRange(scores.BestRank, 1, scores.LastRank);
		Assert.True(PlayerPrefs.HasKey("LastKill"));
		Assert.InRange(scores.LastSurvive, 1, 20);
		Assert.True(GameObject.Find("ScoreTable") != null);
		Assert.Equal("25", Text("Highscore"));
		Assert.Null(Engine.LastException);
	}

	[Fact]
	public void Settings_SwipeToggleStoresTheController()
	{
		Game.Load();
		UIScreenController.instance.OpenSettings();
		Assert.True(GameObject.Find("SettingsPanel") != null);
		Toggle right = GameObject.Find("DPadRightToggle").GetComponent<Toggle>();
		// The right D-pad toggle is on by default.
		Assert.True(right.isOn);

		// The toggles exclude each other: turning swipe on stores the choice under ControllerType
		// and turns the right D-pad off.
		GameObject.Find("SwipeToggle").GetComponent<Toggle>().isOn = true;
		Assert.Equal("Swipe", PlayerPrefs.GetString("ControllerType", ""));
		Assert.Equal(ControllerType.Swipe, Values.instance.ControllerType);
		Assert.False(right.isOn);
	}

	[Fact]
	public void Shop_CentresTheSelectionAndThePickedSkinIsWorn()
	{
		Game.Load();
		// With skin 1 selected the list is centred at -200, and picking skin 2 moves it to -400,
		// so each skin moves the list 200 units.
		SkinHandler.instance.SelectedSkin = 1;
		UIScreenController.instance.OpenEntities();
		Assert.True(GameObject.Find("ShopPanel") != null);
		SkinListView list = Object.FindObjectOfType<SkinListView>();
		Assert.Equal(-200f, list.content.anchoredPosition.x);

		list.PickItem(2);
		Assert.Equal(-400f, list.content.anchoredPosition.x);
		// Pooled units keep the last wearer's tint unless the skin sets its own.
		foreach (Transform t in GridManager.instance.transform)
			t.GetComponent<SpriteRenderer>().color = Color.cyan;
		// The new round should set the picked skin's sprite and white tint over the cyan left on
		// the pooled objects.
		UIScreenController.instance.OpenMainMenu();
		Game.StartRound();
		Assert.Equal("body_dots", Game.Player.HeadSprite.name);
		Assert.Equal(Color.white, Game.Player.headSpriteRenderer.color);
	}

	[Fact]
	public void Sound_ToggleMutesAndTheChoiceOutlivesARestart()
	{
		Game.Load();
		Assert.Equal(1f, AudioListener.volume);
		UIScreenController.instance.SoundToggle();
		Assert.Equal(0f, AudioListener.volume);

		// Volume is set back to 1 by hand so that the 0 after the reload can only come from the
		// stored choice.
		AudioListener.volume = 1;
		Game.Load(keepData: true);
		Assert.Equal(0f, AudioListener.volume);
		UIScreenController.instance.SoundToggle();
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void Popups_OneShowsAtATimeAndCloseAllReportsTheOpenOne()
	{
		Game.Load();
		Popup[] popups = Object.FindObjectsOfType(typeof(Popup)).Cast<Popup>().ToArray();
		// Starts at a type neither popup here has, so the assert can only pass if the close event
		// fired.
		PopupType closed = PopupType.Congrats;
		PopupController.PopupEvent onClosed = t => closed = t;
		// The handler is removed in finally so this test's closure does not stay on the static
		// event and run in later tests.
		PopupController.OnPopupClosed += onClosed;
		try
		{
			PopupController.instance.OpenPopup(PopupType.Tutorial);
			PopupController.instance.OpenPopup(PopupType.ShareScreenshot);
			Assert.Equal(new[] { PopupType.ShareScreenshot }, popups.Where(p => p.isSelected).Select(p => p.type));
			Assert.Equal(new[] { PopupType.ShareScreenshot }, popups.Where(p => p.panel.activeSelf).Select(p => p.type));

			PopupController.instance.CloseAll();
			Assert.DoesNotContain(popups, p => p.isSelected || p.panel.activeSelf);
			Assert.Equal(PopupType.ShareScreenshot, closed);
		}
		finally
		{
			PopupController.OnPopupClosed -= onClosed;
		}
	}

	[Fact]
	public void AI_ClosesALoopAndGrowsWithoutInput()
	{
		Game.Load();
		Game.StartRound();
		// A snapshot of each slot's unit and its land at the start of the round, as a baseline for
		// growth.
		Unit[] start = GridManager.instance.Units.ToArray();
		int[] size = start.Select(u => u == null ? 0 : Owned(u.Id)).ToArray();
		// An AI counts as grown only while its slot still holds the same object (not a respawn)
		// and it owns more than at the start. Slot i belongs to id i + 1.
		int grown = Game.Until(() => Enumerable.Range(0, start.Length).Any(i =>
			start[i] is AI && GridManager.instance.Units[i] == start[i] && Owned(i + 1) > size[i]), 600);
		Assert.True(grown >= 0, "no AI grew in 600 frames");
		Assert.Null(Engine.LastException);
	}
}
