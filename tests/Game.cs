// The tests' one fixture: a fresh engine and profile file, the example's scenes started as the start does,
// the host's commands, the screen print and everything the game printed.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share the static engine, prefs path and console, so parallel runs are turned off for the
/// whole assembly.
/// </summary>
public sealed class Game : IDisposable
{
	public readonly string Prefs;
	public Host Host;
	readonly StringWriter m_Log = new StringWriter();
	readonly TextWriter m_Out = Console.Out, m_Err = Console.Error;

	// start: register the scenes and show the main menu (else only a fresh engine and profile file)
	public Game(bool start = true, int width = 320, int height = 480)
	{
		// The console is redirected before the engine starts, so everything the game prints lands
		// in Log, which Dispose checks.
		Console.SetOut(m_Log);
		Console.SetError(m_Log);
		// Each fixture gets a new file, so no test sees another's profile.
		Prefs = Path.Combine(Path.GetTempPath(), "cannonball-test-" + Guid.NewGuid().ToString("N") + ".prefs");
		Engine.Reset();
		INABManager.Reset();
		// A fixed seed makes the game's random choices repeat from run to run.
		UnityEngine.Random.InitState(7);
		PlayerPrefs.FilePath = Prefs;
		Host = new Host(m_Log);
		if (start)
			Scenes.Start(width, height);
	}

	// the program ends and starts again on the same profile file
	public void Restart()
	{
		// Log and the prefs file carry over, so the log holds the output of both runs.
		Engine.Reset();
		PlayerPrefs.FilePath = Prefs;
		Host = new Host(m_Log);
		Scenes.Start();
	}

	public static ProfileManScript Profile { get { return ProfileManScript.GetInstance(); } }
	/// <summary>
	/// The count is pieces minus one: "aXbX" split on "X" gives 3 pieces, so 2.
	/// </summary>
	public static int Occurrences(string text, string part) { return text.Split(new[] { part }, StringSplitOptions.None).Length - 1; }

	public string Log { get { return m_Log.ToString(); } }
	public string Screen { get { return Host.ScreenText(); } }
	public string State { get { return Host.MenuState(); } }

	// the text of the first visible SpriteText named name, null if none shows
	public string Text(string name)
	{
		foreach (GameObject go in Engine.AllObjects())
		{
			SpriteText t = go.activeInHierarchy ? go.GetComponent<SpriteText>() : null;
			if (t != null && t.IsVisible() && Host.ShownName(go) == name)
				return t.Text;
		}
		return null;
	}

	public int Count(string tag)
	{
		int n = 0;
		foreach (GameObject go in Engine.AllObjects())
			if (go.tag == tag) n++;
		return n;
	}

	// a menu button tapped, then the half second the game locks input after it
	public void Tap(string name, float wait = 0.6f)
	{
		Assert.True(Host.Tap(name), "tap " + name + "\n" + Screen);
		Host.Wait(wait);
	}

	public void Wait(float seconds) { Host.Wait(seconds); }

	// frames until the menu state is state (at most seconds)
	public void WaitFor(string state, float seconds = 10f)
	{
		// This runs at most seconds × 60 frames, which is 600 for the default 10.
		for (int i = (int)(seconds * 60); i > 0 && State != state; i--)
			Engine.Frame();
		Assert.True(State == state, "not " + state + "\n" + Screen);
	}

	// the first level played to its complete screen: three throws knock out its three cubes (700, two stars)
	public void CompleteFirstLevel()
	{
		Play(0, 0);
		Throw(90);
		Throw(160);
		Throw(230);
		WaitFor("LevelComplete");
	}

	// main menu -> theme list -> the theme's level select -> the level, its tutorial skipped (double tap)
	public void Play(int theme, int level)
	{
		if (State == "MainMenu") Tap("Play", 1f);
		if (State == "ThemeSelect")
		{
			Assert.True(Host.Scroll("ThemeList", theme));
			Tap("Theme" + (theme + 1), 1.5f);
		}
		Assert.Equal("LevelSelect", State);
		Tap((level + 1).ToString(), 3f);
		Assert.Equal("Hud", State);
		if (LevelScript.Instance.m_TutorialState)
		{
			Host.Click(10, 10);
			Host.Click(10, 10);
			Host.Wait(1f);
		}
	}

	// a throw: the finger takes the ball and flicks it up towards screen x, then the ball flies
	public void Throw(float x = 160, float fly = 2.5f)
	{
		Host.Drag(160, 150, x, 300, 0.2f);
		Host.Wait(fly);
	}

	// a high throw timed to meet the object flying behind the table (named name) as it passes the middle
	public void ThrowAtFlying(string name)
	{
		GameObject flying = null;
		// This waits up to 900 frames, until the object exists and has reached x -1.25.
		for (int i = 0; i < 900 && (flying == null || flying.transform.position.x < -1.25f); i++)
		{
			Engine.Frame();
			flying = GameObject.Find(name);
		}
		// The flick goes higher than Throw's, to y 440 instead of 300.
		Host.Drag(160, 150, 160, 440, 0.2f);
		Host.Wait(2.5f);
	}

	// throws until the level ends (complete or game over screen) or maxThrows
	public void ThrowAll(float x = 160, int maxThrows = 12)
	{
		// Each throw waits 3 s, and the loop stops as soon as the HUD is left.
		for (int i = 0; i < maxThrows && State == "Hud"; i++)
			Throw(x, 3f);
		Host.Wait(4f);
	}

	public void Dispose()
	{
		// The engine is reset before the console is put back, so anything printed during the reset
		// still reaches Log. The assertion comes last, so a failure leaves the console restored.
		Engine.Reset();
		Console.SetOut(m_Out);
		Console.SetError(m_Err);
		try { File.Delete(Prefs); } catch (IOException) { }
		// the engine prints what game code throws in a frame and goes on, as Unity does: no test may throw
		Assert.DoesNotContain("Exception:", Log);
	}
}
