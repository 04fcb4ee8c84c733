// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.Events: components hold
// their state, events really invoke their listeners, a vertical layout group places its rows,
// nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public delegate void UnityAction<T0> (T0 arg0);

	public abstract class UnityEventBase : IInstantiateCopy
	{
		// Persistent listeners come from the prefab: a method on a component of the target.
		internal class Persistent
		{
			internal GameObject target;
			internal string method;
			internal object arg;
		}

		internal List<Persistent> persistent = new List<Persistent> ();

		internal void AddPersistent (GameObject target, string method, object arg)
		{
			Persistent p = new Persistent ();
			p.target = target;
			p.method = method;
			p.arg = arg;
			persistent.Add (p);
		}

		public object CopyFor (Func<object, object> remap)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance (GetType ());
			foreach (Persistent p in persistent) {
				copy.AddPersistent ((GameObject)remap (p.target), p.method, p.arg);
			}
			return copy;
		}

		internal void InvokePersistent (object dynamicArg)
		{
			foreach (Persistent p in persistent.ToArray ()) {
				if (p.target == null) {
					continue;
				}
				bool called = false;
				foreach (Component c in p.target.GetComponents<MonoBehaviour> ()) {
					MethodInfo m = Engine.FindMethod (c.GetType (), p.method, p.arg != null || dynamicArg != null);
					if (m == null) {
						continue;
					}
					ParameterInfo[] ps = m.GetParameters ();
					object[] args = null;
					if (ps.Length == 1) {
						object a = p.arg ?? dynamicArg;
						args = new object[] { a is IConvertible && ps [0].ParameterType != typeof(object) ? Convert.ChangeType (a, ps [0].ParameterType) : a };
					}
					Engine.SafeInvoke (m, c, args);
					called = true;
					break;
				}
				if (!called) {
					Debug.LogError ("Event listener " + p.method + " not found on " + p.target.name);
				}
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> listeners = new List<UnityAction> ();

		public void AddListener (UnityAction call)
		{
			listeners.Add (call);
		}

		public void Invoke ()
		{
			InvokePersistent (null);
			foreach (UnityAction a in listeners.ToArray ()) {
				Engine.Try (() => a ());
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call)
		{
			listeners.Add (call);
		}

		public void Invoke (T0 arg0)
		{
			InvokePersistent (arg0);
			foreach (UnityAction<T0> a in listeners.ToArray ()) {
				Engine.Try (() => a (arg0));
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake ()
		{
		}
	}

	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick (PointerEventData eventData);
	}

	public class EventSystem : UIBehaviour
	{
		// Stand-in only: the click on the UI object the host's `click PATH` names.
		public static bool Click (GameObject go)
		{
			if (go == null || !go.activeInHierarchy) {
				return false;
			}
			for (Transform t = go.transform; t != null; t = t.parent) {
				CanvasGroup g = t.GetComponent<CanvasGroup> ();
				if (g != null && (!g.interactable || !g.blocksRaycasts)) {
					return false;
				}
			}
			bool handled = false;
			foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler> ()) {
				if (!(h is Behaviour) || ((Behaviour)h).enabled) {
					Engine.Try (() => h.OnPointerClick (new PointerEventData ()));
					handled = true;
				}
			}
			return handled;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent (typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform {
			get { return (RectTransform)transform; }
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public bool preserveAspect;

		public void SetNativeSize ()
		{
			if (sprite != null) {
				rectTransform.sizeDelta = new Vector2 (sprite.rect.width, sprite.rect.height);
			}
		}
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public HorizontalWrapMode horizontalOverflow;

		// No fonts are measured: about half the font size a character.
		public float preferredWidth {
			get { return (text ?? "").Length * fontSize * 0.5f; }
		}
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		public bool interactable = true;
		public Transition transition = Transition.ColorTint;
		public Graphic targetGraphic;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent ();

		public void OnPointerClick (PointerEventData eventData)
		{
			if (interactable) {
				onClick.Invoke ();
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent ();
		[SerializeField] private bool m_IsOn;

		public bool isOn {
			get { return m_IsOn; }
			set {
				if (m_IsOn != value) {
					m_IsOn = value;
					onValueChanged.Invoke (value);
				}
			}
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			if (interactable) {
				isOn = !isOn;
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		[NonSerialized] public Vector2 velocity;
		[NonSerialized] private float normalizedX;

		public float horizontalNormalizedPosition {
			get { return normalizedX; }
			set {
				normalizedX = value;
				if (content != null) {
					float range = Math.Max (0, content.sizeDelta.x - ((RectTransform)transform).sizeDelta.x);
					content.anchoredPosition = new Vector2 (-value * range, content.anchoredPosition.y);
				}
			}
		}

		public void StopMovement ()
		{
			velocity = Vector2.zero;
		}

		public virtual void OnEndDrag (PointerEventData eventData)
		{
		}

		/// <summary>
		/// Empty here, so no velocity, inertia or elasticity moves the content, unlike Unity, whose
		/// ScrollRect does that in LateUpdate.
		/// </summary>
		protected virtual void LateUpdate ()
		{
		}
	}

	public class LayoutElement : UIBehaviour
	{
		public float preferredWidth = -1;
		public float preferredHeight = -1;
	}

	public class LayoutGroup : UIBehaviour
	{
	}

	/// <summary>
	/// Places no children here, unlike Unity, which lays them out in a row.
	/// </summary>
	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
		// The height of the active children one under another.
		internal float preferredHeight {
			get {
				float height = 0;
				foreach (Transform t in transform) {
					if (t.gameObject.activeSelf && t is RectTransform) {
						height += Height ((RectTransform)t);
					}
				}
				return height;
			}
		}

		private static float Height (RectTransform child)
		{
			LayoutElement e = child.GetComponent<LayoutElement> ();
			return e != null && e.preferredHeight >= 0 ? e.preferredHeight : child.sizeDelta.y;
		}

		// While enabled, each frame places the active children one under another from the top,
		// each as tall as its LayoutElement's preferred height, else its own height.
		private void LateUpdate ()
		{
			float y = 0;
			foreach (Transform t in transform) {
				RectTransform child = t as RectTransform;
				if (child == null || !t.gameObject.activeSelf) {
					continue;
				}
				float height = Height (child);
				child.sizeDelta = new Vector2 (child.sizeDelta.x, height);
				child.anchoredPosition = new Vector2 (child.anchoredPosition.x, -(y + height * (1 - child.pivot.y)));
				y += height;
			}
		}
	}

	public class GridLayoutGroup : LayoutGroup
	{
		/// <summary>
		/// Kept but unused here: no child is placed, unlike Unity, which arranges the children in
		/// cells of this size.
		/// </summary>
		public Vector2 cellSize = new Vector2 (100, 100);
	}

	public class ContentSizeFitter : UIBehaviour
	{
		// While enabled, each frame the object is made as tall as its layout group's children.
		private void LateUpdate ()
		{
			RectTransform rt = (RectTransform)transform;
			// Here the height always follows the VerticalLayoutGroup and the width is left alone,
			// with no fit modes; in Unity both axes stay unconstrained unless set.
			rt.sizeDelta = new Vector2 (rt.sizeDelta.x, GetComponent<VerticalLayoutGroup> ().preferredHeight);
		}
	}

	public static class LayoutUtility
	{
		public static float GetPreferredWidth (RectTransform rect)
		{
			// Only a Text's estimated width counts here, else sizeDelta.x, unlike Unity, which
			// asks every layout element on the object, LayoutElement included.
			Text text = rect.GetComponent<Text> ();
			return text != null ? text.preferredWidth : rect.sizeDelta.x;
		}
	}
}

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}
}
