// Scene-building kit for the host: small helpers that build in code what the game's Unity scenes and prefabs held.
// Components wake when added to an active object; to set fields before Awake runs, build under an inactive root
// (Root / Prefab), fill the fields, then Show the root. A template cloned by Instantiate comes out active only if it
// is activeSelf (or a prefab): keep templates activeSelf and hide their holder instead.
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

	// A child object named name under parent with component T; returns the component.
	public static T Child<T>(string name, Transform parent, Vector3? pos = null) where T : Component
	{
		return Add<T>(Obj(name, parent, null, pos));
	}

	// An EZ GUI button named name under parent.
	public static UIButton Button(string name, Transform parent, Vector3? pos = null) { return Child<UIButton>(name, parent, pos); }

	// An EZ GUI text named name under parent showing text.
	public static SpriteText Text(string name, Transform parent, string text = "")
	{
		SpriteText t = Child<SpriteText>(name, parent);
		t.Text = text;
		return t;
	}

	// An EZ GUI scroll list named name under parent.
	public static UIScrollList List(string name, Transform parent) { return Child<UIScrollList>(name, parent); }

	// An EZ GUI packed sprite (animated art) named name under parent.
	public static PackedSprite Sprite(string name, Transform parent, Vector3? pos = null) { return Child<PackedSprite>(name, parent, pos); }

	// An audio clip asset (sound is blank here: a name and a length of 1 s).
	public static AudioClip Clip(string name) { AudioClip c = new AudioClip(); c.name = name; c.length = 1f; return c; }

	// An AudioSource on go playing clip.
	public static AudioSource Audio(GameObject go, AudioClip clip = null) { AudioSource a = Add<AudioSource>(go); a.clip = clip; return a; }

	// A blank material asset named name.
	public static Material Mat(string name) { Material m = new Material(Shader.Find("Diffuse")); m.name = name; return m; }

	// A renderer with a blank material on go (for scripts that touch renderer.material).
	public static Renderer Render(GameObject go, string material)
	{
		Renderer r = Add<Renderer>(go);
		r.material = Mat(material);
		return r;
	}

	// A camera object tagged MainCamera at pos under parent, looking along +Z (field of view 60).
	public static Camera MainCamera(Vector3 pos, Transform parent) { return Add<Camera>(Obj("Main Camera", parent, "MainCamera", pos)); }

	// A sphere collider on go.
	public static SphereCollider Sphere(GameObject go, float radius)
	{
		SphereCollider c = Add<SphereCollider>(go);
		c.radius = radius;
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

	// A rigidbody of mass on go (gravity on).
	public static Rigidbody Body(GameObject go, float mass)
	{
		Rigidbody r = Add<Rigidbody>(go);
		r.mass = mass;
		return r;
	}

	// A SpriteText whose font follows the screen's content type (FontContentSwitcherScript), localized by key
	// (AvalonLocalized, keys of Resources/Localization/Strings) when key is given; text is shown until then.
	public static SpriteText LocalText(string name, Transform parent, string key, string text = null)
	{
		SpriteText t = Text(name, parent, text ?? key);
		t.font = MenuScene.FontAsset;
		Render(t.gameObject, "FontMaterial");
		Add<FontContentSwitcherScript>(t.gameObject);
		if (key != null) Add<AvalonLocalized>(t.gameObject).tag = key;
		return t;
	}

	// A button named name with a caption child "<name>Caption" localized by key.
	public static UIButton LocalButton(string name, Transform parent, string key, Vector3? pos = null)
	{
		UIButton b = Button(name, parent, pos);
		LocalText(name + "Caption", b.transform, key);
		return b;
	}

	// the screens the Android fixes have overrides for
	public static readonly AndroidFixes.Resolutions R480 = AndroidFixes.Resolutions.r_480_800, R720 = AndroidFixes.Resolutions.r_720_1280;

	// Shorthand for new Vector3(x, y, z).
	public static Vector3 V(float x, float y, float z = 0f) { return new Vector3(x, y, z); }
}
