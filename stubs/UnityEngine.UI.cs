// Stand-in for the engine's UI, event and event-system modules (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): the members the scripts call. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Material material;
		public void SetNativeSize() => ((RectTransform)transform).rect = sprite.rect;
	}

	public class RawImage : MonoBehaviour
	{
		public Texture2D texture;
	}

	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class ToggleGroup : MonoBehaviour { }

	public class Toggle : MonoBehaviour
	{
		[SerializeField]
		private bool on;
		public ToggleGroup group;
		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

		// A change fires onValueChanged; switched on, it first switches the others of its group off.
		public bool isOn
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				if (on && group != null)
					foreach (var other in Engine.behaviours.OfType<Toggle>().Where(toggle => toggle != this && toggle.group == group).ToArray())
						other.isOn = false;
				onValueChanged.Invoke(on);
			}
		}
	}

	public class CanvasScaler : MonoBehaviour
	{
		private Vector2 resolution;

		/// <summary>Setting it resizes its canvas to that height, keeping the canvas's aspect, as match-height scaling does.</summary>
		public Vector2 referenceResolution
		{
			get => resolution;
			set
			{
				resolution = value;
				var canvas = (RectTransform)transform;
				canvas.rect = new Rect { width = canvas.rect.width * value.y / canvas.rect.height, height = value.y };
			}
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T>(T arg);

	public class UnityEvent<T>
	{
		private readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
		public void AddListener(UnityAction<T> call) => listeners.Add(call);

		public void Invoke(T arg)
		{
			foreach (var listener in listeners.ToArray())
				listener(arg);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 delta;
	}

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
