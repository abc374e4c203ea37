/*
 * Tests, written for xUnit, that check game rules away from the board: kept scores, first-launch
 * settings, skipping the tutorial, joystick direction bands, world-to-tile mapping, palette
 * colours, a JSON round trip, and the byte and null helpers in Misc. Each game-level test first
 * calls Game.Load to start fresh, and passing keepData: true stands in for a later session that
 * still has its stored data.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames.OurUtils;
using MimeMex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Rules the jobs rest on, outside the board: scores, settings, input bands, colours, helpers.</summary>
public class RuleTests
{
	/// <summary>
	/// Each case looks up its pair of properties by name, then sets the last value to 5, 3 and 8 in
	/// turn; the first three pairs keep the highest value, 8, while rank keeps the lowest, 3.
	/// </summary>
	[Theory]
	[InlineData("LastScore", "Highscore", 5, 3, 8, 8)]
	[InlineData("LastKill", "BestKill", 5, 3, 8, 8)]
	[InlineData("LastSurvive", "BestSurvive", 5, 3, 8, 8)]
	[InlineData("LastRank", "BestRank", 5, 3, 8, 3)]
	public void ScoreManager_KeepsTheLastAndTheBest(string last, string best, int a, int b, int c, int expectedBest)
	{
		Game.Load();
		ScoreManager scores = ScoreManager.instance;
		var lastProperty = typeof(ScoreManager).GetProperty(last);
		var bestProperty = typeof(ScoreManager).GetProperty(best);
		lastProperty.SetValue(scores, a);
		// The very first value also becomes the best.
		Assert.Equal(a, bestProperty.GetValue(scores));
		lastProperty.SetValue(scores, b);
		lastProperty.SetValue(scores, c);
		Assert.Equal(c, lastProperty.GetValue(scores));
		Assert.Equal(expectedBest, bestProperty.GetValue(scores));
	}

	[Fact]
	public void SettingsScreen_FirstLaunchStoresRightDPadAndAsksForAController()
	{
		Game.Load();
		Assert.Equal("DPadRight", PlayerPrefs.GetString("ControllerType", ""));
		Assert.Equal(ControllerType.DPadRight, Values.instance.ControllerType);
		Assert.True(SettingsScreen.instance.showChooseController);

		// A second load keeps the saved controller, so the chooser prompt stays hidden.
		Game.Load(keepData: true);
		Assert.False(SettingsScreen.instance.showChooseController);
	}

	[Fact]
	public void StartGame_InALaterSessionSkipsTheTutorial()
	{
		Game.Load();
		Game.Load(keepData: true);
		Assert.False(PopupController.instance.TutorialShowed);
		Object.FindObjectOfType<MainMenuController>().StartGame();
		Engine.Frame();
		TutorialPopup tutorial = Object.FindObjectOfType<TutorialPopup>();
		// The result is read before closing, so the popup is closed even when the assertion then
		// fails.
		bool shown = tutorial.isSelected;
		if (shown)
			tutorial.Close();
		Assert.False(shown);
		// Game starts only once a positive player id appears, within the limit of 60 given to
		// Game.Until.
		Assert.True(Game.Until(() => Values.instance.playerId > 0, 60) >= 0);
	}

	[Theory]
	[InlineData(0, 100, DPadDirection.Up)]
	[InlineData(100, 10, DPadDirection.Right)]
	[InlineData(-10, -100, DPadDirection.Down)]
	[InlineData(-100, 0, DPadDirection.Left)]
	[InlineData(100, 100, DPadDirection.None)]
	[InlineData(20, 0, DPadDirection.None)]
	public void JoystickDPad_DirectionBandsAndDeadZone(float dx, float dy, DPadDirection expected)
	{
		Game.Load();
		UIScreenController.instance.OpenGame();
		Engine.Frame();
		JoystickDPad pad = Object.FindObjectOfType<JoystickDPad>();
		Assert.True(pad.isLeft);
		// A cast of -1 marks that no event was heard.
		DPadDirection heard = (DPadDirection)(-1);
		JoystickDPad.DPadAction listener = d => heard = d;
		JoystickDPad.OnDPadDirectionChanged += listener;
		try
		{
			// The pad is first set to a different direction, the next value modulo 5, so
			// SelectDirection sees a change and raises the event, even when None is expected.
			Game.Set(pad, "direction", (DPadDirection)(((int)expected + 1) % 5));
			// The left pad's centre: its holder at (60, 60) plus half its 300 size.
			Game.Call(pad, "SelectDirection", new Vector2(210 + dx, 210 + dy));
			Assert.Equal(expected, heard);
		}
		finally
		{
			// The event is static, so the listener must be removed or it would outlive this test.
			JoystickDPad.OnDPadDirectionChanged -= listener;
		}
	}

	/// <summary>
	/// Row follows y and column follows x; points outside the grid clamp to 0 or 59, as -1 and 20
	/// give row 59, column 0.
	/// </summary>
	[Theory]
	[InlineData(4.1f, 7.3f, 36, 20)]
	[InlineData(11.9f, 0.1f, 0, 59)]
	[InlineData(-1f, 20f, 59, 0)]
	public void GetGridIndexes_MapsAWorldPointToItsTileClamped(float x, float y, int row, int column)
	{
		Game.Load();
		Assert.True(GridMeshHandler.instance.GetGridIndexes(new Vector3(x, y, 0), out int r, out int c));
		Assert.Equal((row, column), (r, c));
	}

	/// <summary>
	/// The cases imply eight base colours: index 17 is colour 1 after two passes, so red and blue
	/// are each 0.2 lower and green is unchanged.
	/// </summary>
	[Theory]
	[InlineData(3, 3, 0)]
	[InlineData(10, 2, 1)]
	[InlineData(17, 1, 2)]
	public void GetColor_WrapsThePaletteAndDarkensEachPass(int index, int baseIndex, int passes)
	{
		Game.Load();
		Color expected = Values.instance.colors[baseIndex];
		Color color = Values.instance.GetColor(index);
		Assert.Equal(expected.r - 0.1f * passes, color.r, 4);
		Assert.Equal(expected.g, color.g, 4);
		Assert.Equal(expected.b - 0.1f * passes, color.b, 4);
	}

	[Fact]
	public void JsonHelper_ScoreListSurvivesARoundTrip()
	{
		// The quotes in the second name check escaping, and comparing the lists relies on
		// ScoreInfo equality.
		var list = new List<ScoreInfo> { new ScoreInfo(1, "Ann", 40), new ScoreInfo(7, "Bo \"B\"", 0) };
		string json = JsonHelper.ToJson(list);
		Assert.Contains("\"list\"", json);
		Assert.Equal(list, JsonHelper.GetList<ScoreInfo>(json));
	}

	[Fact]
	public void GetSubsetBytes_CopiesARangeAndReturnsTheWholeArrayItself()
	{
		byte[] data = { 1, 2, 3, 4, 5 };
		Assert.Equal(new byte[] { 2, 3, 4 }, Misc.GetSubsetBytes(data, 1, 3));
		// A zero length at the last offset yields an empty array, not an error.
		Assert.Equal(new byte[0], Misc.GetSubsetBytes(data, 4, 0));
		// A range covering the whole array returns that same instance rather than a copy.
		Assert.Same(data, Misc.GetSubsetBytes(data, 0, 5));
	}

	/// <summary>
	/// Offset must fall inside the array, so an empty array rejects even 0; length must fit in what
	/// remains, so 2 + 4 &gt; 5 fails.
	/// </summary>
	[Theory]
	[InlineData(5, -1, 1, "offset")]
	[InlineData(5, 5, 0, "offset")]
	[InlineData(0, 0, 0, "offset")]
	[InlineData(5, 1, -1, "length")]
	[InlineData(5, 2, 4, "length")]
	public void GetSubsetBytes_RejectsABadRange(int size, int offset, int length, string param)
	{
		var e = Assert.Throws<ArgumentOutOfRangeException>(() => Misc.GetSubsetBytes(new byte[size], offset, length));
		Assert.Equal(param, e.ParamName);
	}

	[Fact]
	public void GetSubsetBytes_RejectsNull()
	{
		Assert.Throws<ArgumentNullException>(() => Misc.GetSubsetBytes(null, 0, 0));
	}

	[Theory]
	[InlineData(new byte[] { 1, 2 }, new byte[] { 1, 2 }, true)]
	[InlineData(new byte[] { 1, 2 }, new byte[] { 1, 3 }, false)]
	[InlineData(new byte[] { 1, 2 }, new byte[] { 1 }, false)]
	[InlineData(new byte[] { 1 }, null, false)]
	[InlineData(null, null, true)]
	public void BuffersAreIdentical_ComparesContents(byte[] a, byte[] b, bool same)
	{
		// Swapping the arguments checks symmetry, and two nulls count as identical.
		Assert.Equal(same, Misc.BuffersAreIdentical(a, b));
		Assert.Equal(same, Misc.BuffersAreIdentical(b, a));
	}

	[Fact]
	public void CheckNotNull_ThrowsOnNullAndPassesAValueThrough()
	{
		// A non-null argument comes back unchanged, and the named overload puts that name in
		// ParamName.
		Assert.Equal("x", Misc.CheckNotNull("x"));
		Assert.Equal("x", Misc.CheckNotNull("x", "name"));
		Assert.Throws<ArgumentNullException>(() => Misc.CheckNotNull<string>(null));
		Assert.Equal("name", Assert.Throws<ArgumentNullException>(() => Misc.CheckNotNull<object>(null, "name")).ParamName);
	}
}
