// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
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

		public string tag {
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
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

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T> (includeInactive);
		}

		public bool CompareTag (string t)
		{
			return m_GameObject.tag == t;
		}

		public void SendMessage (string methodName)
		{
			m_GameObject.SendMessage (methodName);
		}

		public void SendMessage (string methodName, object value)
		{
			m_GameObject.SendMessage (methodName, value);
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
			return Engine.StartCoroutine (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod (GetType (), methodName, value != null);
			if (m == null) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke (this, m.GetParameters ().Length == 0 ? null : new object[] { value });
			return Engine.StartCoroutine (this, routine, methodName);
		}

		public void StopCoroutine (string methodName)
		{
			Engine.StopCoroutines (this, c => c.methodName == methodName);
		}

		public void StopCoroutine (IEnumerator routine)
		{
			Engine.StopCoroutines (this, c => c.root == routine);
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
			Engine.AddInvoke (this, methodName, time, -1);
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke (this, methodName, time, repeatRate);
		}

		public void CancelInvoke ()
		{
			Engine.CancelInvoke (this, null);
		}

		public void CancelInvoke (string methodName)
		{
			Engine.CancelInvoke (this, methodName);
		}

		public bool IsInvoking (string methodName)
		{
			return Engine.IsInvoking (this, methodName);
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}
}
