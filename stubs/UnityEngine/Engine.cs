// Stand-in for Unity's engine: the host API (scenes, frame loop) and the player loop's messages, coroutines and destruction (Unity is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object o, double due)> s_Destroys = new List<(Object, double)>();
		static readonly List<(string scene, AsyncOperation op)> s_Loads = new List<(string, AsyncOperation)>();
		const float FrameTime = 1f / 60f;

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		// Immediate load: every root not kept (DontDestroyOnLoad, prefab) is destroyed, then the scene is built.
		public static void LoadScene(string name)
		{
			if (!s_Scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
			foreach (GameObject g in s_Roots.ToArray())
				if (!g.m_Prefab && !g.m_DontDestroy) DestroyNow(g);
			Application.s_LoadedLevelName = name;
			build();
		}

		internal static AsyncOperation QueueLoad(string name)
		{
			var op = new AsyncOperation();
			s_Loads.Add((name, op));
			return op;
		}

		public static void MarkPrefab(GameObject go) { go.m_Prefab = true; go.m_DontDestroy = true; }

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
		}

		public static void Frame()
		{
			Time.Advance(FrameTime);
			Input.NewFrame();
			RunPendingStarts();
			Physics.Step(Time.deltaTime);
			foreach (MonoBehaviour b in Behaviours())
				if (b.m_Started && Live(b) && b.m_Enabled) Call(b, "Update");
			RunCoroutines();
			// OnGUI is sent once per frame here, with no event to handle; Unity sends it at least
			// twice per frame, for the layout and repaint events.
			foreach (MonoBehaviour b in Behaviours())
				if (b.m_Started && Live(b) && b.m_Enabled) Call(b, "OnGUI");
			for (int i = 0; i < s_Destroys.Count; i++)
				if (s_Destroys[i].due <= Time.s_Time + 1e-6) { Object o = s_Destroys[i].o; s_Destroys.RemoveAt(i--); DestroyNow(o); }
			while (s_Loads.Count > 0)
			{
				var (scene, op) = s_Loads[0];
				s_Loads.RemoveAt(0);
				LoadScene(scene);
				op.m_Done = true;
			}
		}

		// Every live GameObject: roots in creation order, each followed depth-first by its children (prefabs left out).
		public static List<GameObject> AllObjects()
		{
			var all = new List<GameObject>();
			foreach (GameObject g in s_Roots)
				if (!g.m_Prefab) AddTree(g, all);
			return all;
		}
		internal static void AddTree(GameObject g, List<GameObject> list)
		{
			if (g.m_Destroyed) return;
			list.Add(g);
			foreach (Transform c in g.m_Transform.m_Children) AddTree(c.m_GameObject, list);
		}

		public static void Reset()
		{
			foreach (GameObject g in s_Roots.ToArray()) DestroyNow(g);
			s_Roots.Clear();
			s_Scenes.Clear();
			s_PendingStart.Clear();
			s_Coroutines.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
			Resources.Clear();
			Time.Reset();
			Input.Reset();
			Screen.SetResolution(320, 480);
			Application.SetPlatform(RuntimePlatform.Android);
			Application.s_LoadedLevelName = "";
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in AllObjects())
				foreach (Component c in g.m_Components)
					if (c is MonoBehaviour b) list.Add(b);
			return list;
		}

		static bool Live(Component c) { return !c.m_Destroyed && c.m_GameObject is not null && c.m_GameObject.activeInHierarchy; }

		// ---- life cycle ----
		internal static void Awake(Component c)
		{
			if (c.m_Awoken || c.m_Destroyed) return;
			c.m_Awoken = true;
			if (c is MonoBehaviour b)
			{
				// Unity follows Awake with OnEnable for an enabled behaviour; this stub sends only
				// Awake here.
				Call(b, "Awake");
				s_PendingStart.Add(b);
			}
		}

		static void RunPendingStarts()
		{
			// Start runs once, when the behaviour is enabled on an active object; starts queued meanwhile run too.
			for (int pass = 0; pass < 100; pass++)
			{
				var ready = s_PendingStart.FindAll(b => b.m_Destroyed || (Live(b) && b.m_Enabled));
				if (ready.Count == 0) return;
				s_PendingStart.RemoveAll(b => ready.Contains(b));
				foreach (MonoBehaviour b in ready)
					if (!b.m_Destroyed && !b.m_Started && Live(b)) { b.m_Started = true; if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e, null); }
					else if (!b.m_Destroyed && !b.m_Started) s_PendingStart.Add(b);	// deactivated by an earlier Start: starts once active again
			}
		}

		// Called after g's own active flag or parent changed; was = activeInHierarchy before.
		internal static void ActivationChanged(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			// Unity sends OnEnable and OnDisable as activation changes; here a change only wakes
			// newly active objects or stops the coroutines of ones that went inactive.
			if (now && !was) Wake(g);
			else if (was && !now) s_Coroutines.RemoveAll(co => { bool gone = !Live(co.m_Owner); co.m_Done |= gone; return gone; });
		}

		static void Wake(GameObject g)
		{
			if (g.m_Destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g.m_Components.ToArray())
				if (g.activeInHierarchy) Awake(c);
			foreach (Transform child in g.m_Transform.m_Children.ToArray()) Wake(child.m_GameObject);
		}

		internal static void QueueDestroy(Object o, float delay) { s_Destroys.Add((o, Time.s_Time + delay)); }

		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			if (o is GameObject g)
			{
				Transform p = g.m_Transform.m_Parent;
				KillTree(g);
				if (p is null) s_Roots.Remove(g); else p.m_Children.Remove(g.m_Transform);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				Kill(c);
				c.m_GameObject?.m_Components.Remove(c);
			}
			else o.m_Destroyed = true;
		}

		static void KillTree(GameObject g)
		{
			foreach (Component c in g.m_Components.ToArray()) Kill(c);
			foreach (Transform child in g.m_Transform.m_Children.ToArray()) KillTree(child.m_GameObject);
			g.m_Destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c.m_Destroyed) return;
			// Unity sends OnDisable before OnDestroy to an enabled behaviour on an active object;
			// this stub sends only OnDestroy.
			if (c is MonoBehaviour b && b.m_Awoken) Call(b, "OnDestroy");
			c.m_Destroyed = true;
		}

		// ---- messages: the most-derived declaration with that name (any visibility), cached per type ----
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			if (s_Methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1 || m.ContainsGenericParameters) continue;
					if (found == null || (n == 1) == withArg) found = m;
				}
			s_Methods[(type, name, withArg)] = found;
			return found;
		}

		internal static object Call(Component c, string name)
		{
			MethodInfo m = FindMethod(c.GetType(), name, false);
			return m == null ? null : Invoke(c, m, null);
		}

		static object Invoke(Component c, MethodInfo m, object arg)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
				return m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Exception: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
				return null;
			}
		}

		// SendMessage to the MonoBehaviours of an active object (disabled ones too); true when one had the method.
		internal static bool Send(GameObject g, string name, object arg)
		{
			if (g.m_Destroyed || !g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.m_Components.ToArray())
			{
				MethodInfo m = c is MonoBehaviour && !c.m_Destroyed ? FindMethod(c.GetType(), name, arg != null) : null;
				if (m == null) continue;
				any = true;
				Invoke(c, m, arg);
			}
			return any;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!Live(b))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = b, m_Method = method };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> match)
		{
			s_Coroutines.RemoveAll(co => { bool stop = co.m_Owner == b && match(co); co.m_Done |= stop; return stop; });
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (!Live(co.m_Owner)) { co.m_Done = true; s_Coroutines.Remove(co); continue; }
				if (co.m_Done || co.m_LastFrame == Time.frameCount || Time.s_Time + 1e-6 < co.m_ResumeAt) continue;
				if (co.m_WaitFor is Coroutine w && !w.m_Done) continue;
				if (co.m_WaitFor is AsyncOperation op && !op.isDone) continue;
				Step(co);
			}
		}

		// Runs the coroutine up to its next yield; a yielded IEnumerator runs nested to completion first.
		static void Step(Coroutine co)
		{
			co.m_LastFrame = Time.frameCount;
			co.m_WaitFor = null;
			while (co.m_Stack.Count > 0 && !co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Console.Error.WriteLine("Exception: " + e); break; }
				if (!more) { co.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				// Unity resumes after WaitForEndOfFrame later in the same frame and after
				// WaitForFixedUpdate with physics; here any yielded value not handled in these
				// branches, null included, just waits until the next frame.
				if (y is WaitForSeconds ws) co.m_ResumeAt = Time.s_Time + ws.m_Seconds;
				else if (y is Coroutine || y is AsyncOperation) co.m_WaitFor = y;
				return;
			}
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}
	}
}
