// Stand-in for Unity's UI, events and event system, written from the project's callers.
// Controls hold their values; the player presses them by name (there is no UI hit test).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Copy();
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_calls.Add(call); }
		public void Invoke() { foreach (var c in m_calls.ToArray()) c(); }
		internal override UnityEventBase Copy() { var e = new UnityEvent(); e.m_calls.AddRange(m_calls); return e; }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
		public void Invoke(T0 arg) { foreach (var c in m_calls.ToArray()) c(arg); }
		internal override UnityEventBase Copy() { var e = new UnityEvent<T0>(); e.m_calls.AddRange(m_calls); return e; }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData
	{
		/// <summary>
		/// Drops the event system it is given; Unity's event data keeps it.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	/// <summary>The event system exists, but has no UI hit test: nothing is under the pointer.</summary>
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;
		public static EventSystem current
		{
			get
			{
				// Makes an EventSystem the first time it is read and none is set; Unity returns
				// null when the scene has none.
				if (s_current == null) s_current = new EventSystem();
				return s_current;
			}
			set { s_current = value; }
		}
		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
		public CanvasRenderer canvasRenderer
		{
			get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
		}
		public Material material { get; set; }
	}

	public class MaskableGraphic : Graphic { }


	/// <summary>A label: a null text reads back as "".</summary>
	public class Text : MaskableGraphic
	{
		string m_text = "";
		public string text { get { return m_text; } set { m_text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
	}

	/// <summary>A control; a disabled or inactive one ignores the player's press.</summary>
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
		public bool IsInteractable() { return interactable && enabled; }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		/// <summary>
		/// Ignores eventData, so any press invokes onClick; Unity's button responds only to the
		/// left mouse button here.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (IsActive()) onClick.Invoke(); }
		public void OnSubmit(BaseEventData eventData) { if (IsActive()) onClick.Invoke(); }
		bool IsActive() { return IsInteractable() && gameObject.activeInHierarchy; }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool m_isOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				if (m_isOn == value) return;
				m_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
		public void OnPointerClick(PointerEventData eventData)
		{
			if (!IsInteractable() || !gameObject.activeInHierarchy) return;
			isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float m_value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;
		public float value
		{
			get { return m_value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_value) return;
				m_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		public class ScrollEvent : UnityEvent<float> { }
		float m_value;
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float size { get; set; } = 0.2f;
		public float value
		{
			get { return m_value; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == m_value) return;
				m_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
