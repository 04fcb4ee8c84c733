// Stand-in only: the player loop that plays Unity's part (frames, lifecycle, coroutines, invokes,
// destroys, scenes). The host and the tests drive it with Step, Run and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Run moves time in fixed steps of this length, whereas Unity's frame time varies from
		/// frame to frame.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> ();
		public static readonly List<string> OpenedURLs = new List<string> ();
		public static bool HasQuit { get; internal set; }

		internal static readonly List<Action> Tickers = new List<Action> ();
		internal static readonly List<Action> Resetters = new List<Action> ();
		internal static bool buildingAsset;
		internal static readonly List<GameObject> roots = new List<GameObject> ();

		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		private static readonly List<Behaviour> pendingStart = new List<Behaviour> ();
		private static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry> ();
		private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>> ();
		private static readonly List<string> levelLoads = new List<string> ();
		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo> ();

		private class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		public static void Run (float seconds)
		{
			float end = Time.time + seconds - FrameTime / 2;
			while (Time.time < end && !HasQuit) {
				Step (FrameTime);
			}
		}

		public static void Step (float dt)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			Input.NextFrame ();
			RunPendingStarts ();
			foreach (MonoBehaviour b in behaviours.ToArray ()) {
				if (b.started && b.isActiveAndEnabled && !b.m_Destroyed) {
					Call (b, "Update");
				}
			}
			RunInvokes ();
			RunCoroutines (false);
			foreach (Action ticker in Tickers.ToArray ()) {
				Try (ticker);
			}
			foreach (MonoBehaviour b in behaviours.ToArray ()) {
				if (b.started && b.isActiveAndEnabled && !b.m_Destroyed) {
					Call (b, "LateUpdate");
				}
			}
			RunDestroys ();
			RunCoroutines (true);
			while (levelLoads.Count > 0) {
				string level = levelLoads [0];
				levelLoads.RemoveAt (0);
				BuildScene (level);
			}
		}

		public static void Reset ()
		{
			foreach (GameObject go in roots.ToArray ()) {
				DestroyNow (go);
			}
			roots.Clear ();
			behaviours.Clear ();
			pendingStart.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			destroys.Clear ();
			levelLoads.Clear ();
			Scenes.Clear ();
			OpenedURLs.Clear ();
			HasQuit = false;
			Time.time = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.Reset ();
			PlayerPrefs.Reload ();
			StandInServers.Clear ();
			foreach (Action r in Resetters.ToArray ()) {
				r ();
			}
		}

		internal static void LoadLevel (string name, bool additive)
		{
			if (!additive) {
				foreach (GameObject go in roots.ToArray ()) {
					if (!go.dontDestroyOnLoad) {
						ScheduleDestroy (go, 0);
					}
				}
			}
			levelLoads.Add (name);
		}

		private static void BuildScene (string name)
		{
			Action build;
			if (!Scenes.TryGetValue (name, out build)) {
				Debug.LogError ("Level '" + name + "' couldn't be loaded");
				return;
			}
			Debug.Log ("Loading scene " + name);
			Try (build);
		}

		internal static IEnumerable<GameObject> AllSceneObjects ()
		{
			List<GameObject> list = new List<GameObject> ();
			foreach (GameObject go in roots.ToArray ()) {
				Collect (go, list);
			}
			return list;
		}

		private static void Collect (GameObject go, List<GameObject> list)
		{
			list.Add (go);
			foreach (Transform child in go.transform.m_Children) {
				Collect (child.gameObject, list);
			}
		}

		// ---- lifecycle ----

		internal static void ComponentAdded (Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.gameObject.isAsset) {
				return;
			}
			behaviours.Add (mb);
			if (c.gameObject.activeInHierarchy) {
				Activate (mb);
			}
		}

		// Awake (once), then OnEnable if enabled; Start waits for the next frame.
		private static void Activate (MonoBehaviour b)
		{
			if (!b.awoken) {
				b.awoken = true;
				Call (b, "Awake");
			}
			if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy && !b.onEnabled) {
				b.onEnabled = true;
				Call (b, "OnEnable");
				if (!b.started && !pendingStart.Contains (b)) {
					pendingStart.Add (b);
				}
			}
		}

		private static void Disable (MonoBehaviour b)
		{
			if (b.onEnabled) {
				b.onEnabled = false;
				Call (b, "OnDisable");
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !b.gameObject.activeInHierarchy) {
				return;
			}
			if (b.m_Enabled) {
				Activate (mb);
			} else {
				Disable (mb);
			}
		}

		internal static void ActivationChanged (GameObject go, bool wasActive)
		{
			if (go.isAsset || wasActive == go.activeInHierarchy) {
				return;
			}
			ActivationWalk (go, wasActive);
		}

		// Visits the part of the tree whose state follows go (children that are active themselves).
		private static void ActivationWalk (GameObject g, bool wasActive)
		{
			foreach (Component c in g.components.ToArray ()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_Destroyed) {
					continue;
				}
				if (!wasActive) {
					Activate (b);
				} else {
					Disable (b);
					StopCoroutines (b, x => true);
				}
			}
			foreach (Transform child in g.transform.m_Children.ToArray ()) {
				if (child.gameObject.m_ActiveSelf) {
					ActivationWalk (child.gameObject, wasActive);
				}
			}
		}

		// Registers a freshly built tree (Instantiate), then runs Awake/OnEnable over its active part.
		internal static void ActivateTree (GameObject go)
		{
			RegisterTree (go);
			if (go.activeInHierarchy) {
				ActivationWalk (go, false);
			}
		}

		private static void RegisterTree (GameObject go)
		{
			foreach (Component c in go.components) {
				if (c is MonoBehaviour && !behaviours.Contains ((MonoBehaviour)c)) {
					behaviours.Add ((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.m_Children) {
				RegisterTree (child.gameObject);
			}
		}

		private static void RunPendingStarts ()
		{
			for (int guard = 0; pendingStart.Count > 0 && guard < 100; guard++) {
				Behaviour[] list = pendingStart.ToArray ();
				pendingStart.Clear ();
				foreach (Behaviour b in list) {
					if (b.m_Destroyed || b.started) {
						continue;
					}
					if (!b.isActiveAndEnabled) {
						continue;
					}
					b.started = true;
					Call ((MonoBehaviour)b, "Start");
				}
			}
		}

		// ---- destroy ----

		internal static void ScheduleDestroy (Object obj, float t)
		{
			destroys.Add (new KeyValuePair<Object, float> (obj, Time.time + t));
		}

		private static void RunDestroys ()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray ()) {
				if (d.Value <= Time.time + 0.0001f) {
					destroys.Remove (d);
					if (!Object.IsNull (d.Key)) {
						DestroyNow (d.Key);
					}
				}
			}
		}

		internal static void DestroyNow (Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				List<GameObject> tree = new List<GameObject> ();
				Collect (go, tree);
				foreach (GameObject g in tree) {
					foreach (Component c in g.components.ToArray ()) {
						DestroyComponent (c);
					}
				}
				Transform p = go.transform.m_Parent;
				if (p != null) {
					p.m_Children.Remove (go.transform);
				}
				roots.Remove (go);
				foreach (GameObject g in tree) {
					g.m_Destroyed = true;
				}
			} else if (comp != null) {
				if (comp is Transform) {
					Debug.LogError ("Can't destroy Transform component");
					return;
				}
				DestroyComponent (comp);
				comp.gameObject.components.Remove (comp);
			} else {
				obj.m_Destroyed = true;
			}
		}

		private static void DestroyComponent (Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.m_Destroyed) {
				Disable (b);
				if (b.awoken) {
					Call (b, "OnDestroy");
				}
				behaviours.Remove (b);
				pendingStart.Remove (b);
				StopCoroutines (b, x => true);
				invokes.RemoveAll (i => i.owner == b);
			}
			c.m_Destroyed = true;
		}

		// Called by the host at the end of a run: what Unity does when the player quits.
		public static void Quit ()
		{
			foreach (MonoBehaviour b in behaviours.ToArray ()) {
				if (!b.m_Destroyed && b.isActiveAndEnabled) {
					Call (b, "OnApplicationQuit");
				}
			}
			PlayerPrefs.Save ();
		}

		// ---- invoke ----

		internal static void AddInvoke (MonoBehaviour owner, string method, float time)
		{
			InvokeEntry e = new InvokeEntry ();
			e.owner = owner;
			e.method = method;
			e.time = Time.time + Math.Max (time, 0.0001f);
			invokes.Add (e);
		}

		internal static void CancelInvoke (MonoBehaviour owner, string method)
		{
			invokes.RemoveAll (i => i.owner == owner && (method == null || i.method == method));
		}

		private static void RunInvokes ()
		{
			InvokeEntry[] due = invokes.FindAll (i => i.time <= Time.time + 0.0001f).ToArray ();
			Array.Sort (due, (a, b) => a.time.CompareTo (b.time));
			foreach (InvokeEntry e in due) {
				if (!invokes.Contains (e)) {
					continue;
				}
				invokes.Remove (e);
				if (e.owner.m_Destroyed) {
					continue;
				}
				MethodInfo m = FindMethod (e.owner.GetType (), e.method, false);
				if (m == null) {
					Debug.LogError ("Trying to Invoke method: " + e.owner.GetType ().Name + "." + e.method + " couldn't be called.");
				} else {
					SafeInvoke (m, e.owner, null);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) {
				return null;
			}
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine ();
			c.owner = owner;
			c.stack.Push (routine);
			coroutines.Add (c);
			Advance (c);
			return c;
		}

		internal static void StopCoroutines (MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (c.owner == owner && match (c)) {
					// A stopped coroutine never finishes: one that waits on it waits on.
					c.stopped = true;
					coroutines.Remove (c);
				}
			}
		}

		private static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray ()) {
				if (c.stopped || c.done || c.waitEndOfFrame != endOfFrame) {
					continue;
				}
				if (c.waitCoroutine != null && !c.waitCoroutine.done) {
					continue;
				}
				if (c.waitUntil > Time.time + 0.0001f) {
					continue;
				}
				if (c.startedFrame == Time.frameCount && !endOfFrame) {
					continue;
				}
				Advance (c);
			}
		}

		private static void Advance (Coroutine c)
		{
			c.waitCoroutine = null;
			c.waitUntil = 0;
			c.waitEndOfFrame = false;
			c.startedFrame = Time.frameCount;
			// Resumes at most 10000 times per call, a cap Unity doesn't have. Past it the routine
			// is left with no wait set, so it resumes on the next frame.
			for (int guard = 0; guard < 10000; guard++) {
				if (c.stopped) {
					return;
				}
				if (c.stack.Count == 0) {
					Finish (c);
					return;
				}
				IEnumerator top = c.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogException (e);
					Finish (c);
					return;
				}
				if (c.stopped) {
					return;
				}
				if (!more) {
					c.stack.Pop ();
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds) {
					c.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
					return;
				}
				if (y is WaitForEndOfFrame) {
					c.waitEndOfFrame = true;
					return;
				}
				if (y is Coroutine) {
					c.waitCoroutine = (Coroutine)y;
					if (!c.waitCoroutine.done) {
						return;
					}
					continue;
				}
				if (y is IEnumerator) {
					c.stack.Push ((IEnumerator)y);
					continue;
				}
				return;
			}
		}

		private static void Finish (Coroutine c)
		{
			c.done = true;
			coroutines.Remove (c);
		}

		// ---- reflection helpers ----

		internal static MethodInfo FindMethod (Type type, string name, bool withArgument)
		{
			string key = type.FullName + "." + name + (withArgument ? "/1" : "/0");
			MethodInfo found;
			if (methodCache.TryGetValue (key, out found)) {
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) {
						continue;
					}
					int n = m.GetParameters ().Length;
					if (n == 0 || (n == 1 && withArgument)) {
						if (found == null || n == (withArgument ? 1 : 0)) {
							found = m;
						}
					}
				}
			}
			methodCache [key] = found;
			return found;
		}

		private static void Call (MonoBehaviour b, string message)
		{
			MethodInfo m = FindMethod (b.GetType (), message, false);
			if (m == null) {
				return;
			}
			object result = SafeInvoke (m, b, null);
			// Any message whose method returns an IEnumerator starts a coroutine here. Unity does
			// this for Start and some event messages, but not for Awake or Update.
			if (result is IEnumerator && b.gameObject.activeInHierarchy) {
				StartCoroutine (b, (IEnumerator)result);
			}
		}

		internal static object SafeInvoke (MethodInfo m, object target, object[] args)
		{
			try {
				return m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
			} catch (Exception e) {
				Debug.LogException (e);
			}
			return null;
		}

		internal static void Try (Action a)
		{
			try {
				a ();
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}

		// A stand-in type by short name, or any loaded type by full name (the game's own types).
		internal static Type FindType (string name)
		{
			Type found = null;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies ()) {
				Type t = asm.GetType (name);
				if (t != null) {
					return t;
				}
			}
			foreach (Type t in typeof(Engine).Assembly.GetTypes ()) {
				if (t.Name == name && typeof(Component).IsAssignableFrom (t)) {
					found = t;
				}
			}
			if (found == null) {
				try {
					found = Assembly.Load ("Game").GetType (name);
				} catch (Exception) {
				}
			}
			if (found == null) {
				throw new ArgumentException ("Unknown component type " + name);
			}
			return found;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal bool done;
		internal bool stopped;
		internal float waitUntil;
		internal bool waitEndOfFrame;
		internal Coroutine waitCoroutine;
		internal int startedFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current {
			get { return null; }
		}

		public bool MoveNext ()
		{
			return keepWaiting;
		}

		public void Reset ()
		{
		}
	}

	public class AsyncOperation : CustomYieldInstruction
	{
		internal int readyFrame;

		public bool isDone {
			get { return Time.frameCount >= readyFrame; }
		}

		public float progress {
			get { return isDone ? 1 : 0; }
		}

		public override bool keepWaiting {
			get { return !isDone; }
		}

		internal AsyncOperation ()
		{
			// The operation always completes on the frame after it was made, and progress jumps
			// straight from 0 to 1. In Unity the wait depends on the work and progress rises
			// gradually.
			readyFrame = Time.frameCount + 1;
		}
	}
}
