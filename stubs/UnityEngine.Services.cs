// Stand-in for the Unity engine's services (UnityEngine): time, input, screen, camera, saved
// prefs, resources, JSON, logging, meshes and sprites. Not Unity and no renderer: a mesh only keeps
// its arrays, and nothing is drawn. The host sets the screen, input and data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	/// <summary>Frame time: a fixed 1/60 s a frame, so runs repeat.</summary>
	public static class Time
	{
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance()
		{
			time += deltaTime;
			realtimeSinceStartup += deltaTime;
		}
	}

	public static class Debug
	{
		/// <summary>Written to standard error, so the host's screen on standard output stays readable.</summary>
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		/// <summary>Pauses the editor in Unity; there is no editor here.</summary>
		public static void Break()
		{
		}
	}

	public enum KeyCode
	{
		A, D, S, W, UpArrow, DownArrow, RightArrow, LeftArrow
	}

	/// <summary>Keys and the pointer: what the host presses before a frame is seen during that frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static bool pointerPressed, pointerReleased, pointerDown, pointerUp;
		static Vector3 pointerPosition, nextPointerPosition;

		public static Vector3 mousePosition
		{
			get { return pointerPosition; }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && pointerDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && pointerUp;
		}

		/// <summary>Host: the key goes down in the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		/// <summary>Host: the pointer goes down (or up) at a screen point in the next frame.</summary>
		public static void Pointer(bool pressedDown, Vector2 position)
		{
			if (pressedDown)
				pointerPressed = true;
			else
				pointerReleased = true;
			nextPointerPosition = position;
		}

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
			pointerDown = pointerPressed;
			pointerUp = pointerReleased;
			pointerPressed = pointerReleased = false;
			pointerPosition = nextPointerPosition;
		}
	}

	/// <summary>The host sets the screen's size and density.</summary>
	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 440;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The scene's first enabled, active camera.</summary>
		public static Camera main
		{
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).gameObject.activeInHierarchy); }
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public enum SystemLanguage
	{
		English, French, Russian, Spanish, Turkish, Unknown
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "MimeMex");

		public static int targetFrameRate;
		public static string bundleIdentifier = "com.mimemex.game";

		/// <summary>Where PlayerPrefs are saved; the host may point it elsewhere.</summary>
		public static string persistentDataPath
		{
			get { return dataPath; }
			set
			{
				dataPath = value;
				PlayerPrefs.Reload();
			}
		}

		/// <summary>From the machine's UI culture.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "en": return SystemLanguage.English;
					case "fr": return SystemLanguage.French;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "tr": return SystemLanguage.Turkish;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		/// <summary>No browser here: the URL is printed.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	/// <summary>Saved in a JSON file under Application.persistentDataPath on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
							prefs[entry.Key] = entry.Value.ValueKind == JsonValueKind.Number ? entry.Value.GetInt32() : (object)entry.Value.GetString();
					}
				}
				return prefs;
			}
		}

		internal static void Reload()
		{
			prefs = null;
		}

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Prefs.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue)
		{
			return Prefs.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Reads Resources/path.* beside the program as a TextAsset; null when there is none.</summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
		}
	}

	/// <summary>Public and [SerializeField] fields, as Unity serialises them; properties are left out.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } }
		};

		static void SerializedFieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			foreach (JsonPropertyInfo property in info.Properties.Where(p => !(p.AttributeProvider is FieldInfo)).ToList())
				info.Properties.Remove(property);
			foreach (FieldInfo field in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (!field.IsDefined(typeof(SerializeField)))
					continue;
				JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
				property.Get = field.GetValue;
				property.Set = field.SetValue;
				info.Properties.Add(property);
			}
		}

		public static T FromJson<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, options);
		}

		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForSecondsRealtime
	{
		internal readonly float seconds;

		public WaitForSecondsRealtime(float time)
		{
			seconds = time;
		}
	}

	/// <summary>Keeps the arrays it is given; nothing is drawn.</summary>
	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;
		public Color32[] colors32;

		public void MarkDynamic()
		{
		}

		public void RecalculateBounds()
		{
		}

		public void RecalculateNormals()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class MeshRenderer : Component
	{
	}

	/// <summary>A blank texture: no pixels are kept.</summary>
	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite();
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text;
		public float characterSize = 1f;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	/// <summary>Editor drawing only: nothing is drawn here.</summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height)
		{
		}
	}
}
