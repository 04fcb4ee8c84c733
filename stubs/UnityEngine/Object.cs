// Stand-in for UnityEngine.Object: names, destroyed-equals-null, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId = 1;
		private readonly int instanceId = nextId++;
		private string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name {
			get { return m_Name; }
			set { m_Name = value; }
		}

		internal static bool IsNull (Object o)
		{
			return ReferenceEquals (o, null) || o.m_Destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool aNull = IsNull (a), bNull = IsNull (b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return !IsNull (o);
		}

		public override bool Equals (object o)
		{
			return this == (o as Object);
		}

		public override int GetHashCode ()
		{
			return instanceId;
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().FullName + ")";
		}

		public static void Destroy (Object obj)
		{
			Destroy (obj, 0);
		}

		public static void Destroy (Object obj, float t)
		{
			if (IsNull (obj)) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null && go.isAsset) {
				Debug.LogError ("Destroying assets is not permitted: " + go.name);
				return;
			}
			Engine.ScheduleDestroy (obj, t);
		}

		public static void DestroyImmediate (Object obj)
		{
			if (!IsNull (obj)) {
				Engine.DestroyNow (obj);
			}
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) {
				go = ((Component)target).gameObject;
			}
			if (go != null) {
				go.transform.root.gameObject.dontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate (Object original)
		{
			return Cloner.Instantiate (original, null);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Instantiate (original, null);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : (clone as Component).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)Cloner.Instantiate (original, null);
		}

	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent (Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
