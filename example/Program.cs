// The host: what Unity's player does for the game here. It loads the scene through the start,
// then reads commands, one a line, from standard input, and drives frames, input and the screen.
using System;
using System.Linq;
using System.Reflection;
using MimeMex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
	/// <summary>
	/// Both arguments are optional: the first sets the persistent data path, the second an integer
	/// seed. A seed that is not a number makes int.Parse throw before anything loads.
	/// </summary>
	static void Main(string[] args)
	{
		if (args.Length > 0)
			Application.persistentDataPath = args[0];
		// Seeded before the scene loads: the grid's colour fades started there draw from Random later on.
		if (args.Length > 1)
			UnityEngine.Random.InitState(int.Parse(args[1]));
		MainScene.Load();
		// One frame after loading runs every Start, so the first Show sees the started scene.
		Engine.Frame();
		Show();
		string line;
		// Reads until the end of input. Blank lines and lines starting with # are skipped without
		// an echo, and every other line is echoed before it runs.
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
				continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (words[0] == "quit")
					break;
				Run(words, line.Trim());
			}
			catch (Exception e)
			{
				// A failing command only prints a message and the loop carries on. For call,
				// Invoke wraps the method's own exception, so the inner message is the one shown.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	/// <summary>
	/// words is the trimmed line split on spaces, so a missing argument throws
	/// IndexOutOfRangeException, which Main catches.
	/// </summary>
	static void Run(string[] words, string line)
	{
		switch (words[0])
		{
			case "frames":
				Frames(int.Parse(words[1]));
				break;
			case "key":
				// The key name must parse as a KeyCode, such as Space. One frame runs after the
				// press.
				Input.PressKey(Enum.Parse<KeyCode>(words[1]));
				Engine.Frame();
				break;
			case "call":
				Call(words[1], words.Skip(2).ToArray());
				break;
			case "toggle":
				// GameObject.Find only sees active objects, so the toggle's panel must be showing.
				// This command sets isOn without running a frame.
				GameObject.Find(words[1]).GetComponent<Toggle>().isOn = true;
				break;
			case "name":
				// Substring(5) drops the command word and one space and keeps the rest, inner
				// spaces included: "name a b" sets "a b".
				GameObject.Find("NameInput").GetComponent<InputField>().text = line.Substring(5);
				break;
			case "dpad":
				Drag(GameObject.Find(words[1]).GetComponent<JoystickDPad>(), new Vector2(float.Parse(words[2]), float.Parse(words[3])));
				break;
			case "swipe":
				// Press and release get a frame each, because a swipe is detected from a
				// button-down in one Update and a button-up in a later one. For example, swipe 100
				// 100 300 120 gives a delta of (200, 20), which is a right swipe.
				Input.Pointer(true, new Vector2(float.Parse(words[1]), float.Parse(words[2])));
				Engine.Frame();
				Input.Pointer(false, new Vector2(float.Parse(words[3]), float.Parse(words[4])));
				Engine.Frame();
				break;
			case "pause":
				Engine.SendApplicationPause(true);
				break;
			case "resume":
				Engine.SendApplicationPause(false);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("commands: frames N | key KEY | call TYPE METHOD [ARGS] | toggle OBJECT | name TEXT | dpad OBJECT X Y | swipe X1 Y1 X2 Y2 | pause | resume | show | quit");
				break;
		}
	}

	/// <summary>
	/// A count of zero or less runs no frame.
	/// </summary>
	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	/// <summary>A press on the pad at a screen point, dragged there and released, as the event system sends it.</summary>
	static void Drag(JoystickDPad pad, Vector2 position)
	{
		var data = new PointerEventData { pointerId = 1, position = position };
		pad.OnPointerEnter(data);
		data.dragging = true;
		// OnDrag runs only if pointerDrag is the pad's own object after OnPointerEnter. Otherwise
		// the press ends with no drag.
		if (data.pointerDrag == pad.gameObject)
			pad.OnDrag(data);
		// One frame runs while the drag is held, and OnEndDrag releases it afterwards.
		Engine.Frame();
		pad.OnEndDrag(data);
	}

	/// <summary>Calls a public method of the scene's component of that type, as a button does.</summary>
	static void Call(string typeName, string[] args)
	{
		// Takes the first Component type in any loaded assembly whose simple name matches, then
		// the first object of that type and the first public method with that name and args.Length
		// - 1 parameters. For example, call SkinListView PickItem 2 runs PickItem(2). If nothing
		// matches, First throws.
		Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
			.First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
		UnityEngine.Object target = UnityEngine.Object.FindObjectsOfType(type).First();
		MethodInfo method = type.GetMethods().First(m => m.Name == args[0] && m.GetParameters().Length == args.Length - 1);
		// Each text argument is parsed by its parameter's type: enum names through Enum.Parse,
		// everything else through Convert.ChangeType.
		object[] values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i + 1]) : Convert.ChangeType(args[i + 1], p.ParameterType)).ToArray();
		method.Invoke(target, values);
	}

	static void Show()
	{
		Console.WriteLine("screen: " + UIScreenController.instance.CurrentScreenType);
		// The open popup is the first one with isSelected set; if there is none, None is printed.
		Popup open = UnityEngine.Object.FindObjectsOfType(typeof(Popup)).Cast<Popup>().FirstOrDefault(p => p.isSelected);
		Console.WriteLine("popup: " + (open == null ? "None" : open.type.ToString()));
		// Lists only texts that are active in the hierarchy, not fully transparent and not empty.
		foreach (Text text in UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>())
			if (text.gameObject.activeInHierarchy && text.color.a > 0 && text.text != "")
				Console.WriteLine("  " + text.name + ": " + text.text);
		InputField nameField = UnityEngine.Object.FindObjectOfType<InputField>();
		if (nameField.gameObject.activeInHierarchy)
			Console.WriteLine("  name field: " + nameField.text);
		Console.WriteLine("sessions: " + UIScreenController.instance.SessionCount + ", volume: " + AudioListener.volume);
		Console.WriteLine("camera size: " + Camera.main.orthographicSize.ToString("F2"));
		// The board is printed only while the grid's object is active.
		if (GridManager.instance.gameObject.activeSelf)
			Board();
	}

	/// <summary>One character a cell, top row first: # border, . free, digit ground, lower-case trail, upper-case head.</summary>
	static void Board()
	{
		// Cell characters are built first, with X as the outer index; unit letters are then
		// written over them.
		GridCell[][] cells = GridManager.instance.GridCells;
		char[][] board = cells.Select(row => row.Select(Cell).ToArray()).ToArray();
		foreach (Unit unit in GridManager.instance.Units)
			if (unit != null && unit.UnitType == UnitType.Player)
				Console.WriteLine("player " + (char)('A' + unit.Id - 1) + ": " + unit.UnitName + ", skin " + unit.HeadSprite.name);
		// Each unit's letter overwrites its cell: id 1 is A, id 2 is B.
		foreach (Unit unit in GridManager.instance.Units)
			if (unit != null)
				board[unit.gridPosition.X][unit.gridPosition.Y] = (char)('A' + unit.Id - 1);
		// The highest row prints first, because moving Up raises X.
		for (int x = board.Length - 1; x >= 0; x--)
			Console.WriteLine(new string(board[x]));
	}

	/// <summary>
	/// Status -1 is a border. 100 + n is ground, so 103 gives 3. 200 + n is trail, so 201 gives a.
	/// 300 + n is a head, so 301 gives A. Any other value is free.
	/// </summary>
	static char Cell(GridCell cell)
	{
		int status = cell.CellStatus;
		if (status == -1)
			return '#';
		if (status >= 100 && status < 200)
			return (char)('0' + status % 100);
		if (status >= 200 && status < 300)
			return (char)('a' + status % 200 - 1);
		if (status >= 300 && status < 400)
			return (char)('A' + status % 300 - 1);
		return '.';
	}
}
