// Rules of SoundManScript, AudioSourceHelperScript, AvatarScript, AspectCorrectionScript and the Avalon localization.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test class in the "Engine" collection runs one at a time, since they all share the
/// engine's state.
/// </summary>
[Collection("Engine")]
public class SoundLocalizationTests
{
	class VolumeListener : MonoBehaviour
	{
		/// <summary>
		/// Counts each OnVolumeChanged message the sound manager sends to this object.
		/// </summary>
		public int m_Calls;
		void OnVolumeChanged() { m_Calls++; }
	}

	/// <summary>
	/// Creates a new GameObject named after T, with an optional tag and parent, and adds a T
	/// component to it.
	/// </summary>
	static T Make<T>(string tag = null, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent(typeof(T)) as T;
	}

	static AudioClip Clip(string name) { AudioClip c = new AudioClip(); c.name = name; return c; }

	static void Fresh()
	{
		Engine.Reset();
		// The prefs are kept in their own temp file and cleared, so each test begins with no saved
		// settings.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "sound-loc-tests.prefs");
		PlayerPrefs.DeleteAll();
	}

	[Fact]
	public void SfxMuteSilencesEffectsAndTellsEveryObject()
	{
		Fresh();
		SoundManScript sm = Make<SoundManScript>("SoundMan");
		VolumeListener listener = Make<VolumeListener>();
		Assert.Same(sm, SoundManScript.GetInstance());
		Assert.Equal(1f, sm.SfxVolume);

		sm.SfxMuted = true;
		Assert.True(sm.SfxMuted);
		Assert.Equal(0f, sm.SfxVolume);
		// Muting sends a single OnVolumeChanged message, and so does unmuting, which brings the
		// count to 2.
		Assert.Equal(1, listener.m_Calls);

		AudioSourceHelperScript helper = Make<AudioSourceHelperScript>();
		AudioSource source = helper.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		source.clip = Clip("click");
		// While the sound is muted, the helper still plays the clip, but at volume 0.
		helper.Play();
		Assert.Equal(0f, source.volume);
		Assert.True(source.isPlaying);
		helper.Stop();
		Assert.False(source.isPlaying);

		sm.SfxMuted = false;
		Assert.Equal(1f, sm.SfxVolume);
		Assert.Equal(2, listener.m_Calls);
		helper.Play();
		Assert.Equal(1f, source.volume);
	}

	[Fact]
	public void MusicLoopsOnItsOwnSourceAndFollowsItsMute()
	{
		Fresh();
		SoundManScript sm = Make<SoundManScript>("SoundMan");
		sm.m_Musics = new[] { Clip("menu"), Clip("forest_1") };
		sm.StartMusic("menu");
		AudioSource music = sm.GetComponent<AudioSource>();
		Assert.Equal("menu", music.clip.name);
		Assert.True(music.loop);
		Engine.Run(2f);
		Assert.True(music.isPlaying);

		// Asking for a name that is not in m_Musics leaves the current clip playing.
		sm.StartMusic("no such music");
		Assert.Equal("menu", music.clip.name);

		sm.MusicMuted = true;
		Assert.Equal(0f, music.volume);
		// The music mute leaves the effects volume alone.
		Assert.Equal(1f, sm.SfxVolume);
		sm.StartMusic("forest_1");
		Assert.Equal("forest_1", music.clip.name);
		// A new track started while the music is muted stays at volume 0 until the mute is lifted.
		Assert.Equal(0f, music.volume);
		sm.MusicMuted = false;
		Assert.Equal(1f, music.volume);
	}

	/// <summary>
	/// Each coefficient is width/height divided by 2/3, e.g. 768/1024 = 0.75 and 0.75 / (2/3) =
	/// 1.125; only x is scaled by it.
	/// </summary>
	[Theory]
	[InlineData(320, 480, AspectCorrectionScript.AspectType.Aspect2x3, 1f)]
	[InlineData(640, 960, AspectCorrectionScript.AspectType.Aspect2x3, 1f)]
	[InlineData(768, 1024, AspectCorrectionScript.AspectType.Aspect3x4, 1.125f)]
	[InlineData(720, 1280, AspectCorrectionScript.AspectType.Aspect9x16, 0.84375f)]
	[InlineData(480, 800, AspectCorrectionScript.AspectType.Aspect9x16, 0.9f)]
	public void AspectIndexAndHorizontalCorrection(int width, int height, AspectCorrectionScript.AspectType type, float coef)
	{
		Fresh();
		Screen.SetResolution(width, height);
		Assert.Equal(type, AspectCorrectionScript.GetAspectType());
		Assert.Equal(coef, AspectCorrectionScript.CorrectionCoef(), 3);
		Vector3 p = AspectCorrectionScript.CorrectPosition(new Vector3(2, 3, 4));
		Assert.Equal(2 * coef, p.x, 3);
		Assert.Equal(3f, p.y);
		Assert.Equal(4f, p.z);
	}

	[Fact]
	public void TextsFallBackToTheDefaultLanguageThenToTheKey()
	{
		Fresh();
		// The table is tab-separated, with a header row naming the languages and lines starting
		// with # skipped; a literal \n inside a cell becomes a line break.
		Resources.Register("Localization/Strings", new TextAsset("key\tEnglish\tRussian\n# comment\nHELLO\tHello\tПривет\nONLY_EN\tEnglish only\t\nTWO_LINES\tA\\nB\t\n"));
		AvalonLocalization loc = AvalonLocalization.instance;
		Assert.Equal("English", loc.defaultLanguage);
		Assert.Equal("English", loc.currentLanguage);
		Assert.Equal("Hello", loc.GetString("HELLO"));
		Assert.Equal("A\nB", loc.GetString("TWO_LINES"));

		// Called with no name, SwitchLanguage moves to the next language, saves it under
		// "Language", and from English goes to Russian and back.
		loc.SwitchLanguage();
		Assert.Equal("Russian", loc.currentLanguage);
		Assert.Equal("Russian", PlayerPrefs.GetString("Language", ""));
		Assert.Equal("Привет", loc.GetString("HELLO"));
		// An empty Russian cell falls back to the English text, and a missing key returns the key
		// itself.
		Assert.Equal("English only", loc.GetString("ONLY_EN"));
		Assert.Equal("MISSING", loc.GetString("MISSING"));

		loc.SwitchLanguage();
		Assert.Equal("English", loc.currentLanguage);
		// An unknown language name leaves the current language as it was.
		loc.SwitchLanguage("Klingon");
		Assert.Equal("English", loc.currentLanguage);
	}

	[Fact]
	public void SwitchingLanguageRelocalizesTheSceneAndIsKept()
	{
		Fresh();
		SpriteText text = Make<SpriteText>();
		AvalonLocalized localized = text.gameObject.AddComponent(typeof(AvalonLocalized)) as AvalonLocalized;
		// The localization key is given through the component's tag, and the first frame fills in
		// the text.
		localized.tag = "MENU_SETTINGS";
		Engine.Frame();
		Assert.Equal("Settings", text.Text);

		AvalonLocalization.instance.SwitchLanguage("Russian");
		Assert.Equal("Настройки", text.Text);

		// The engine is reset without Fresh, so the prefs file remains and Russian is read back
		// from it.
		Engine.Reset();
		Assert.Equal("Russian", AvalonLocalization.instance.currentLanguage);
	}

	[Fact]
	public void EveryKeyOfTheTableHasEnglishAndRussian()
	{
		Fresh();
		// This loads the real table from Resources, not one registered by the test.
		TextAsset table = Resources.Load("Localization/Strings") as TextAsset;
		Assert.NotNull(table);
		foreach (string line in table.text.Split('\n'))
		{
			if (line.Length == 0 || line[0] == '#') continue;
			string[] cells = line.Split('\t');
			// The header line passes too, as it has three non-empty cells; the failing line is
			// given as the message.
			Assert.True(cells.Length == 3 && cells[1].Length > 0 && cells[2].Length > 0, line);
		}
	}

	[Fact]
	public void AvatarPlaysItsAnimationsAndHides()
	{
		Fresh();
		AvatarScript avatar = Make<AvatarScript>("Avatar");
		// The panda sprite is a child of the avatar, so Hide can deactivate it without removing
		// the avatar.
		SuperSprite panda = Make<SuperSprite>(null, avatar.transform);
		Assert.Same(avatar, AvatarScript.GetInstance());
		Engine.Frame();
		Assert.Equal("Idle", panda.AnimName);

		avatar.PlayBallsEmpty();
		Assert.Equal("BallsEmpty", panda.AnimName);
		// BallsEmpty plays and then returns to Idle within a second.
		Engine.Run(1f);
		Assert.Equal("Idle", panda.AnimName);

		avatar.PlayReplica();
		// The replica is seen only after a second has run, while PlayIdleNow switches to Idle at
		// once.
		Engine.Run(1f);
		Assert.Equal("Replica", panda.AnimName);
		avatar.PlayIdleNow();
		Assert.Equal("Idle", panda.AnimName);

		avatar.Hide();
		Assert.False(panda.gameObject.activeInHierarchy);
		Assert.Same(avatar, AvatarScript.GetInstance());
		// PlayReplica on a hidden avatar shows the sprite again and plays the replica.
		avatar.PlayReplica();
		Assert.True(panda.gameObject.activeInHierarchy);
		Assert.Equal("Replica", panda.AnimName);
	}
}
