// Stand-in for UnityEngine.GameObject: components, activation, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		public int layer;
		/// <summary>
		/// Any string can be assigned here, while Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			isAsset = Engine.buildingAsset;
			m_Transform = new Transform ();
			m_Transform.m_GameObject = this;
			components.Add (m_Transform);
			if (!isAsset) {
				Engine.roots.Add (this);
			}
		}

		public GameObject (string name, params Type[] types) : this (name)
		{
			foreach (Type t in types) {
				AddComponent (t);
			}
		}

		public Transform transform {
			get { return m_Transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = m_Transform; t != null; t = t.m_Parent) {
					if (!t.m_GameObject.m_ActiveSelf) {
						return false;
					}
				}
				return !isAsset && !m_Destroyed;
			}
		}

		public void SetActive (bool value)
		{
			if (m_ActiveSelf == value) {
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Engine.ActivationChanged (this, was);
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (string className)
		{
			return AddComponent (Engine.FindType (className));
		}

		public Component AddComponent (Type type)
		{
			// Only the first type of each RequireComponent is added here; Unity adds every type
			// listed.
			foreach (RequireComponent req in type.GetCustomAttributes (typeof(RequireComponent), true)) {
				if (req.m_Type0 != null && GetComponent (req.m_Type0) == null) {
					AddComponent (req.m_Type0);
				}
			}
			if (typeof(Transform).IsAssignableFrom (type)) {
				if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) {
					m_Transform.ReplaceWith (new RectTransform ());
				}
				return m_Transform;
			}
			Component c = (Component)Activator.CreateInstance (type, true);
			c.m_GameObject = this;
			components.Add (c);
			Engine.ComponentAdded (c);
			return c;
		}

		public T GetComponent<T> ()
		{
			return (T)(object)GetComponent (typeof(T));
		}

		public Component GetComponent (Type type)
		{
			foreach (Component c in components) {
				if (!c.m_Destroyed && type.IsInstanceOfType (c)) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T> ()
		{
			List<T> list = new List<T> ();
			foreach (Component c in components) {
				if (!c.m_Destroyed && c is T) {
					list.Add ((T)(object)c);
				}
			}
			return list.ToArray ();
		}

		public T GetComponentInChildren<T> ()
		{
			T[] all = GetComponentsInChildren<T> ();
			return all.Length > 0 ? all [0] : default(T);
		}

		// The active part of the tree only.
		public T[] GetComponentsInChildren<T> ()
		{
			List<T> list = new List<T> ();
			CollectInChildren (this, list);
			return list.ToArray ();
		}

		private static void CollectInChildren<T> (GameObject go, List<T> list)
		{
			if (!go.m_ActiveSelf) {
				return;
			}
			list.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.m_Transform.m_Children.ToArray ()) {
				CollectInChildren (child.m_GameObject, list);
			}
		}

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			SendMessage (methodName, null, options);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				if (!(c is MonoBehaviour) || c.m_Destroyed) {
					continue;
				}
				MethodInfo m = Engine.FindMethod (c.GetType (), methodName, value != null);
				if (m == null) {
					continue;
				}
				received = true;
				object[] args = m.GetParameters ().Length == 0 ? null : new object[] { value };
				Engine.SafeInvoke (m, c, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError ("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public static GameObject Find (string name)
		{
			if (name.StartsWith ("/")) {
				Transform t = Transform.FindRoot (name.Substring (1));
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			int slash = name.IndexOf ('/');
			string first = slash < 0 ? name : name.Substring (0, slash);
			foreach (GameObject go in Engine.AllSceneObjects ()) {
				if (go.name != first || !go.activeInHierarchy) {
					continue;
				}
				if (slash < 0) {
					return go;
				}
				Transform t = go.transform.Find (name.Substring (slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) {
					return t.gameObject;
				}
			}
			return null;
		}
	}
}
