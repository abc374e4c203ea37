using System;
using System.IO;
using System.Reflection;
using MimeMex;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>Loads the scene as the host does and drives it: frames, a round, reflection on private rules.</summary>
static class Game
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	static string dir;

	/// <summary>A fresh scene on a fresh data folder, or (keepData) on the last one, read back from its file.</summary>
	public static void Load(bool keepData = false)
	{
		Engine.UnloadScene();
		if (!keepData)
		{
			if (dir != null)
				Directory.Delete(dir, true);
			dir = Directory.CreateTempSubdirectory("mimemex").FullName;
		}
		Application.persistentDataPath = dir;
		if (!keepData)
			PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(12345);
		// The clock starts again, as in a new process, so a test's timing does not depend on the tests before it.
		typeof(Time).GetProperty("time").SetValue(null, 0f);
		typeof(Time).GetProperty("realtimeSinceStartup").SetValue(null, 0f);
		Engine.LastException = null;
		MainScene.Load();
		Engine.Frame();
	}

	/// <summary>Types the name, presses Play, closes the tutorial if it shows, runs until the player exists.</summary>
	public static void StartRound(string name = "Bob")
	{
		Object.FindObjectOfType<InputField>().text = name;
		Object.FindObjectOfType<MainMenuController>().StartGame();
		Engine.Frame();
		TutorialPopup tutorial = Object.FindObjectOfType<TutorialPopup>();
		if (tutorial.isSelected)
			tutorial.Close();
		Until(() => Values.instance.playerId > 0, 300);
		Engine.Frame();
	}

	public static Unit Player
	{
		get { return GridManager.instance.Units[Values.instance.playerId - 1]; }
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	/// <summary>Runs frames until done holds (at most max); returns the frames run, or -1.</summary>
	public static int Until(Func<bool> done, int max)
	{
		for (int i = 0; i <= max; i++)
		{
			if (done())
				return i;
			if (i < max)
				Engine.Frame();
		}
		return -1;
	}

	/// <summary>Stops every AI, so a hand-made board or a player's path is left alone.</summary>
	public static void FreezeAIs()
	{
		foreach (Unit u in GridManager.instance.Units)
			if (u is AI)
				u.enabled = false;
	}

	/// <summary>Puts pooled unit objects in slots 1..count as AIs, for kills, fills and deaths to land on.</summary>
	public static void SeatUnits(int count)
	{
		int id = 1;
		foreach (Transform t in GridManager.instance.transform)
		{
			if (id > count)
				break;
			AI ai = t.GetComponent<AI>();
			ai.Id = id;
			ai.UnitType = UnitType.AI;
			GridManager.instance.Units[id - 1] = ai;
			id++;
		}
	}

	public static GridCell Cell(int x, int y)
	{
		return GridManager.instance.GridCells[x][y];
	}

	public static object Call(object target, string method, params object[] args)
	{
		try
		{
			return target.GetType().GetMethod(method, Any).Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}

	public static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, Any).GetValue(target);
	}

	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, Any).SetValue(target, value);
	}
}
