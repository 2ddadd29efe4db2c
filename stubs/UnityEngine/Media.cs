// Stand-in for Unity's engine media classes (audio, rendering, particles, animation, legacy GUI): they keep state, nothing is drawn or heard (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	// Playback is a span of game time: isPlaying stays true for the clip's length (always while looping).
	public class AudioSource : Behaviour
	{
		[NonSerialized] bool m_Playing;
		[NonSerialized] double m_End;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return m_Playing && clip && (loop || Time.s_Time < m_End); } }

		public void Play()
		{
			m_Playing = clip;
			if (m_Playing) m_End = Time.s_Time + clip.length;
		}
		public void Stop() { m_Playing = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			foreach (KeyValuePair<string, Texture> t in source.m_Textures) m_Textures[t.Key] = t.Value;
		}

		public Shader shader { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Texture mainTexture { get { m_Textures.TryGetValue("_MainTex", out Texture t); return t; } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { m_Textures[propertyName] = texture; }
	}

	// Like Unity: reading `material` gives this renderer its own copy of the shared material (once).
	public class Renderer : Component
	{
		Material m_Material;
		[NonSerialized] bool m_Instanced;

		public bool enabled { get; set; } = true;
		public Material material
		{
			get
			{
				if (!m_Instanced && m_Material != null) m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
				m_Instanced = true;
				return m_Material;
			}
			set { m_Material = value; m_Instanced = true; }
		}
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate { get; set; } = 10f;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}

	// Play() "plays" the legacy animation for one second of game time.
	public class Animation : Behaviour
	{
		[NonSerialized] double m_End = double.NegativeInfinity;
		public bool isPlaying { get { return Time.s_Time < m_End; } }
		public bool Play() { m_End = Time.s_Time + 1.0; return true; }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Vector2 pixelOffset { get; set; }
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
	}

	// Immediate-mode debug GUI: nothing is shown, buttons are never pressed, text fields echo their text.
	public static class GUI
	{
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool Button(Rect position, string text) { return false; }
		public static string TextArea(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text) { return text; }
		public static void Box(Rect position, string text) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
