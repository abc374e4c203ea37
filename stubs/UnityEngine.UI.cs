// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): not
// Unity, and nothing is drawn. Texts, images, buttons, toggles (with their group), input fields and
// layout values hold their state, toggles call their listeners; pointer events are handed in by the host.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup toggleGroup;
		bool on;

		public ToggleGroup group
		{
			get { return toggleGroup; }
			set
			{
				toggleGroup = value;
				if (value != null)
					value.toggles.Add(this);
			}
		}

		/// <summary>Each change is told to the listeners; turning one on in a group turns the others off.</summary>
		public bool isOn
		{
			get { return on; }
			set
			{
				if (value == on)
					return;
				on = value;
				if (on && toggleGroup != null)
				{
					foreach (Toggle other in toggleGroup.toggles.ToArray())
						if (other != this)
							other.isOn = false;
				}
				onValueChanged.Invoke(on);
			}
		}
	}

	public class ToggleGroup : Behaviour
	{
		internal readonly List<Toggle> toggles = new List<Toggle>();
	}

	public class InputField : Selectable
	{
		public string text = "";
		public Graphic placeholder;
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing;
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>A pointer event, made by the host.</summary>
	public class PointerEventData
	{
		public int pointerId;
		public Vector2 position;
		public bool dragging;
		public GameObject pointerDrag;
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
