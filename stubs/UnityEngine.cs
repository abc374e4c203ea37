// Stand-in for the Unity engine's object model (UnityEngine): not Unity, and no renderer. It runs
// the game's scripts in Unity's order on one thread: objects, components, the hierarchy, the
// lifecycle messages (found by name), coroutines, and a frame loop that a host drives through
// Engine. Only the members that the game calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>Destroys the object at the end of the frame, as Unity does.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Engine.pendingDestroy.Add(obj);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			GameObject source = original is GameObject ? (GameObject)(Object)original : ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Engine.CloneTree(source, map);
			Engine.RemapReferences(map);
			copy.transform.SetParentSilently(parent);
			copy.transform.position = position;
			if (copy.activeInHierarchy)
				Engine.Activate(copy);
			return (T)map[original];
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.Live().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectsOfType(typeof(T)).FirstOrDefault();
		}

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isPrefab;
		Transform transformComponent;

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			transformComponent = rect ? new RectTransform() : new Transform();
			transformComponent.gameObject = this;
			components.Add(transformComponent);
			Engine.gameObjects.Add(this);
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed)
					return false;
				Transform parent = transformComponent.parent;
				return parent == null ? !isPrefab : parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Runs Awake and OnEnable, or OnDisable, on the whole subtree whose state changes.</summary>
		public void SetActive(bool value)
		{
			if (value == active)
				return;
			bool was = activeInHierarchy;
			active = value;
			Engine.Reactivate(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!components.Any(c => required.type.IsInstanceOfType(c)))
					AddComponent(required.type);
			}
			if (type == typeof(RectTransform))
			{
				if (!(transformComponent is RectTransform))
					ReplaceTransform();
				return transformComponent;
			}
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour && activeInHierarchy)
				Engine.Awaken(behaviour);
			return component;
		}

		void ReplaceTransform()
		{
			Transform old = transformComponent;
			var rect = new RectTransform();
			rect.gameObject = this;
			rect.localPosition = old.localPosition;
			rect.localScale = old.localScale;
			rect.children.AddRange(old.children);
			foreach (Transform child in rect.children)
				child.parentTransform = rect;
			rect.parentTransform = old.parentTransform;
			if (old.parentTransform != null)
				old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
			components[components.IndexOf(old)] = rect;
			transformComponent = rect;
		}

		internal void SetTransform(Transform t)
		{
			components[components.IndexOf(transformComponent)] = t;
			transformComponent = t;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found && !c.destroyed)
					return found;
			return default(T);
		}

		/// <summary>The first active object of that name in the scene.</summary>
		public static GameObject Find(string name)
		{
			return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		internal Component Copy()
		{
			var copy = (Component)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>Runs OnEnable or OnDisable when the object is active and awake.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled)
					return;
				isEnabled = value;
				if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
					Engine.Send(behaviour, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float resumeAt;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			if (Engine.Step(coroutine))
				Engine.coroutines.Add(coroutine);
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.RemoveAll(c => c.owner == (object)this);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>World position: the parent's position plus the local offset (no rotation or scale in the hierarchy).</summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
		}

		public Vector3 up
		{
			get { return Vector3.up; }
		}

		public Vector3 right
		{
			get { return Vector3.right; }
		}

		public Vector3 forward
		{
			get { return new Vector3(0, 0, 1); }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>Keeps the world position; activates or deactivates the object if its new parent changes that.</summary>
		public void SetParent(Transform newParent)
		{
			bool was = gameObject.activeInHierarchy;
			SetParentSilently(newParent);
			Engine.Reactivate(gameObject, was);
		}

		internal void SetParentSilently(Transform newParent)
		{
			Vector3 world = position;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			position = world;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		/// <summary>With point anchors the rect is as large as sizeDelta, centred on the pivot.</summary>
		public Rect rect
		{
			get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	/// <summary>
	/// The stand-in's own surface for the host (not Unity's): it drives frames, makes prefabs,
	/// tells scripts of a pause and unloads the scene. Time.deltaTime is a fixed 1/60 s.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static List<Coroutine> endOfFrame = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The last exception that a script threw; Unity logs it and goes on, and so does this.</summary>
		public static Exception LastException;

		/// <summary>A GameObject kept outside the scene: its scripts never run; Instantiate copies it.</summary>
		public static GameObject CreatePrefab(string name)
		{
			var prefab = new GameObject(name);
			prefab.isPrefab = true;
			return prefab;
		}

		/// <summary>One frame: new Starts, Update, coroutines, tweens, MEC coroutines, LateUpdate, end of frame.</summary>
		public static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.started && Runs(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Runs(b))
					Send(b, "Update");
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!coroutines.Contains(c) || c.wait is WaitForEndOfFrame)
					continue;
				if (c.wait is WaitForSecondsRealtime ? Time.realtimeSinceStartup < c.resumeAt : Time.time < c.resumeAt)
					continue;
				if (!Step(c))
					coroutines.Remove(c);
			}
			DG.Tweening.DOTween.Step();
			MovementEffects.Timing.Step();
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Runs(b))
					Send(b, "LateUpdate");
			List<Coroutine> ending = endOfFrame;
			endOfFrame = new List<Coroutine>();
			foreach (Coroutine c in ending)
				if (coroutines.Contains(c) && !Step(c))
					coroutines.Remove(c);
			// What OnDestroy destroys goes in the same pass.
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every active script, as the OS pausing the app does.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && b.gameObject.activeInHierarchy)
					Send(b, "OnApplicationPause", paused);
		}

		/// <summary>Destroys everything (OnDisable runs first), and drops tweens and coroutines.</summary>
		public static void UnloadScene()
		{
			foreach (GameObject g in gameObjects.ToList())
				if (g.transform.parent == null && g.activeInHierarchy)
					Deactivate(g);
			foreach (GameObject g in gameObjects)
			{
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
			}
			gameObjects.Clear();
			coroutines.Clear();
			endOfFrame.Clear();
			pendingDestroy.Clear();
			DG.Tweening.DOTween.Clear();
			MovementEffects.Timing.Clear();
		}

		internal static IEnumerable<GameObject> Live()
		{
			return gameObjects.Where(g => !g.destroyed && !g.isPrefab && !InPrefab(g)).ToList();
		}

		static bool InPrefab(GameObject g)
		{
			for (Transform t = g.transform.parent; t != null; t = t.parent)
				if (t.gameObject.isPrefab)
					return true;
			return false;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return gameObjects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		/// <summary>Runs Activate or Deactivate when the object's state in the hierarchy has changed from was.</summary>
		internal static void Reactivate(GameObject g, bool was)
		{
			if (was && !g.activeInHierarchy)
				Deactivate(g);
			else if (!was && g.activeInHierarchy)
				Activate(g);
		}

		/// <summary>Awake (once) and OnEnable for each script of the object, then of its active children.</summary>
		internal static void Activate(GameObject g)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (!g.activeInHierarchy)
					return;
				if (!b.destroyed)
					Awaken(b);
			}
			foreach (Transform child in g.transform.children.ToList())
				if (child.gameObject.activeInHierarchy)
					Activate(child.gameObject);
		}

		internal static void Awaken(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
				Send(b, "OnEnable");
		}

		/// <summary>OnDisable for each enabled script of the subtree; their coroutines end.</summary>
		internal static void Deactivate(GameObject g)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (b.awoken && b.enabled && !b.destroyed)
					Send(b, "OnDisable");
				coroutines.RemoveAll(c => c.owner == (object)b);
			}
			foreach (Transform child in g.transform.children.ToList())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy)
					Deactivate(g);
				foreach (Transform child in g.transform.children.ToList())
					DestroyNow(child.gameObject);
				if (g.transform.parent != null)
					g.transform.parent.children.Remove(g.transform);
				foreach (Component c in g.components)
				{
					if (c is MonoBehaviour b && b.awoken)
						Send(b, "OnDestroy");
					c.destroyed = true;
				}
				g.destroyed = true;
				gameObjects.Remove(g);
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.awoken && b.enabled && b.gameObject.activeInHierarchy)
						Send(b, "OnDisable");
					coroutines.RemoveAll(r => r.owner == (object)b);
					if (b.awoken)
						Send(b, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				o.destroyed = true;
			}
		}

		/// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
		internal static bool Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				return false;
			}
			if (!more)
				return false;
			c.wait = c.routine.Current;
			if (c.wait is WaitForSeconds seconds)
				c.resumeAt = Time.time + seconds.seconds;
			else if (c.wait is WaitForSecondsRealtime real)
				c.resumeAt = Time.realtimeSinceStartup + real.seconds;
			else
				c.resumeAt = Time.time + Time.deltaTime / 2;
			if (c.wait is WaitForEndOfFrame)
				endOfFrame.Add(c);
			return true;
		}

		/// <summary>Calls a message by name: private, public or inherited, as Unity finds it.</summary>
		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo method = FindMessage(b.GetType(), message, args.Length);
			if (method == null)
				return;
			try
			{
				method.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			if (messages.TryGetValue((type, message), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
			messages[(type, message)] = found;
			return found;
		}

		static void Report(Exception e)
		{
			LastException = e;
			Console.Error.WriteLine("Exception: " + e);
		}

		/// <summary>Copies an object, its components (field values and all) and its children.</summary>
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, false);
			copy.active = source.active;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				Component clone = c.Copy();
				clone.gameObject = copy;
				if (c is Transform t)
				{
					var ct = (Transform)clone;
					ct.children = new List<Transform>();
					ct.parentTransform = null;
					copy.SetTransform(ct);
				}
				else
				{
					copy.components.Add(clone);
				}
				if (clone is MonoBehaviour b)
					b.awoken = b.started = false;
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		/// <summary>References inside the copied tree point at the copies, as Unity's Instantiate does.</summary>
		internal static void RemapReferences(Dictionary<Object, Object> map)
		{
			foreach (Component clone in map.Values.OfType<Component>().Where(c => !(c is Transform)))
			{
				for (Type t = clone.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.GetValue(clone) is Object value && map.TryGetValue(value, out Object mapped))
							f.SetValue(clone, mapped);
					}
				}
			}
		}
	}
}
