// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, paths, local and world position.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform> ();
		internal Vector3 m_LocalPosition;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Quaternion m_LocalRotation = Quaternion.identity;

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Quaternion rotation {
			// The world rotation here is just the local one, unlike Unity, which combines it with
			// the parents' rotations.
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 lossyScale {
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale (m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 position {
			// World position here scales by the parents but ignores their rotation, unlike Unity,
			// which also rotates by it.
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale (m_Parent.lossyScale, m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : Divide (value - m_Parent.position, m_Parent.lossyScale); }
		}

		private static Vector3 Divide (Vector3 a, Vector3 b)
		{
			return new Vector3 (b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Transform parent {
			get { return m_Parent; }
			set { SetParent (value, true); }
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.m_Parent != null) {
					t = t.m_Parent;
				}
				return t;
			}
		}

		public void SetParent (Transform p)
		{
			SetParent (p, true);
		}

		public void SetParent (Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) {
				return;
			}
			GameObject go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 worldPos = position;
			Vector3 worldScale = lossyScale;
			if (m_Parent != null) {
				m_Parent.m_Children.Remove (this);
			} else {
				Engine.roots.Remove (go);
			}
			m_Parent = p;
			if (p != null) {
				p.m_Children.Add (this);
			} else if (!go.isAsset) {
				Engine.roots.Add (go);
			}
			if (worldPositionStays) {
				position = worldPos;
				m_LocalScale = p == null ? worldScale : Divide (worldScale, p.lossyScale);
			}
			if (wasActive != go.activeInHierarchy) {
				Engine.ActivationChanged (go, wasActive);
			}
		}

		private void SetSiblingIndex (int index)
		{
			if (m_Parent == null) {
				return;
			}
			m_Parent.m_Children.Remove (this);
			m_Parent.m_Children.Insert (Math.Max (0, Math.Min (index, m_Parent.m_Children.Count)), this);
		}

		public void SetAsFirstSibling ()
		{
			SetSiblingIndex (0);
		}

		public void SetAsLastSibling ()
		{
			SetSiblingIndex (int.MaxValue);
		}

		public Transform FindChild (string name)
		{
			return Find (name);
		}

		public Transform Find (string name)
		{
			if (name.StartsWith ("/")) {
				return FindRoot (name.Substring (1));
			}
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				Transform next = null;
				foreach (Transform child in t.m_Children) {
					if (child.m_GameObject.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		internal static Transform FindRoot (string path)
		{
			int slash = path.IndexOf ('/');
			string first = slash < 0 ? path : path.Substring (0, slash);
			foreach (GameObject go in Engine.roots.ToArray ()) {
				if (go.name == first && !go.m_Destroyed) {
					return slash < 0 ? go.transform : go.transform.Find (path.Substring (slash + 1));
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator ()
		{
			return m_Children.ToArray ().GetEnumerator ();
		}

		internal string Path ()
		{
			return (m_Parent == null ? "/" : m_Parent.Path () + "/") + m_GameObject.name;
		}

		// Swaps this transform for another kind (Transform -> RectTransform), keeping place and values.
		internal void ReplaceWith (Transform t)
		{
			GameObject go = m_GameObject;
			t.m_GameObject = go;
			t.m_LocalPosition = m_LocalPosition;
			t.m_LocalScale = m_LocalScale;
			t.m_LocalRotation = m_LocalRotation;
			t.m_Parent = m_Parent;
			t.m_Children = m_Children;
			foreach (Transform child in m_Children) {
				child.m_Parent = t;
			}
			if (m_Parent != null) {
				m_Parent.m_Children [m_Parent.m_Children.IndexOf (this)] = t;
			}
			go.components [go.components.IndexOf (this)] = t;
			go.m_Transform = t;
			m_Destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchorMin = new Vector2 (0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2 (0.5f, 0.5f);
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Vector2 anchoredPosition {
			// Here this is just the local x and y, unlike Unity, where it is measured from the
			// anchors.
			get { return new Vector2 (m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3 (value.x, value.y, m_LocalPosition.z); }
		}

		public Rect rect {
			// The size here comes from sizeDelta alone, unlike Unity, which adds the parent's size
			// times the anchor spread.
			get { return new Rect (-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}
}
