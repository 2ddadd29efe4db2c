// Scene-building kit for the host: small helpers that build in code what the game's Unity scenes and prefabs held.
// Components wake when added to an active object; to set fields before Awake runs, build under an inactive root
// (Root / Prefab), fill the fields, then Show the root. A template cloned by Instantiate comes out active only if it
// is activeSelf (or a prefab): keep templates activeSelf and hide their holder instead.
// Shared with the levels (Scenes.RegisterAll calls MenuScene.Register before Levels.Register):
//   MenuScene.GameManPrefab  - the managers prefab (GameMan + ProfileMan, MenuMan, SoundMan, ... children): LevelScript.m_GameManPrefab
//   MenuScene.BuildFade()    - a fade control (tag FadeControl) for a scene's MenuContainerScript.m_FadeObject
//   MenuScene.Themes / TrophyLevel / TrophyItems - the level scene names and the trophy level's objects GameManScript lists
//   LocalText / LocalButton  - texts that follow the language and switch their font with the screen's content type
using System;
using UnityEngine;

public static class Kit
{
	// A new GameObject, optionally under parent, tagged, at a world position (default: parent's position).
	public static GameObject Obj(string name, Transform parent = null, string tag = null, Vector3? pos = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		if (tag != null) go.tag = tag;
		go.transform.position = pos ?? (parent != null ? parent.position : Vector3.zero);
		return go;
	}

	// Like Obj but inactive: its components (and its children's) wake only when it is Shown.
	public static GameObject Root(string name, Transform parent = null, string tag = null, Vector3? pos = null)
	{
		GameObject go = Obj(name, parent, tag, pos);
		go.SetActive(false);
		return go;
	}

	// Activates a Root built inactive (its components wake now); returns it.
	public static GameObject Show(GameObject go) { go.SetActive(true); return go; }

	// A prefab: an inactive root kept across loads and hidden from Find; Instantiate clones it active.
	public static GameObject Prefab(string name, string tag = null)
	{
		GameObject go = Root(name, null, tag);
		Engine.MarkPrefab(go);
		return go;
	}

	// A prefab also registered for Resources.Load(path).
	public static GameObject ResourcePrefab(string path, string tag = null)
	{
		GameObject go = Prefab(path, tag);
		Resources.Register(path, go);
		return go;
	}

	// AddComponent<T> on go.
	public static T Add<T>(GameObject go) where T : Component { return (T)go.AddComponent(typeof(T)); }

	// AddComponent<T> on go, then init(component) to set its fields (runs after Awake if go is active).
	public static T Add<T>(GameObject go, Action<T> init) where T : Component
	{
		T c = Add<T>(go);
		if (init != null) init(c);
		return c;
	}

	// A child object named name under parent with component T; returns the component.
	public static T Child<T>(string name, Transform parent, Vector3? pos = null) where T : Component
	{
		return Add<T>(Obj(name, parent, null, pos));
	}

	// An EZ GUI button named name under parent; target.method is called on tap when given.
	public static UIButton Button(string name, Transform parent, MonoBehaviour target = null, string method = null, Vector3? pos = null)
	{
		UIButton b = Child<UIButton>(name, parent, pos);
		b.scriptWithMethodToInvoke = target;
		b.methodToInvoke = method;
		return b;
	}

	// An EZ GUI text named name under parent showing text.
	public static SpriteText Text(string name, Transform parent, string text = "", Vector3? pos = null)
	{
		SpriteText t = Child<SpriteText>(name, parent, pos);
		t.Text = text;
		return t;
	}

	// An EZ GUI scroll list named name under parent.
	public static UIScrollList List(string name, Transform parent, Vector3? pos = null) { return Child<UIScrollList>(name, parent, pos); }

	// An EZ GUI packed sprite (animated art) named name under parent.
	public static PackedSprite Sprite(string name, Transform parent, Vector3? pos = null) { return Child<PackedSprite>(name, parent, pos); }

	// An audio clip asset (sound is blank here: a name and a length in seconds).
	public static AudioClip Clip(string name, float length = 1f) { AudioClip c = new AudioClip(); c.name = name; c.length = length; return c; }

	// An AudioSource on go playing clip.
	public static AudioSource Audio(GameObject go, AudioClip clip = null) { AudioSource a = Add<AudioSource>(go); a.clip = clip; return a; }

	// A blank material asset named name.
	public static Material Mat(string name) { Material m = new Material(Shader.Find("Diffuse")); m.name = name; return m; }

	// A renderer with a blank material on go (for scripts that touch renderer.material).
	public static Renderer Render(GameObject go, string material = null)
	{
		Renderer r = Add<Renderer>(go);
		r.material = Mat(material ?? go.name);
		return r;
	}

	// A camera object tagged MainCamera at pos looking along +Z (rotated by euler angles if given).
	public static Camera MainCamera(Vector3 pos, Vector3? euler = null, float fov = 60f, Transform parent = null)
	{
		GameObject go = Obj("Main Camera", parent, "MainCamera", pos);
		if (euler != null) go.transform.rotation = Quaternion.Euler(euler.Value);
		Camera c = Add<Camera>(go);
		c.fov = fov;
		return c;
	}

	// A sphere collider on go.
	public static SphereCollider Sphere(GameObject go, float radius, bool trigger = false)
	{
		SphereCollider c = Add<SphereCollider>(go);
		c.radius = radius;
		c.isTrigger = trigger;
		return c;
	}

	// A box collider on go.
	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider c = Add<BoxCollider>(go);
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	// A rigidbody on go.
	public static Rigidbody Body(GameObject go, float mass = 1f, bool kinematic = false, bool gravity = true)
	{
		Rigidbody r = Add<Rigidbody>(go);
		r.mass = mass;
		r.isKinematic = kinematic;
		r.useGravity = gravity;
		return r;
	}

	// A SpriteText whose font follows the screen's content type (FontContentSwitcherScript), localized by key
	// (AvalonLocalized, keys of Resources/Localization/Strings) when key is given; text is shown until then.
	public static SpriteText LocalText(string name, Transform parent, string key, string text = null, Vector3? pos = null)
	{
		SpriteText t = Text(name, parent, text ?? key, pos);
		t.font = MenuScene.FontAsset;
		Render(t.gameObject, "FontMaterial");
		Add<FontContentSwitcherScript>(t.gameObject);
		if (key != null) Add<AvalonLocalized>(t.gameObject).tag = key;
		return t;
	}

	// A button named name with a localized caption child "<name>Caption" (key null: no caption).
	public static UIButton LocalButton(string name, Transform parent, string key, Vector3? pos = null)
	{
		UIButton b = Button(name, parent, null, null, pos);
		if (key != null) LocalText(name + "Caption", b.transform, key);
		return b;
	}

	// Shorthand for new Vector3(x, y, z).
	public static Vector3 V(float x, float y, float z = 0f) { return new Vector3(x, y, z); }
}
