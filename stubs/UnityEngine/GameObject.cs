// Stand-in for Unity's engine: GameObject (components, tags, activation, find, messages) (Unity is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf, m_Prefab, m_DontDestroy;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true, null) { }
		internal GameObject(string name, bool active, Transform parent)
		{
			this.name = name;
			m_ActiveSelf = active;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (parent is null) Engine.s_Roots.Add(this);
			else { m_Transform.m_Parent = parent; parent.m_Children.Add(m_Transform); }
		}

		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any string is accepted here and null becomes Untagged; Unity throws when a tag that is
		/// not defined is set.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool CompareTag(string t) { return m_Tag == t; }

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.m_Parent is null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (value == m_ActiveSelf) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Engine.ActivationChanged(this, was);
		}

		internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type) is null) AddComponent(rc.m_Type);
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			if (activeInHierarchy) Engine.Awake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		// Depth-first over this object and its descendants; inactive objects are skipped unless includeInactive.
		internal void Collect(Type t, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && t.IsInstanceOfType(c)) { found.Add(c); if (firstOnly) return; }
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.Collect(t, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0) return;
			}
		}
		public Component GetComponentInChildren(Type t)
		{
			var found = new List<Component>();
			Collect(t, false, found, true);
			return found.Count > 0 ? found[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false)
		{
			var found = new List<Component>();
			Collect(t, includeInactive, found, false);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var found = new List<Component>();
			Collect(typeof(T), includeInactive, found, false);
			return found.ConvertAll(c => (T)c).ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public static GameObject Find(string name)
		{
			// Only an exact name matches; Unity's Find also takes a slash-separated path, such as
			// a parent name and a child name.
			foreach (GameObject g in Engine.AllObjects())
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that no object carries just finds nothing here; Unity throws when the tag is
			// not defined in its tag list.
			return Engine.AllObjects().FindAll(g => g.m_Tag == tag && g.activeInHierarchy).ToArray();
		}

		public void SendMessage(string m) { SendMessage(m, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, SendMessageOptions o) { SendMessage(m, null, o); }
		public void SendMessage(string m, object v) { SendMessage(m, v, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, object v, SendMessageOptions o)
		{
			if (!Engine.Send(this, m, v) && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + m + " has no receiver! (" + name + ")");
		}

		public void BroadcastMessage(string m) { BroadcastMessage(m, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, object v) { BroadcastMessage(m, v, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o)
		{
			bool any = false;
			var tree = new List<GameObject>();
			Engine.AddTree(this, tree);
			foreach (GameObject g in tree) any |= Engine.Send(g, m, v);
			if (!any && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + m + " has no receiver! (" + name + ")");
		}
	}
}
