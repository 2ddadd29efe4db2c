// Stand-in for Unity's engine: UnityEngine.Object (fake null, Destroy, Instantiate, FindObjectsOfType) (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		// Unity's "fake null": a destroyed object compares equal to null.
		internal static bool Dead(Object o) { return o is null || o.m_Destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool da = Dead(a), db = Dead(b);
			return da || db ? da && db : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o is null && m_Destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!Dead(o)) Engine.QueueDestroy(o, t); }
		public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.m_GameObject;
			// Unity warns and ignores this for an object that is not a root; here a child's flag
			// is set silently, and scene loads only check roots.
			if (g is not null) g.m_DontDestroy = true;
		}

		public static Object FindObjectOfType(Type t)
		{
			Object[] all = FindObjectsOfType(t);
			return all.Length > 0 ? all[0] : null;
		}

		// Live objects of type t on active GameObjects (prefabs excluded), in hierarchy order.
		public static Object[] FindObjectsOfType(Type t)
		{
			var found = new List<Object>();
			foreach (GameObject g in Engine.AllObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.m_Components)
					if (!c.m_Destroyed && t.IsInstanceOfType(c)) found.Add(c);
			}
			Array arr = Array.CreateInstance(t, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static Object Instantiate(Object o) { return Clone(o, null, null); }
		public static Object Instantiate(Object o, Vector3 p, Quaternion r) { return Clone(o, p, r); }

		static Object Clone(Object o, Vector3? pos, Quaternion? rot)
		{
			if (Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = o as GameObject ?? (o as Component)?.m_GameObject;
			if (src is null) throw new ArgumentException("Only GameObjects and components are instantiated here.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
			root.name = src.name + "(Clone)";
			if (pos.HasValue) root.transform.position = pos.Value;
			if (rot.HasValue) root.transform.rotation = rot.Value;
			if (src.m_ActiveSelf || src.m_Prefab) root.SetActive(true);
			return o is Component ? map[o] : root;
		}

		// Builds the clone tree inactive-at-root (nothing wakes yet) and maps every source object to its copy.
		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name, parent is not null && s.m_ActiveSelf, parent);
			g.tag = s.tag;
			Transform st = s.m_Transform, gt = g.m_Transform;
			gt.m_LocalPosition = st.m_LocalPosition; gt.m_LocalRotation = st.m_LocalRotation; gt.m_LocalScale = st.m_LocalScale;
			map[s] = g;
			map[st] = gt;
			foreach (Component c in s.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
				map[c] = n;
			}
			foreach (Transform child in st.m_Children.ToArray())
				if (!child.m_GameObject.m_Destroyed) CloneTree(child.m_GameObject, gt, map);
			return g;
		}

		static readonly Assembly s_Engine = typeof(Object).Assembly;

		// Unity serialization rules: public non-readonly fields of serializable types;
		// engine components keep all their state fields except [NonSerialized] ones.
		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = s.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == s_Engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					// Fields of game types are copied only when public; Unity also copies private
					// fields marked with SerializeField.
					if (!engine && (!f.IsPublic || !Serializable(f.FieldType))) continue;
					f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.Assembly == s_Engine) return t.IsValueType;
			// Types from the core library, List<T> among them, count as not serializable here, so
			// such fields keep the clone's initial value; Unity serializes a List<T> whose element
			// type is serializable.
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is null) return null;
			if (v is Object u) return map.TryGetValue(u, out Object m) ? m : u;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
			if (v is Array a)
			{
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return b;
			}
			if (t.Assembly == s_Engine || !Serializable(t)) return v;
			// v is already a fresh box for structs; classes get a new instance (their initializers run)
			object c = t.IsValueType ? v : Activator.CreateInstance(t, true);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}
}
