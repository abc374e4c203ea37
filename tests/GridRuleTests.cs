using System.Collections.Generic;
using System.Linq;
using MimeMex;
using UnityEngine;
using Xunit;

/// <summary>The board's rules, on cells set by hand in a loaded scene whose round has not started.</summary>
public class GridRuleTests
{
	static GridManager Grid
	{
		get { return GridManager.instance; }
	}

	static void Board()
	{
		Game.Load();
		Game.SeatUnits(8);
	}

	/// <summary>Sets a rectangle of cells to one status (rows x0..x1, columns y0..y1).</summary>
	static void Paint(int x0, int y0, int x1, int y1, int status)
	{
		for (int x = x0; x <= x1; x++)
			for (int y = y0; y <= y1; y++)
				Game.Cell(x, y).CellStatus = status;
	}

	// owner -2 leaves the owner as the status sets it; left is the actions still queued after the check.
	[Theory]
	// Head-on: the cell's holder (5) gets the kill, the other head dies.
	[InlineData(105, -2, new[] { 305, 307 }, 105, 5, new[] { 7 }, 5, new[] { 305, 307 })]
	// A head on the border dies.
	[InlineData(-1, -2, new[] { 304 }, -1, -1, new[] { 4 }, 0, new[] { 304 })]
	// A head on its own trail dies.
	[InlineData(204, 4, new[] { 304 }, 204, 4, new[] { 4 }, 0, new[] { 304 })]
	// A head cutting another's trail: the trail owner dies, the cutter gets the kill and the cell.
	[InlineData(203, 3, new[] { 305 }, 305, 3, new[] { 3 }, 5, new[] { 305 })]
	// The same cut with a pending ground claim there: no kill, the claim is dropped.
	[InlineData(203, 3, new[] { 103, 305 }, 305, 3, new int[0], 0, new[] { 305 })]
	// A head moving onto a free cell.
	[InlineData(500, -2, new[] { 306 }, 306, -1, new int[0], 0, new[] { 306 })]
	// A trail on free ground, on foreign ground (owner kept), on own ground (ground again), on its own head.
	[InlineData(500, -2, new[] { 204 }, 204, -1, new int[0], 0, new int[0])]
	[InlineData(103, -2, new[] { 204 }, 204, 3, new int[0], 0, new int[0])]
	[InlineData(104, -2, new[] { 204 }, 104, 4, new int[0], 0, new int[0])]
	[InlineData(304, 6, new[] { 204 }, 204, 6, new int[0], 0, new int[0])]
	// Rival claims: the larger last enclosed area (6: 9 cells, 3: 4 cells) wins, and kills the head standing there.
	[InlineData(102, -2, new[] { 106, 103, 302 }, 106, 6, new[] { 2 }, 6, new[] { 302 })]
	public void CheckCell_SettlesTheActionsQueuedOnACell(int status, int owner, int[] actions, int expectedStatus, int expectedOwner, int[] deaths, int killer, int[] left)
	{
		Board();
		Grid.SquaresClosedByPlayer[3] = 4;
		Grid.SquaresClosedByPlayer[6] = 9;
		GridCell cell = Game.Cell(10, 10);
		cell.CellStatus = status;
		if (owner != -2)
			cell.OwnerId = owner;
		cell.statusActions.AddRange(actions);

		Game.Call(Grid, "CheckCell", 10, 10);

		Assert.Equal(expectedStatus, cell.CellStatus);
		Assert.Equal(expectedOwner, cell.OwnerId);
		Assert.Equal(deaths, Grid.DeathList);
		Assert.Equal(left, cell.statusActions);
		int[] kills = Grid.Units.Select(u => u.killCount).ToArray();
		Assert.Equal(killer == 0 ? 0 : 1, kills.Sum());
		if (killer != 0)
			Assert.Equal(1, kills[killer - 1]);
	}

	[Fact]
	public void FillPlayerArea_ClaimsTheEnclosedCellsAndTheTrailOnly()
	{
		Board();
		// Unit 4: ground rows 10-12 x columns 10-14, and a trail up column 10, along row 15 and down column 14.
		Paint(10, 10, 12, 14, 104);
		var trail = new List<(int, int)> { (13, 10), (14, 10), (15, 10), (15, 11), (15, 12), (15, 13), (15, 14), (14, 14), (13, 14) };
		foreach ((int x, int y) in trail)
			Game.Cell(x, y).CellStatus = 204;
		// Another unit's land outside the loop.
		Paint(20, 20, 22, 22, 103);

		Game.Call(Grid, "FillPlayerArea", 4);

		var claimed = new HashSet<(int, int)>();
		for (int x = 0; x < 60; x++)
			for (int y = 0; y < 60; y++)
				if (Game.Cell(x, y).statusActions.Contains(104))
					claimed.Add((x, y));
		var expected = new HashSet<(int, int)>(trail);
		for (int x = 13; x <= 14; x++)
			for (int y = 11; y <= 13; y++)
				expected.Add((x, y));
		Assert.Equal(expected, claimed);
		Assert.Equal(15, Grid.SquaresClosedByPlayer[4]);
	}

	[Fact]
	public void DeathListRemover_ReturnsTheLandAndRespawnsTheAI()
	{
		Game.Load();
		Game.StartRound();
		Game.FreezeAIs();
		Game.Player.enabled = false;
		int id = Grid.Units.First(u => u is AI).Id, other = Values.instance.playerId;
		// The dead unit's ground, its trail over free land and over the other unit's land, its head,
		// and the other unit's trail over the dead unit's land.
		Paint(1, 1, 1, 3, 100 + id);
		GridCell trailOnFree = Game.Cell(2, 1), trailOnOther = Game.Cell(2, 2), head = Game.Cell(2, 3), crossed = Game.Cell(3, 1);
		trailOnFree.CellStatus = 200 + id;
		trailOnOther.CellStatus = 200 + id;
		trailOnOther.OwnerId = other;
		head.CellStatus = 300 + id;
		head.statusActions.AddRange(new[] { 100 + id, 100 + other, 300 + id });
		crossed.CellStatus = 200 + other;
		crossed.OwnerId = id;

		Grid.DeathList.Add(id);
		Game.Call(Grid, "DeathListRemover");

		Assert.Null(Grid.Units[id - 1]);
		Assert.Equal(500, Game.Cell(1, 2).CellStatus);
		Assert.Equal(500, trailOnFree.CellStatus);
		Assert.Equal(100 + other, trailOnOther.CellStatus);
		Assert.Equal(500, head.CellStatus);
		Assert.Equal(new[] { 100 + other }, head.statusActions);
		Assert.Equal(200 + other, crossed.CellStatus);
		Assert.Equal(-1, crossed.OwnerId);
		Assert.DoesNotContain(Grid.GridCells.SelectMany(r => r), c => c.OwnerId == id || c.CellStatus % 100 == id);

		// CreateNewBaseAfterDead waits 0.5 to 2 seconds before the spawn is queued.
		int frames = Game.Until(() => Grid.Units[id - 1] != null, 200);
		Assert.InRange(frames, 25, 130);
		Assert.IsType<AI>(Grid.Units[id - 1]);
		Grid.Units[id - 1].enabled = false;
		Engine.Frame();
		Assert.Equal(25, Grid.GridCells.SelectMany(r => r).Count(c => c.CellStatus == 100 + id));
	}

	[Theory]
	// Home is six cells to the left: it turns there, or (heading away) turns rather than reverse.
	[InlineData(UnitDirection.Up, false, UnitDirection.Left)]
	[InlineData(UnitDirection.Right, false, UnitDirection.Down)]
	// Its own trail blocks the way home: the first safe direction that is not a reverse.
	[InlineData(UnitDirection.Up, true, UnitDirection.Up)]
	public void AIDecide_FarFromItsGroundItHeadsBackSafely(UnitDirection heading, bool trailInTheWay, UnitDirection expected)
	{
		Board();
		AI ai = (AI)Grid.Units[0];
		Game.Cell(10, 10).CellStatus = 101;
		if (trailInTheWay)
			Game.Cell(10, 15).CellStatus = 201;
		ai.gridPosition = new GridPosition(10, 16);
		Game.Set(ai, "previousDirection", heading);
		Game.Set(ai, "targetRange", 3);
		Game.Set(ai, "cellsUntilTurn", 99);

		Game.Call(ai, "Decide");

		Assert.Equal(expected, Game.Get<UnitDirection>(ai, "nextDirection"));
		Assert.True(Game.Get<bool>(ai, "returning"));
	}

	[Theory]
	[InlineData(106, 6)]
	[InlineData(207, 4)]
	[InlineData(307, 4)]
	[InlineData(500, -1)]
	[InlineData(-1, -1)]
	public void GridCell_OwnerFollowsTheStatusBand(int next, int owner)
	{
		var cell = new GridCell();
		cell.CellStatus = 104;
		cell.CellStatus = next;
		Assert.Equal(owner, cell.OwnerId);
		Assert.Equal(104, cell.PreviousCellStatus);
	}

	[Theory]
	[InlineData(30, 3f)]
	[InlineData(60, 3f)]
	[InlineData(61, 3.75f)]
	[InlineData(300, 4.5f)]
	[InlineData(600, 5.25f)]
	[InlineData(601, 6f)]
	public void SetCameraSize_ZoomsOutOneStepPerThreshold(int score, float size)
	{
		Game.Load();
		ScoreUIController ui = Object.FindObjectOfType<ScoreUIController>();
		Game.Set(ui, "currentSize", 0f);
		Game.Call(ui, "SetCameraSize", score);
		Game.Frames(65);
		Assert.Equal(size, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void UpdateScoreList_RanksByScoreHidesSpareRowsAndFollowsTheLeader()
	{
		Board();
		ScoreUIController ui = Object.FindObjectOfType<ScoreUIController>();
		Values.instance.playerId = 2;
		ui.UpdateScoreList(new List<ScoreInfo> { new ScoreInfo(1, "Ann", 10), new ScoreInfo(2, "Bob", 30), new ScoreInfo(3, "Cy", 20), new ScoreInfo(4, "Di", 5) });

		Assert.Equal(new[] { "Bob", "Cy", "Ann", "Di" }, ui.ranks.Take(4).Select(r => r.nameText.text));
		Assert.Equal(new[] { "30", "20", "10", "5" }, ui.ranks.Take(4).Select(r => r.scoreText.text));
		Assert.Equal(new[] { 1f, 1f, 1f, 1f, 0f }, ui.ranks.Select(r => r.nameText.color.a));
		Assert.Equal(Values.instance.GetColor(3), ui.ranks[1].nameText.color);
		Assert.Equal("Blocks : 30", ui.capturedBlocks.text);
		Assert.Equal("Rank : 1", ui.playerRank.text);
		Assert.Equal(1, ui.CurrentLeaderIndex);
		Assert.Equal(30, ScoreManager.instance.LastScore);

		ui.UpdateScoreList(new List<ScoreInfo> { new ScoreInfo(1, "Ann", 10), new ScoreInfo(2, "Bob", 30), new ScoreInfo(3, "Cy", 40) });
		Assert.Equal(2, ui.CurrentLeaderIndex);
		Assert.Equal("Rank : 2", ui.playerRank.text);
		Assert.Equal(new[] { 1f, 1f, 1f, 0f, 0f }, ui.ranks.Select(r => r.nameText.color.a));

		Values.instance.playerId = -1;
		ui.UpdateScoreList(new List<ScoreInfo> { new ScoreInfo(1, "Ann", 50) });
		Assert.Equal(-1, ui.CurrentLeaderIndex);
		Assert.Equal("Cy", ui.ranks[0].nameText.text);
	}
}
