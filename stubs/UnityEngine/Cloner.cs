// Stand-in for Unity's Instantiate: deep-copies a GameObject tree, field by field, re-pointing
// references inside the tree, then runs Awake on the new tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal interface IInstantiateCopy
	{
		object CopyFor (Func<object, object> remap);
	}

	internal static class Cloner
	{
		internal static Object Instantiate (Object original, Transform parent)
		{
			if (Object.IsNull (original)) {
				throw new ArgumentException ("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) {
				// Objects that are neither a GameObject nor a Component get a shallow
				// MemberwiseClone here, so reference fields such as lists stay shared with the
				// original. Unity instead copies their serialized data into new instances.
				Object copy = (Object)typeof(object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? comp.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>> ();
			bool wasBuilding = Engine.buildingAsset;
			Engine.buildingAsset = false;
			GameObject clone = Build (source, map, pairs);
			Engine.buildingAsset = wasBuilding;
			clone.name = source.name + "(Clone)";
			Func<object, object> remap = o => {
				object to;
				return o != null && map.TryGetValue (o, out to) ? to : o;
			};
			foreach (KeyValuePair<Component, Component> p in pairs) {
				CopyFields (p.Key, p.Value, p.Key.GetType (), remap);
			}
			clone.transform.m_LocalPosition = source.transform.position;
			if (parent != null) {
				clone.transform.SetParent (parent, false);
			}
			Engine.ActivateTree (clone);
			return go != null ? (Object)clone : (Object)map [comp];
		}

		private static GameObject Build (GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject (src.name);
			map [src] = dst;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer;
			dst.tag = src.tag;
			if (src.transform is RectTransform) {
				dst.transform.ReplaceWith (new RectTransform ());
			}
			foreach (Component c in src.components) {
				if (c.m_Destroyed) {
					continue;
				}
				Component d = c is Transform ? dst.transform : (Component)Activator.CreateInstance (c.GetType (), true);
				if (!(c is Transform)) {
					d.m_GameObject = dst;
					dst.components.Add (d);
				}
				map [c] = d;
				pairs.Add (new KeyValuePair<Component, Component> (c, d));
			}
			foreach (Transform child in src.transform.m_Children) {
				GameObject dc = Build (child.gameObject, map, pairs);
				Engine.roots.Remove (dc);
				dc.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add (dc.transform);
			}
			return dst;
		}

		internal static void CopyFields (object src, object dst, Type type, Func<object, object> remap)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) {
						continue;
					}
					if (!standIn && (!(f.IsPublic || f.IsDefined (typeof(SerializeField), false)) || !Serializable (f.FieldType))) {
						continue;
					}
					f.SetValue (dst, CopyValue (f.GetValue (src), remap));
				}
			}
		}

		private static object CopyValue (object value, Func<object, object> remap)
		{
			if (value == null || value is string || value.GetType ().IsValueType) {
				return value;
			}
			if (value is Object) {
				return remap (value);
			}
			if (value is IInstantiateCopy) {
				return ((IInstantiateCopy)value).CopyFor (remap);
			}
			if (value is Array) {
				Array a = (Array)((Array)value).Clone ();
				for (int i = 0; i < a.Length; i++) {
					a.SetValue (CopyValue (a.GetValue (i), remap), i);
				}
				return a;
			}
			Type type = value.GetType ();
			if (value is IList && type.IsGenericType) {
				IList list = (IList)Activator.CreateInstance (type);
				foreach (object o in (IList)value) {
					list.Add (CopyValue (o, remap));
				}
				return list;
			}
			if (type.IsDefined (typeof(SerializableAttribute), false) && type.Assembly != typeof(Object).Assembly) {
				object copy = Activator.CreateInstance (type, true);
				CopyFields (value, copy, type, remap);
				return copy;
			}
			return value;
		}

		private static bool Serializable (Type t)
		{
			// Nested arrays and lists pass this check through the recursion, so a field such as
			// List<int[]> is copied here. Unity's serializer skips such fields, so a Unity clone
			// leaves them at their defaults.
			if (t.IsArray) {
				return Serializable (t.GetElementType ());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) {
				return Serializable (t.GetGenericArguments () [0]);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom (t)
				|| (t.Assembly == typeof(Object).Assembly && t.IsValueType)
				|| (t.IsDefined (typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom (t));
		}
	}
}
