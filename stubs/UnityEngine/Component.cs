// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Returns the owner even after this component is destroyed, whereas Unity throws a
	/// MissingReferenceException for a destroyed component.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject {
			get { return m_GameObject; }
		}

		public Transform transform {
			get { return m_GameObject.transform; }
		}

		public override string name {
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer> (); }
		}

		public Animation animation {
			get { return GetComponent<Animation> (); }
		}

		public T GetComponent<T> ()
		{
			return m_GameObject.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return m_GameObject.GetComponent (type);
		}

		public T[] GetComponents<T> ()
		{
			return m_GameObject.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return m_GameObject.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return m_GameObject.GetComponentsInChildren<T> ();
		}

	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool onEnabled;
		internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) {
					return;
				}
				m_Enabled = value;
				Engine.EnabledChanged (this);
			}
		}

		public bool isActiveAndEnabled {
			get { return m_Enabled && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Engine.StartCoroutine (this, routine);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod (GetType (), methodName, false);
			if (m == null) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started");
				return null;
			}
			return Engine.StartCoroutine (this, (IEnumerator)m.Invoke (this, null));
		}

		public void StopCoroutine (Coroutine routine)
		{
			Engine.StopCoroutines (this, c => c == routine);
		}

		public void StopAllCoroutines ()
		{
			Engine.StopCoroutines (this, c => true);
		}

		public void Invoke (string methodName, float time)
		{
			Engine.AddInvoke (this, methodName, time);
		}

		public void CancelInvoke (string methodName)
		{
			Engine.CancelInvoke (this, methodName);
		}
	}
}
